/*
 * Code-behind for a WPF file list that shows one directory, or the list of drives, through a
 * WindowsDirectoryFileViewModel taken from DataContext, and turns list input into file operations
 * and events. Navigation runs through ChDir, which is called directly or by setting the
 * ExplorerPath dependency property. MoveUp only works out the parent path, or the DriveView
 * marker, and leaves the navigation to the caller. Copy and cut only queue the selected items in
 * the view model. PasteSelectedFiles later copies or moves the queued items into the current
 * directory, clears both queues and refreshes, and dropped paths are fed through that same paste
 * path. Most members cast DataContext to the view model without a null check, so they need it to
 * be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.VisualBasic.FileIO;
using System.Linq;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Controls.Shell.Abstract;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Dto;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events;
using DesktopOrganizer2.ViewModels.Base;
using Application = System.Windows.Application;
using Directory = System.IO.Directory;
using DragEventArgs = System.Windows.DragEventArgs;
using FileSystem = Microsoft.VisualBasic.FileIO.FileSystem;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels;
using DesktopOrganizer2.ViewModels.Model;
using log4net;
using Path = System.IO.Path;

namespace DesktopOrganizer2.Controls.NormalDirectory
{
    /// <summary>
    /// WindowsExplorerFileView
    /// </summary>
    public partial class WindowsExplorerFileView
    {
        /// <summary>
        /// Logger named after this type's full name, used by the delete, copy, cut and download
        /// handlers for failures they catch.
        /// </summary>
        private static readonly ILog logger =
            LogManager.GetLogger(typeof (WindowsExplorerFileView).FullName);

        /// <summary>
        /// Marker path that MoveUp returns with SelectedState.Drive when no parent directory is
        /// left, so the caller can show the drive list instead of a directory.
        /// </summary>
        public const string DriveView = @"****//****Drives!";

        /// <summary>
        /// Registered with ExplorerPathChangeCallback, so every change of the value through binding
        /// or the setter starts a ChDir to the new path.
        /// </summary>
        public static readonly DependencyProperty ExplorerPathProperty =
            DependencyProperty.Register("ExplorerPath", typeof (string), typeof (WindowsExplorerFileView),
                new PropertyMetadata(ExplorerPathChangeCallback));

        /// <summary>
        /// Resolved only outside design mode, so it is null in the designer;
        /// DeleteSelectedFilesAsync reads the remembered delete answer from it.
        /// </summary>
        private readonly IConfigurationContainer _config;
        /// <summary>
        /// Also null in design mode; it shows the delete-or-recycle question in
        /// DeleteSelectedFilesAsync.
        /// </summary>
        private readonly IDesktopOrganizerTaskDialog _taskDialog;

        public WindowsExplorerFileView()
        {
            // The XAML parts, ListContents above all, must exist before the drag handler is
            // attached below.
            InitializeComponent();

            // The designer has no IoC container to resolve from, so the services are resolved only
            // at run time.
            if (!IsInDesignModeStatic)
            {
                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
                _taskDialog = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
            }

            // The list raises this when the user starts dragging items out; the handler turns the
            // paths into a file-drop drag.
            ListContents.InitiateFileAndDirectoryDrag +=
                ListContents_InitiateFileAndDirectoryDrag;
        }

        /// <summary>
        /// Unlike ChDir, this skips the selection reset and the first-item selection, and it
        /// discards whether the directory changed.
        /// </summary>
        public async Task SetCurrentDirectory(string directory)
        {
            await (DataContext as WindowsDirectoryFileViewModel).ChDirAsync(directory);
        }

        public string CurrentDirectory
        {
            get { return (DataContext as WindowsDirectoryFileViewModel).CurrentDirectory; }
        }


        /// <summary>
        /// Offers the dragged paths in the FileDrop format with the Copy effect only, so a drop
        /// target can copy but not move them. DoDragDrop blocks until the drag ends, and the
        /// returned Task completes after a further 1 ms delay.
        /// </summary>
        private async Task ListContents_InitiateFileAndDirectoryDrag(
            GenericShellListView<IWindowsFileSystemObject> sender, string[] paths)
        {
            var dataObject = new DataObject(DataFormats.FileDrop, paths);
            DragDrop.DoDragDrop(sender, dataObject, DragDropEffects.Copy);

            await Task.Delay(1);
        }


        /// <summary>
        /// An async void callback: a null or non-string new value becomes null, and ChDir then
        /// returns false without navigating.
        /// </summary>
        public static async void ExplorerPathChangeCallback(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            await (source as WindowsExplorerFileView).ChDir(e.NewValue as string);
        }


        /// <summary>
        /// Raised by ListContents_MouseLeftButtonDown for a clicked item whose type is exactly
        /// WindowsDrive, WindowsDirectory or WindowsFile; OnSelectFile also passes the clicked
        /// file.
        /// </summary>
        public event Action<WindowsExplorerFileView, SelectDriveEventArgs> OnSelectDrive;
        public event Action<WindowsExplorerFileView, SelectDirectoryEventArgs> OnSelectDirectory;
        public event Action<WindowsExplorerFileView, SelectFileEventArgs, WindowsFile> OnSelectFile;
        /// <summary>
        /// Carry the current size of the cut or copy queue, raised after queuing and again after a
        /// paste.
        /// </summary>
        public event Action<WindowsExplorerFileView, QueuedEventArgs> OnCutQueued;
        public event Action<WindowsExplorerFileView, QueuedEventArgs> OnCopyQueued;
        /// <summary>
        /// Raised on every selection change and on every left mouse press. Activated or Deactivated
        /// then follows from whether anything is selected.
        /// </summary>
        public event Action<WindowsExplorerFileView> OnSelectionChanged;
        public event Action<WindowsExplorerFileView> OnSelectionActivated;
        public event Action<WindowsExplorerFileView> OnSelectionDeactivated;


        public CurrentViewType CurrentView
        {
            get { return (DataContext as WindowsDirectoryFileViewModel).CurrentView; }
        }

        public string ExplorerPath
        {
            get { return (string) GetValue(ExplorerPathProperty); }
            set { SetValue(ExplorerPathProperty, value); }
        }

        /// <summary>
        /// True while any listed object is in edit mode, for example during a rename.
        /// </summary>
        public bool IsEditing
        {
            get { return (DataContext as WindowsDirectoryFileViewModel).FilesystemObjects.Any(x => x.IsEditing); }
        }

        public void ClearSelection()
        {
            ListContents.ClearSelection(false);
        }

        public void UnsetFocus()
        {
            (DataContext as WindowsDirectoryFileViewModel).UnsetFocus();
            ClearSelection();
        }

        /// <summary>
        /// Returns false for a null or empty path or a DataContext of another type; otherwise
        /// returns the view model's own result. The selection is cleared before the change so that
        /// no item of the old listing stays selected. Afterwards the first item of the new listing
        /// is selected, if there is one.
        /// </summary>
        public async Task<bool> ChDir(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            if (DataContext is WindowsDirectoryFileViewModel vm)
            {
                ClearSelection();
                var changed = await vm.ChDirAsync(path);

                if (vm.FilesystemObjects.Any())
                    ListContents.SelectedItem = vm.FilesystemObjects.First();


                return changed;
            }

            return false;
        }

        /// <summary>
        /// Finds the first listed object whose FullPath matches the string exactly, case included,
        /// then scrolls to it and selects it; an unknown path does nothing.
        /// </summary>
        public void ScrollIntoView(string path)
        {
            var item = (DataContext as WindowsDirectoryFileViewModel).FilesystemObjects.FirstOrDefault(x => x.FullPath == path);
            if (item != null)
            {
                ListContents.ScrollIntoView(item);
                ListContents.SelectedItem = item;
            }
        }

        /// <summary>
        /// Splits on backslashes and drops the last segment. For example, C:\Work\Docs gives the
        /// segments C:, Work and Docs, and C:\Work is passed to PathHelper.FixDrivePath. A path
        /// with only one segment, such as C:\, yields the DriveView marker instead.
        /// </summary>
        public Tuple<SelectedState, string> MoveUp()
        {
            var segments = CurrentDirectory.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            // A UNC path loses its leading backslashes in the split, so they are added back to the
            // parent path below.
            bool unc = CurrentDirectory.StartsWith(@"\\");
            if (segments.Count > 1)
            {
                segments.RemoveAt(segments.Count - 1);

                var parentPath = unc ? @"\\" + PathHelper.FixDrivePath(string.Join("\\", segments)) : PathHelper.FixDrivePath(string.Join("\\", segments));

                return new Tuple<SelectedState, string>(SelectedState.Directory, parentPath);
            }


            return new Tuple<SelectedState, string>(SelectedState.Drive, DriveView);
        }

        public IEnumerable<IWindowsFileSystemObject> SelectedItems()
        {
            return ListContents.SelectedItems;
        }


        /// <summary>
        /// OnSelectionChanged always fires first, and then exactly one of OnSelectionActivated or
        /// OnSelectionDeactivated.
        /// </summary>
        private void ListContents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectionChanged?.Invoke(this);

            if (ListContents.SelectedItems.Any())
                OnSelectionActivated?.Invoke(this);
            else
                OnSelectionDeactivated?.Invoke(this);
        }


        /// <summary>
        /// Matches the given Id against the objects of the current listing only.
        /// </summary>
        public bool HasItem(Guid id)
        {
            return (DataContext as WindowsDirectoryFileViewModel).FilesystemObjects.Any(x => x.Id == id);
        }

        public async Task ShowAvailableDrives()
        {
            if (DataContext is WindowsDirectoryFileViewModel vm) await vm.ShowAvailableDrivesAsync();
        }

        /// <summary>
        /// Deletes the selected directories first and then the selected files, each only if it
        /// still exists on disk. It passes 1 to ForEachAsync for both. Any exception is logged and
        /// ends the whole operation, so items after a failing one stay in place.
        /// </summary>
        public async Task DeleteSelectedFilesAsync()
        {
            var vm = DataContext as WindowsDirectoryFileViewModel;

            // The selection is copied to a list before the dialog is shown, so the items that get
            // deleted are the ones listed in the dialog content.
            var selectedItems = ListContents.SelectedItems.Cast<IWindowsFileSystemObject>().ToList();

            try
            {
                RecycleOption recycleOption = RecycleOption.SendToRecycleBin;
                // With a remembered answer the dialog is skipped, and the stored option name is
                // parsed back in the else branch.
                if (!_config.SavedSettings.ContainsKey(ConfigurationSettings.RememberThisAnswer))
                {
                    var options = new TaskDialogOptions
                    {
                        Owner = Application.Current.MainWindow,
                        Title = vm.TextProvider.WindowsExplorerTabTitle,
                        MainInstruction = vm.TextProvider.WindowsTrashOrPermanentDelete,
                        Content = string.Join("\n", selectedItems.Select(x => x.FullPath).ToArray()),
                        VerificationText = vm.TextProvider.RememberThisChoice,
                        CommandButtons = new string[]
                            {vm.TextProvider.Delete, vm.TextProvider.TrashBin, vm.TextProvider.Cancel},
                        MainIcon = SystemTaskDialogIcon.None
                    };

                    // The button indexes follow the CommandButtons order: 0 is Delete (permanent),
                    // 1 is TrashBin, and 2 is Cancel, which returns before anything is deleted.
                    var reply = _taskDialog.Show(options);
                    if (reply.CommandButtonResult == 2)
                    {
                        return;
                    }

                    recycleOption = reply.CommandButtonResult == 0 ? RecycleOption.DeletePermanently : RecycleOption.SendToRecycleBin;

                    // The remembered value is the option's enum name, such as SendToRecycleBin,
                    // which is the form Enum.TryParse reads back on the next delete.
                    if (reply.VerificationChecked == true)
                    {
                        Domain.Raise(new ConfigurationSettingsChangedEvent
                        {
                            settingChanged = new Dictionary<ConfigurationSettings, string>
                            {
                                {ConfigurationSettings.RememberThisAnswer, recycleOption.ToString()}
                            }
                        });
                    }
                }
                else
                {
                    System.Enum.TryParse(_config.SavedSettings[ConfigurationSettings.RememberThisAnswer], out recycleOption);
                }


                await selectedItems.Where(x => x.GetType() == typeof(WindowsDirectory)).ForEachAsync(1, async item =>
                {
                    if (Directory.Exists(item.FullPath))
                    {
                        // A permanent delete removes the subdirectories and files first, through
                        // DirectoryIoAsync. Then FileSystem.DeleteDirectory removes the folder
                        // with the chosen RecycleOption; sent to the bin, it takes its contents along.
                        if (recycleOption == RecycleOption.DeletePermanently)
                        {
                            foreach (var dir in await DirectoryIoAsync.EnumerateDirectoriesAsync(item.FullPath))
                            {
                                await DirectoryIoAsync.DeleteDirectory(dir);
                            }

                            foreach (var file in Directory.GetFiles(item.FullPath))
                            {
                                await DirectoryIoAsync.DeleteFile(file);
                            }
                        }

                        FileSystem.DeleteDirectory(item.FullPath, UIOption.OnlyErrorDialogs, recycleOption);
                    }
                    else
                    {
                        // An item that is already gone means the listing is stale, so the view
                        // reloads instead of deleting.
                        await vm.RefreshAsync();
                    }
                });

                await selectedItems.Where(x => x.GetType() == typeof(WindowsFile)).ForEachAsync(1, async item =>
                {
                    if (File.Exists(item.FullPath))
                    {
                        FileSystem.DeleteFile(item.FullPath, UIOption.OnlyErrorDialogs, recycleOption);
                    }
                    else
                    {
                        await vm.RefreshAsync();
                    }
                });
            }
            catch (Exception ex)
            {
                logger.Error("Deleting: ", ex);
            }
        }

        /// <summary>
        /// Does nothing with no selection or on the first item. Otherwise it selects the previous
        /// item, moves the view model focus from the old item to the new one by FullPath, and
        /// scrolls the new item into view.
        /// </summary>
        public void MoveSelectionUp()
        {
            if (ListContents.SelectedItem != null && ListContents.SelectedItem != ListContents.Items[0])
            {
                int currIndex = ListContents.Items.IndexOf(ListContents.SelectedItem);
                ListContents.SelectedItem = ListContents.Items[currIndex - 1];
                var vm = DataContext as WindowsDirectoryFileViewModel;
                vm.UnsetFocus();
                vm.SetFocus((ListContents.SelectedItem as IWindowsFileSystemObject).FullPath);

                ListContents.ScrollIntoView(ListContents.SelectedItem);
            }
        }

        public void StopEdit()
        {
            ListContents.StopEdit();
        }


        /// <summary>
        /// Mirrors MoveSelectionUp, with the last item as the bound, so the index + 1 below stays
        /// in range.
        /// </summary>
        public void MoveSelectionDown()
        {
            if (ListContents.SelectedItem != null && ListContents.SelectedItem != ListContents.Items[ListContents.Items.Count - 1])
            {
                int currIndex = ListContents.Items.IndexOf(ListContents.SelectedItem);
                ListContents.SelectedItem = ListContents.Items[currIndex + 1];
                var vm = DataContext as WindowsDirectoryFileViewModel;
                vm.UnsetFocus();
                vm.SetFocus((ListContents.SelectedItem as IWindowsFileSystemObject).FullPath);

                ListContents.ScrollIntoView(ListContents.SelectedItem);
            }
        }

        /// <summary>
        /// The drive list offers nothing to copy. The queue is not cleared here, so the count in
        /// the event includes items queued earlier.
        /// </summary>
        public void CopySelectedFiles()
        {
            var vm = DataContext as WindowsDirectoryFileViewModel;

            if (vm.CurrentView == CurrentViewType.DriveView)
                return;

            foreach (var item in ListContents.SelectedItems.Cast<IWindowsFileSystemObject>().ToList())
                vm?.QueueToCopy(item);

            OnCopyQueued?.Invoke(this, new QueuedEventArgs {NumberItemsQueued = vm.ToCopy.Count});
        }

        /// <summary>
        /// Like CopySelectedFiles, but the items go to the cut queue and OnCutQueued reports that
        /// queue's size.
        /// </summary>
        public void CutSelectedFiles()
        {
            var vm = DataContext as WindowsDirectoryFileViewModel;
            if (vm.CurrentView == CurrentViewType.DriveView)
                return;

            foreach (var item in ListContents.SelectedItems.Cast<IWindowsFileSystemObject>().ToList())
                vm?.QueueToCut(item);

            OnCutQueued?.Invoke(this, new QueuedEventArgs {NumberItemsQueued = vm.ToCut.Count});
        }

        /// <summary>
        /// The first History entry's path, or an empty string when the history is empty.
        /// </summary>
        public string LastLocation
        {
            get
            {
                var vm = DataContext as WindowsDirectoryFileViewModel;
                return vm.History.Any() ? vm.History.First().FullPath : string.Empty; }
        }

        public void HistoryPop()
        {
            (DataContext as WindowsDirectoryFileViewModel).HistoryStackPop();
        }

        /// <summary>
        /// The listed objects are redrawn after the edit starts, so the edit state shows on screen.
        /// </summary>
        public void StartEdit()
        {
            ListContents.StartEdit();

            if (DataContext is WindowsDirectoryFileViewModel vm)
            {
                vm.ForceRedrawOfFilesystemObjects();
            }
        }

        /// <summary>
        /// Returns at once in the drive list, because there is no directory to paste into. Each
        /// queued item has its own try, so one failure does not stop the others. Copies finish and
        /// the copy queue is cleared before any cut item is moved.
        /// </summary>
        public async Task PasteSelectedFiles()
        {
            var vm = DataContext as WindowsDirectoryFileViewModel;
            if (vm.CurrentView == CurrentViewType.DriveView)
                return;

            foreach (var item in vm.ToCopy)
            {
                try
                {
                    // A directory is copied into a same-named folder under the current directory,
                    // named by PathHelper.GetDirectoryLastName. The folder is created first if it
                    // does not exist.
                    if (item.GetType() == typeof(WindowsDirectory) && Directory.Exists(item.FullPath))
                    {
                        var target = Path.Combine(vm.CurrentDirectory, PathHelper.GetDirectoryLastName(item.FullPath));
                        if (!Directory.Exists(target))
                            Directory.CreateDirectory(target);

                        FileSystem.CopyDirectory(item.FullPath, target, UIOption.AllDialogs);
                    }

                    // A file keeps its name: with C:\Work as the current directory, D:\a.txt is
                    // copied to C:\Work\a.txt. UIOption.AllDialogs lets the shell show progress
                    // and conflict dialogs.
                    if (item.GetType() == typeof(WindowsFile) && File.Exists(item.FullPath))
                    {
                        FileSystem.CopyFile(item.FullPath,
                            Path.Combine(vm.CurrentDirectory, Path.GetFileName(item.FullPath)),
                            UIOption.AllDialogs);
                    }
                }
                catch (IOException io)
                {
                    // Only these two HResult values produce the "target and source cannot be the
                    // same" message. Any other IOException in the copy loop is logged like other
                    // copy errors, because the general Exception handler below does not catch it.
                    if (io.HResult == -2146232800 || io.HResult == -2147024896)
                    {
                        Domain.Raise(new MessageBoxEvent
                        {
                            Title = vm.TextProvider.WindowTitle,
                            Message = vm.TextProvider.TargetAndSourceDirectoryCannotBeTheSame
                        });
                    }
                    else
                    {
                        logger.Error("Copying: ", io);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Copying: ", ex);
                }
            }

            CopyQueueClear();

            // Same target rules as the copy loop, but the sources are moved. Any failure is only
            // logged, with no message to the user.
            foreach (var item in vm.ToCut)
            {
                try
                {
                    if (item.GetType() == typeof(WindowsDirectory) && Directory.Exists(item.FullPath))
                    {
                        var target = Path.Combine(vm.CurrentDirectory, PathHelper.GetDirectoryLastName(item.FullPath));
                        if (!Directory.Exists(target))
                            Directory.CreateDirectory(target);

                        FileSystem.MoveDirectory(item.FullPath, target, UIOption.AllDialogs);
                    }

                    if (item.GetType() == typeof(WindowsFile) && File.Exists(item.FullPath))
                    {
                        FileSystem.MoveFile(item.FullPath,
                            Path.Combine(vm.CurrentDirectory, Path.GetFileName(item.FullPath)),
                            UIOption.AllDialogs);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Cutting: ", ex);
                }
            }

            CutQueueClear();

            // Both events go out after the queues are cleared, so listeners learn the sizes left
            // after the paste.
            OnCutQueued?.Invoke(this, new QueuedEventArgs { NumberItemsQueued = vm.ToCut.Count });
            OnCopyQueued?.Invoke(this, new QueuedEventArgs { NumberItemsQueued = vm.ToCopy.Count });

            // Reloads the listing so the pasted items appear.
            await Refresh();
        }

        public async Task Refresh()
        {
            if (DataContext is WindowsDirectoryFileViewModel vm) await vm.RefreshAsync();
        }

        public void CutQueueClear()
        {
            if (DataContext is WindowsDirectoryFileViewModel vm) vm.QueueCutClear();
        }

        public void CopyQueueClear()
        {
            if (DataContext is WindowsDirectoryFileViewModel vm) vm.QueueCopyClear();
        }


        /// <summary>
        /// Skips an event already handled by an inner element and any drop on the drive list. A
        /// FileDrop payload can be a DragDropDto with remote entries or a string array of local
        /// paths.
        /// </summary>
        private async void ListContents_Drop(object sender, DragEventArgs e)
        {
            var vm = DataContext as WindowsDirectoryFileViewModel;
            if (e.Handled)
                return;

            if (vm.CurrentView == CurrentViewType.DriveView)
                return;

            var factory = Ioc.resolver.GetInstance<WindowsFilesystemFactory>();


            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (e.Data.GetData(DataFormats.FileDrop) is DragDropDto filenameDto)
                {
                    Dictionary<string, string> pairs = new Dictionary<string, string>();

                    foreach (string item in filenameDto.Items)
                    {
                        // Each remote entry maps to the current directory plus its last segment
                        // from PathHelper.GetPosixDirectoryLastName. A repeated entry in Items
                        // makes Dictionary.Add throw before any download starts.
                        pairs.Add(item, Path.Combine(vm.CurrentDirectory, PathHelper.GetPosixDirectoryLastName(item)));
                    }

                    // A failed download stops the rest and is logged, as this handler is async void.
                    if (filenameDto.ConnectionInfo != null)
                        if (filenameDto.ConnectionInfo.ConnectionIsActive)
                        {
                            try
                            {
                                await pairs.ForEachAsync(1, async item =>
                                {
                                    await filenameDto.ConnectionInfo.DownloadAsync(item.Key, item.Value);
                                });
                            }
                            catch (Exception ex)
                            {
                                logger.Error("Downloading: ", ex);
                            }
                        }
                }

                if (e.Data.GetData(DataFormats.FileDrop) is string[] paths)
                {
                    // An empty array returns here before the event is marked handled.
                    if (!paths.Any())
                        return;


                    // Both queues are emptied so that the paste below handles only the dropped
                    // paths and moves nothing that was cut earlier.
                    CopyQueueClear();
                    CutQueueClear();
                    foreach (string file in paths)
                    {
                        // Every dropped path is queued as a copy, never a move, as a
                        // WindowsDirectory or a WindowsFile built by the factory.
                        if (PathHelper.IsDirectory(file))
                            vm.QueueToCopy(factory.Produce<WindowsDirectory>(file));
                        else

                        {
                            vm.QueueToCopy(factory.Produce<WindowsFile>(file));
                        }
                    }

                    await PasteSelectedFiles();
                }
            }

            // Reached after either payload branch, and also when neither type matched, so the drop
            // does not travel further.
            e.Handled = true;
        }


        /// <summary>
        /// The filtering itself happens in the view model.
        /// </summary>
        public async Task Filter(string text)
        {
            await (DataContext as WindowsDirectoryFileViewModel).Filter(text);
        }

        /// <summary>
        /// OnSelectionChanged fires before the click is handled. The mouse event is then raised
        /// again on the ControlBase ancestor that Lookup.FindParentOfType returns, so that control
        /// sees the click too.
        /// </summary>
        private void ListContents_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnSelectionChanged?.Invoke(this);

            try
            {
                var parent = Lookup.FindParentOfType<ControlBase>(this);
                parent?.RaiseEvent(e);

                // The clicked element's DataContext names the item. The type checks use GetType()
                // equality, so a subclass of these types raises no event.
                if (e.OriginalSource is FrameworkElement fe)
                {
                    if (fe.DataContext is IWindowsFileSystemObject selectedObject)
                    {
                        if (selectedObject.GetType() == typeof(WindowsDrive))
                        {
                            // The drive path goes through PathHelper.FixDrivePath before it is
                            // reported. Directory and file paths are passed on as they are.
                            OnSelectDrive?.Invoke(this,
                                new SelectDriveEventArgs {Path = PathHelper.FixDrivePath(((WindowsDrive) selectedObject).FullPath)});
                        }

                        if (selectedObject.GetType() == typeof(WindowsDirectory))
                        {
                            OnSelectDirectory?.Invoke(this,
                                new SelectDirectoryEventArgs {Path = ((WindowsDirectory) selectedObject).FullPath});
                        }

                        if (selectedObject.GetType() == typeof(WindowsFile))
                        {
                            OnSelectFile?.Invoke(this, new SelectFileEventArgs {Path = ((WindowsFile) selectedObject).FullPath},
                                ((WindowsFile) selectedObject));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
