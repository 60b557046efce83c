/*
 * A WPF control that shows a remote listing (POSIX directories, S3 buckets or Azure blob
 * containers) held by the PosixDirectoryFileViewModel in its DataContext. Navigation, renaming,
 * edit mode and clearing are passed on to that view model or to the ListContents list. Setting
 * ExplorerPath runs a dependency-property callback, which builds a directory object through the
 * factory and calls ChDirAsync. Clicks on items raise the remote directory and file events, and
 * list selection changes raise OnSelectionChanged. Dragging items out starts a copy drag that
 * carries the connection and the paths.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Controls.Shell;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Exceptions;
using DesktopOrganizer2.ViewModels.Model;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Controls.Shell.Abstract;
using DesktopOrganizer2.Events;
using DesktopOrganizer2.DDD.Events.Transfer;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.Controls.RemoteDirectory
{
    /// <summary>
    /// Interaction logic for TransferFileView.xaml
    /// </summary>
    public partial class TransferFileView : ControlBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TransferFileView).FullName);

        public event Action<TransferFileView> OnSelectionChanged;

        public event Action<TransferFileView, PosixSelectDirectoryEventArgs> OnSelectRemoteDirectory;

        /// <summary>
        /// Raised with the clicked file's full path and the PosixFile itself.
        /// </summary>
        public event Action<TransferFileView, SelectFileEventArgs, PosixFile> OnSelectRemoteFile;

        private readonly IDesktopOrganizerTaskDialog task;
        private readonly PosixFilesystemFactory _posixFilesystemFactory;

        /// <summary>
        /// Every value change goes to ExplorerPathChangeCallback, which decides whether a
        /// navigation happens.
        /// </summary>
        public static readonly DependencyProperty ExplorerPathProperty = DependencyProperty.Register("ExplorerPath", typeof(string), typeof(TransferFileView), new PropertyMetadata(new PropertyChangedCallback(TransferFileView.ExplorerPathChangeCallback)));

        public bool IsEditing
        {
            get
            {
                // True while any item in the current listing is being edited; a DataContext that
                // is not a PosixDirectoryFileViewModel makes this throw a null reference.
                return (this.DataContext as PosixDirectoryFileViewModel).FilesystemObjects.Any(x => x.IsEditing);
            }
        }

        public TransferFileView()
        {
            this.InitializeComponent();

            this.task = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
            // The factory must be resolved before ExplorerPath is set, because the change callback
            // reads it. The empty string set next is ignored by the callback, so no navigation
            // starts during construction.
            this._posixFilesystemFactory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
            this.ExplorerPath = string.Empty;

            this.ListContents.SelectionChanged += Shell_SelectionChanged;
            this.ListContents.InitiateFileAndDirectoryDrag += Shell_InitiateFileAndDirectoryDrag;
        }

        /// <summary>
        /// Without an active connection no drag starts. The FileDrop entry holds a DragDropDto
        /// rather than a string array, so drop targets must read that type to get the connection
        /// and paths. DoDragDrop returns only when the drag ends.
        /// </summary>
        private async Task Shell_InitiateFileAndDirectoryDrag(GenericShellListView<IPosixSystemObject> sender, string[] paths)
        {
            var vm = this.DataContext as PosixDirectoryFileViewModel;

            if(vm.HasActiveConnection == false)
            {
                return;
            }

            logger.Info("Send files:");

            foreach(var file in paths)
            {
                logger.Info(file);
            }

            var dragDropData = new DragDropDto()
            {
                ConnectionInfo = vm.Connection,
                Items = paths
            };

            DataObject dataObject = new DataObject(DataFormats.FileDrop, dragDropData);
            DragDrop.DoDragDrop(sender, dataObject, DragDropEffects.Copy);

            await Task.Delay(1);
        }

        private void Shell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mouse-down handling is run with null arguments before listeners are told, so any
            // override reached here must accept null.
            this.OnMouseDown(null);

            this.OnSelectionChanged?.Invoke(this);
        }

        /// <summary>
        /// Null or empty paths do nothing. Any other path becomes a PosixDirectory with size 0 and
        /// the current time, and is navigated through ChDirAsync. Because the callback is async
        /// void, SetValue returns before the navigation finishes.
        /// </summary>
        public static async void ExplorerPathChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if(string.IsNullOrEmpty(e.NewValue as string))
            {
                return;
            }

            var control = source as TransferFileView;

            await control.ChDirAsync(control._posixFilesystemFactory.Produce<PosixDirectory>(e.NewValue as string, 0L, DateTime.Now, "", ""));
        }

        public string ExplorerPath
        {
            get { return (string)GetValue(ExplorerPathProperty); }
            set { SetValue(ExplorerPathProperty, value); }
        }

        public IEnumerable<IPosixSystemObject> SelectedItems()
        {
            return this.ListContents.SelectedItems;
        }

        public void SetConnection(IConnectionInfo connection)
        {
            (this.DataContext as PosixDirectoryFileViewModel).SetConnectionInfo(connection);
        }

        /// <summary>
        /// Only directories, S3 buckets and blob containers are navigated; other objects return
        /// silently. Permission and missing-path failures become error dialogs, while any other
        /// exception reaches the caller.
        /// </summary>
        public async Task ChDirAsync(IPosixSystemObject posixSystemObject)
        {
            if(posixSystemObject is PosixDirectory == false
                && posixSystemObject is PosixS3Bucket == false
                && posixSystemObject is PosixMicrosoftAzureBlobContainer == false)
            {
                return;
            }

            var vm = this.DataContext as PosixDirectoryFileViewModel;

            try
            {
                await vm.ChDirAsync(posixSystemObject);
            }
            catch (PermissionDeniedException)
            {
                this.task.ShowMessage(TextProvider.ExceptionWhileAccessingFilePleaseCheckPermissions, TextProvider.WindowTitle, TaskDialogCommonButtons.Ok, SystemTaskDialogIcon.Error);
            }
            catch (PathDoesNotExistException)
            {
                this.task.ShowMessage(TextProvider.FileDoesNotExist, TextProvider.WindowTitle, TaskDialogCommonButtons.Ok, SystemTaskDialogIcon.Error);
            }
        }

        /// <summary>
        /// The click is first re-raised on the nearest ControlBase ancestor. The clicked item is
        /// then read from the DataContext of the element under the mouse. The exact type comparison
        /// means derived types, buckets and containers raise neither event. Any exception is logged
        /// and dropped.
        /// </summary>
        private void ShellListViewPosixDirectory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ControlBase parent = Lookup.FindParentOfType<ControlBase>(this);

                if (parent != null)
                {
                    parent.RaiseEvent(e);
                }

                FrameworkElement element = e.OriginalSource as FrameworkElement;

                if (element != null)
                {
                    IPosixSystemObject posixSystemObject = element.DataContext as IPosixSystemObject;

                    if (posixSystemObject != null)
                    {
                        if(posixSystemObject.GetType() == typeof(PosixDirectory))
                        {
                            this.OnSelectRemoteDirectory?.Invoke(this, new PosixSelectDirectoryEventArgs() { Path = posixSystemObject });
                        }
                        if(posixSystemObject.GetType() == typeof(PosixFile))
                        {
                            this.OnSelectRemoteFile?.Invoke(this, new SelectFileEventArgs() { Path = ((PosixFile)posixSystemObject).FullPath }, posixSystemObject as PosixFile);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error("Selecting: ", ex);
            }
        }

        public void SetNavigating(bool value)
        {
            var vm = this.DataContext as PosixDirectoryFileViewModel;
            vm.SetNavigating(value);
        }

        public void Clear()
        {
            var vm = this.DataContext as PosixDirectoryFileViewModel;
            vm.Clear();
        }

        /// <summary>
        /// Reloads the current path straight through the view model, so the error dialogs of
        /// ChDirAsync are skipped and its exceptions reach the caller.
        /// </summary>
        public async Task Refresh()
        {
            var vm = this.DataContext as PosixDirectoryFileViewModel;
            await vm.ChDirAsync(vm.CurrentPath);
        }

        /// <summary>
        /// A drop only logs the sender's type; no files are transferred here.
        /// </summary>
        private void Shell_Drop(object sender, DragEventArgs e)
        {
            logger.Info(string.Format("Received files from {0}", sender.GetType()));
        }

        public void ClearSelection()
        {
            this.ListContents.ClearSelection(false);
        }

        /// <summary>
        /// Matches by Id against the loaded listing only.
        /// </summary>
        public bool HasItem(Guid id)
        {
            var vm = this.DataContext as PosixDirectoryFileViewModel;

            return vm.FilesystemObjects.Any(x => x.Id == id);
        }

        /// <summary>
        /// After the list enters edit mode, the view model redraws its items; this step is skipped
        /// when the DataContext is not that view model.
        /// </summary>
        public void StartEdit()
        {
            this.ListContents.StartEdit();

            var posixDirectoryFileViewModel = this.DataContext as PosixDirectoryFileViewModel;

            if (posixDirectoryFileViewModel != null)
            {
                posixDirectoryFileViewModel.ForceRedrawOfFilesystemObjects();
            }
        }

        public void StopEdit()
        {
            this.ListContents.StopEdit();
        }

        /// <summary>
        /// Nothing happens when there is no view model or active connection, or when rename.Id is
        /// not in the current listing. The lookup uses rename.Id, but the rename itself is sent for
        /// rename.posixSystemObject. After a successful rename the current path is reloaded so the
        /// listing shows the new name. A failure in either the rename or the reload is logged and
        /// swallowed, and the listing stays as it was.
        /// </summary>
        public async Task RenameAsync(RenameEvent rename)
        {
            var vm = this.DataContext as PosixDirectoryFileViewModel;

            if(vm != null)
            {
                if(vm.HasActiveConnection == false)
                {
                    return;
                }

                var filesystemObject = vm.FilesystemObjects.FirstOrDefault(x => x.Id == rename.Id);

                if (filesystemObject == null)
                {
                    return;
                }

                try
                {
                    await vm.Connection.RenameAsync(rename.posixSystemObject, rename.NewName);

                    await vm.ChDirAsync(vm.CurrentPath);
                }
                catch(Exception ex)
                {
                   logger.Error(string.Empty, ex);
                }
            }
        }
    }
}
