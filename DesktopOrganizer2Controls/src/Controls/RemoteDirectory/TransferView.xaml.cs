/*
 * A WPF control that pairs a local Windows file pane (FileExplorer with its LocationIndicator)
 * with a remote pane (RemoteFileExplorer with its RemoteLocationIndicator) and drives both through
 * a TransferViewModel held in DataContext. User input reaches the view model's navigation,
 * connection, upload, download and delete calls through click, key, mouse and drag-drop handlers.
 * Vm_PropertyChanged pushes view-model changes back onto the child controls on the UI dispatcher.
 * On every Loaded, the domain-event subscriptions keyed by Id are dropped and registered again.
 * Focus between the panes is tracked in vm.TransferFocus, and activating one pane clears the
 * selection in the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.UI.Tabs;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Events.Transfer;
using DesktopOrganizer2.Dto;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;
using DesktopOrganizer2.DDD;
using log4net;
using Application = System.Windows.Application;

namespace DesktopOrganizer2.Controls.RemoteDirectory
{
    /// <summary>
    /// Interaction logic for TransferView.xaml
    /// </summary>
    public partial class TransferView : ControlBase
    {
        /// <summary>
        /// Used in the shown code only to record drops rejected by the double-drop guard in
        /// RemoteFileExplorer_Drop.
        /// </summary>
        static readonly ILog logger = LogManager.GetLogger(typeof(TransferView).FullName);
        /// <summary>
        /// Marker path value: MoveUp compares vm.CurrentLocalDirectory against it to learn that the
        /// view model has climbed above a drive root into the drive list.
        /// </summary>
        private const string _driveView = "****//****Drives!";
        /// <summary>
        /// These services are resolved from Ioc in the constructor and stay null when the control
        /// is created in design mode.
        /// </summary>
        private readonly IDesktopOrganizerTaskDialog _taskDialog;
        private readonly IConfigurationContainer _config;
        private readonly ILocalFiletypesActions _localFiletypesActions;
        private readonly IRemoteFiletypesActions _remoteFiletypesActions;
        private readonly WindowsFilesystemFactory _factory;
        private readonly PosixFilesystemFactory _posixFilesystemFactory;
        /// <summary>
        /// Count of DetailsList items at the last auto-scroll. It is only ever raised, so after the
        /// list shrinks, auto-scroll resumes only once the count passes the earlier high mark: with
        /// a mark of 5 and a list cleared to 0, the next scroll happens at 6 items.
        /// </summary>
        private int _detailsItemCount;

        public TransferView()
        {
            InitializeComponent();
            // Domain-event subscriptions are made in the Loaded handler, not here, so they can be
            // dropped and renewed on every load.
            Loaded += TransferView_Loaded;
            // Both remote controls start empty because no connection exists yet.
            RemoteLocationIndicator.Clear();
            RemoteFileExplorer.Clear();

            // In design mode the services are not resolved, so the handlers that use them must not
            // run in the designer.
            if (!IsInDesignModeStatic)
            {
                _taskDialog = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
                _localFiletypesActions = Ioc.resolver.GetInstance<ILocalFiletypesActions>();
                _remoteFiletypesActions = Ioc.resolver.GetInstance<IRemoteFiletypesActions>();
                _factory = Ioc.resolver.GetInstance<WindowsFilesystemFactory>();
                _posixFilesystemFactory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
            }

            // Both local controls start at the user's Personal folder; the view model's
            // CurrentLocalDirectory is not set here.
            FileExplorer.ExplorerPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            LocationIndicator.ExplorerPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Handlers sit on the inner lists, so a click inside either pane focuses it and clears
            // the other pane's selection.
            FileExplorer.ListContents.MouseLeftButtonDown += FileExplorer_MouseLeftButtonDown;
            RemoteFileExplorer.ListContents.MouseLeftButtonDown += RemoteFileExplorer_MouseLeftButtonDown;

            // DataContext must already be a TransferViewModel when the constructor runs; otherwise
            // vm is null and the subscription below throws a NullReferenceException.
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.PropertyChanged += Vm_PropertyChanged;

            // The local pane is the initial target for keyboard shortcuts.
            vm.SetTransferFocus(TransferFocus.Local);
            // Seeding the timestamp means a drop is only rejected if it arrives within 200 ms of
            // construction or of the previous accepted drop.
            _lastDragDrop = DateTime.Now;
        }

        /// <summary>
        /// Runs for every view-model property change. It first makes sure some list has keyboard
        /// focus, then applies the change that the property name selects. Names not listed in the
        /// switch are ignored.
        /// </summary>
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ConfirmKeyboardFocus();

            if (Application.Current != null)
            {
                // Invoke runs the async lambda synchronously only up to its first await. The
                // returned Task is not awaited, so this handler returns before awaited navigation
                // such as ChDirAsync has finished.
                Application.Current.Dispatcher.Invoke<Task>(async () =>
                {
                    TransferViewModel vm = DataContext as TransferViewModel;

                    switch (e.PropertyName)
                    {
                        // Whichever pane gains focus clears the other pane's selection and selects
                        // its own first item, so arrow keys and Return have a starting row.
                        case "TransferFocus":
                            {
                                if (vm.TransferFocus == TransferFocus.Local)
                                {
                                    RemoteFileExplorer.ClearSelection();
                                    FileExplorer.Focus();

                                    // The Any check keeps First from throwing on an empty listing.
                                    if (FileExplorer.ListContents.Items.Cast<IGenericFileSystemObject>().Any())
                                    {
                                        FileExplorer.ListContents.SelectedItem = FileExplorer.ListContents.Items.Cast<IGenericFileSystemObject>().First();
                                    }
                                }
                                else
                                {
                                    FileExplorer.ClearSelection();
                                    RemoteFileExplorer.Focus();

                                    if (RemoteFileExplorer.ListContents.Items.Cast<IGenericFileSystemObject>().Any())
                                    {
                                        RemoteFileExplorer.ListContents.SelectedItem = RemoteFileExplorer.ListContents.Items.Cast<IGenericFileSystemObject>().First();
                                    }
                                }
                            }
                            break;
                        case "ButtonState":
                            // Pressed switches the local side to the drive list. The breadcrumb is
                            // cleared, the explorer lists drives, and the view model records the
                            // drive view.
                            if (vm.ButtonState == SelectedState.Pressed)
                            {
                                LocationIndicator.Clear();
                                await FileExplorer.ShowAvailableDrives();
                                vm.ShowAvailableDrives();
                            }
                            break;
                        case "Connection":
                            // Both remote controls receive the same connection object, which later
                            // ChDirAsync calls run against.
                            RemoteFileExplorer.SetConnection(vm.Connection);
                            RemoteLocationIndicator.SetConnection(vm.Connection);
                                break;
                        case "CurrentLocalDirectory":
                            // Both local controls follow the view model's path; the explorer and
                            // the breadcrumb are set to the same string.
                            FileExplorer.ExplorerPath = vm.CurrentLocalDirectory;
                            LocationIndicator.ExplorerPath = vm.CurrentLocalDirectory;
                            break;
                        case "CurrentRemoteDirectory":
                            // The explorer takes the directory object, while the indicator takes
                            // only its FullPath string. The two run in sequence, so the breadcrumb
                            // updates after the listing.
                            await RemoteFileExplorer.ChDirAsync(vm.CurrentRemoteDirectory);
                            await RemoteLocationIndicator.ChDirAsync(vm.CurrentRemoteDirectory.FullPath);
                            break;
                        case "DetailsVisible":
                            // Hidden details use INITIALMASTERDETAILHEIGHT and visible details use
                            // DESIGNINITIALMASTERDETAILHEIGHT. MasterDetailsRowHeight is then
                            // raised so that bindings on it read the new value.
                            if (!vm.DetailsVisible)
                            {
                                MasterDetailsRow.Height = vm.INITIALMASTERDETAILHEIGHT;
                            }
                            else
                            {
                                MasterDetailsRow.Height = vm.DESIGNINITIALMASTERDETAILHEIGHT;
                            }

                            vm.RaisePropertyChanged("MasterDetailsRowHeight");
                            break;
                        case "CurrentOperations":
                            // Scrolls only when items were added since the last scroll and the
                            // list's template has produced its visual children. For example, going
                            // from 3 to 4 items scrolls, while a change that keeps 4 items does
                            // not.
                            if (_detailsItemCount < DetailsList.Items.Count
                            && VisualTreeHelper.GetChildrenCount(DetailsList) > 0)
                            {
                                _detailsItemCount = DetailsList.Items.Count;
                                ((ScrollViewer)VisualTreeHelper.GetChild((Border)VisualTreeHelper.GetChild(DetailsList, 0), 0)).ScrollToBottom();
                            }
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// When nothing holds keyboard focus, focus goes to the list of the pane named by
        /// vm.TransferFocus, so key presses keep reaching this control. Only one of the two
        /// branches can match a given focus value.
        /// </summary>
        private void ConfirmKeyboardFocus()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                TransferViewModel vm = DataContext as TransferViewModel;

                if (Keyboard.FocusedElement == null && vm.TransferFocus == TransferFocus.Local)
                {
                    Keyboard.Focus(FileExplorer.ListContents);
                }

                if (Keyboard.FocusedElement == null && vm.TransferFocus == TransferFocus.Remote)
                {
                    Keyboard.Focus(RemoteFileExplorer.ListContents);
                }
            });
        }

        private void TransferView_Loaded(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm;

            // The view loads again each time its tab is shown again; the subscriptions of the
            // previous load are dropped first, so each event is handled once.
            Domain.AnnounceDeath(Id);

            // Without a TransferViewModel, the navigation subscription is skipped, but the other
            // registrations below still run.
            if ((vm = DataContext as TransferViewModel) != null)
            {
                // The remote button state is reset on every load.
                vm.SetRemoteButtonState(SelectedState.None);

                // Acts only when the event's From path equals the current local directory, its To
                // is non-empty, and its Id matches this view model. The From check reads the vm
                // captured at load time and runs before the switch to the dispatcher.
                Domain.Register<ForceFilesystemNavigationEvent>(Id, (force) =>
                {
                    if (force.From == vm.CurrentLocalDirectory)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (!string.IsNullOrEmpty(force.To) && force.Id == vm.Id)
                            {
                                vm.ScreenChDir(force.To);
                            }
                        });
                    }
                });
            }

            Domain.Register<StartTransferEvent>(Id, async (startTransfer) =>
            {
                // This handler and the ones below read DataContext when the event fires rather
                // than using the vm captured at load.
                TransferViewModel vmInner = DataContext as TransferViewModel;

                // Downloads are started only for the connection this view holds, and only while it
                // is active; a view with no connection selected ignores the event.
                if (vmInner.Connection != null && vmInner.Connection.ConnectionIsActive && vmInner.Connection.Id == startTransfer.Id)
                {
                    // Files go to the event's TargetPath, not to the local directory shown in this
                    // view.
                    await vmInner.DownloadAsync(startTransfer.PosixSystemObjects, startTransfer.TargetPath);
                }
            });

            Domain.Register<ForceFilesystemRenameEvent>(Id, (force) =>
            {
                // Both panes are checked, so any pane holding an item with the event's Id enters
                // edit mode.
                if (FileExplorer.HasItem(force.Id))
                {
                    FileExplorer.StartEdit();
                }

                if (RemoteFileExplorer.HasItem(force.Id))
                {
                    RemoteFileExplorer.StartEdit();
                }
            });

            Domain.Register<RemoteFileTransferConfigurationChangedEvent>(Id, (update) =>
            {
                TransferViewModel vmInner = DataContext as TransferViewModel;

                // While a connection is active the connections list is left as it is; it is only
                // refreshed when no connection is open.
                if(!vmInner.HasActiveConnection)
                {
                    vmInner.GetConnectionsList();
                }
            });

            Domain.Register<RenameEvent>(Id, async (rename) =>
            {
                // Only the remote pane handles rename events here. It is flagged as navigating for
                // the duration of the rename, and edit mode is closed afterwards.
                if (RemoteFileExplorer.HasItem(rename.Id))
                {
                    RemoteFileExplorer.SetNavigating(true);
                    await RemoteFileExplorer.RenameAsync(rename);
                    RemoteFileExplorer.StopEdit();
                    RemoteFileExplorer.SetNavigating(false);
                }
            });
        }

        private async void LevelUp_Click(object sender, RoutedEventArgs e)
        {
            // Goes through MoveUp, so the pane that moves is the one named by vm.TransferFocus.
            await MoveUp();
        }

        /// <summary>
        /// Modifiers are compared for exact equality, so Ctrl+Shift+C matches neither the Alt nor
        /// the Control branch and falls through to the last switch. The Ctrl shortcuts act on the
        /// local explorer whatever the focus.
        /// </summary>
        private async Task ActOnShortCut(ModifierKeys modifiers, Key key)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            if (modifiers == ModifierKeys.Alt)
            {
                switch (key)
                {
                    // Alt+Up arrives as Key.System and is mapped to Up by ControlBase_KeyDown
                    // before reaching this switch.
                    case Key.Up:
                        {
                            await MoveUp();
                        }
                        break;
                }
            }
            else if (modifiers == ModifierKeys.Control)
            {
                switch (key)
                {
                    case Key.C:
                        FileExplorer.CopySelectedFiles();
                        break;
                    case Key.X:
                        FileExplorer.CutSelectedFiles();
                        break;
                    case Key.V:
                        await FileExplorer.PasteSelectedFiles();
                        break;
                    case Key.R:
                        FileExplorer.StartEdit();
                        break;
                }
            }
            else
            {
                // Reached with no modifiers or with any combination other than exactly Alt or
                // Control. Shift+Delete, for example, still deletes.
                switch (key)
                {
                    case Key.Escape:
                        FileExplorer.StopEdit();
                        RemoteFileExplorer.StopEdit();
                        break;
                    case Key.Delete:
                        // Deletes from the pane named by vm.TransferFocus.
                        await DeleteFile(vm.TransferFocus);
                        break;
                    case Key.F5:
                        if (vm.TransferFocus == TransferFocus.Local)
                        {
                            await FileExplorer.Refresh();
                        }
                        else
                        {
                            await RemoteFileExplorer.Refresh();
                        }

                        break;
                    case Key.Tab:
                        SwitchFocus();
                        break;
                    case Key.Return:
                        // Return acts only when exactly one item is selected. It runs the filetype
                        // action for that item and passes a callback that navigates when the item
                        // is a directory.
                        if (vm.TransferFocus == TransferFocus.Local)
                        {
                            IEnumerable<IWindowsFileSystemObject> sel = FileExplorer.SelectedItems();

                            if (sel.Count() == 1)
                            {
                                _localFiletypesActions.DoLocalActionsFor((x) => vm.SetLocalCurrentDirectory(x), sel.First(), true);
                            }
                        }
                        else
                        {
                            IEnumerable<IPosixSystemObject> sel = RemoteFileExplorer.SelectedItems();

                            if (sel.Count() == 1)
                            {
                                _remoteFiletypesActions.DoRemoteActionsFor((x) => vm.SetRemoteCurrentDirectory(x), sel.First(), true);
                            }
                        }
                        break;
                    case Key.Back:
                        // Backspace behaves like Alt+Up.
                        await MoveUp();
                        break;
                }
            }
        }

        /// <summary>
        /// For the local side, the view model moves up first. If that lands on the drive marker,
        /// the explorer is told to list drives, because the path change alone does not fill the
        /// control with drives. The remote side only asks the view model to move up.
        /// </summary>
        private async Task MoveUp()
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            if (vm.TransferFocus == TransferFocus.Local)
            {
                await vm.MoveUp();

                if (vm.CurrentLocalDirectory == _driveView)
                {
                    await FileExplorer.ShowAvailableDrives();
                }
            }
            else
            {
                await vm.RemoteLevelUpAsync();
            }
        }

        private async Task DeleteFile(TransferFocus transferFocus)
        {
            switch (transferFocus)
            {
                case TransferFocus.Local:
                    await FileExplorer.DeleteSelectedFilesAsync();
                    break;
                case TransferFocus.Remote:
                    await DeleteRemoteFilesAsync();
                    break;
            }
        }

        /// <summary>
        /// Unlike LevelUp_Click, this always moves the remote pane up, whatever the focus.
        /// </summary>
        private async void ScpLevelUp_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            await vm.RemoteLevelUpAsync();
        }

        private async void LocationIndicator_OnSelectDirectory(object sender, SelectDirectoryEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            // An empty path means the breadcrumb's root was chosen, which shows the drive list
            // instead of a directory.
            if (!string.IsNullOrEmpty(e.Path))
            {
                string old = vm.CurrentLocalDirectory;

                try
                {
                    // If changing directory throws, the previous directory is restored before the
                    // permission message is shown.
                    vm.ScreenChDir(e.Path);
                }
                catch (Exception)
                {
                    vm.ScreenChDir(old);
                    _taskDialog.ShowMessage(TextProvider.ExceptionWhileAccessingFilePleaseCheckPermissions, TextProvider.WindowTitle, TaskDialogCommonButtons.OK, SystemTaskDialogIcon.Error);
                }
            }
            else
            {
                vm.ShowAvailableDrives();
                LocationIndicator.Clear();
                await FileExplorer.ShowAvailableDrives();
            }
        }

        private void FileExplorer_OnSelectDirectory(Controls.NormalDirectory.WindowsExplorerFileView sender, SelectDirectoryEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // Choosing a directory or a file sets the local button state to Selected, choosing a
            // drive resets it to None, and a handled mouse click sets it to Toggled.
            vm.SetButtonState(SelectedState.Selected);
        }

        private void FileExplorer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Events already handled elsewhere are skipped. This handler marks the event handled
            // itself, so a click is acted on once.
            if (e.Handled)
            {
                return;
            }

            // A click anywhere in the pane ends any rename in progress in either pane.
            if (FileExplorer.IsEditing)
            {
                FileExplorer.StopEdit();
            }

            if (RemoteFileExplorer.IsEditing)
            {
                RemoteFileExplorer.StopEdit();
            }

            FrameworkElement element = e.OriginalSource as FrameworkElement;
            TransferViewModel vm = DataContext as TransferViewModel;

            // Only clicks on elements bound to a local file-system object run a filetype action;
            // clicks on empty space only restore keyboard focus.
            if (element.DataContext is IWindowsFileSystemObject fileSystemObject)
            {
                _localFiletypesActions.DoLocalActionsFor((x) => vm.SetLocalCurrentDirectory(x), fileSystemObject);
                vm.SetButtonState(SelectedState.Toggled);
            }

            ConfirmKeyboardFocus();
            e.Handled = true;
        }

        private void FileExplorer_OnSelectDrive(Controls.NormalDirectory.WindowsExplorerFileView sender, SelectDriveEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.SetButtonState(SelectedState.None);
        }

        private void FileExplorer_OnSelectFile(Controls.NormalDirectory.WindowsExplorerFileView sender, SelectFileEventArgs e, WindowsFile file)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.SetButtonState(SelectedState.Selected);
        }

        private void ScpHome_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            // Without an active connection there is no home directory to go to, so the click does
            // nothing.
            if (vm.HasActiveConnection)
            {
                vm.SetRemoteCurrentDirectory(vm.Connection.HomeDirectory);
            }
        }

        private void Home_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // Same folder as the one the constructor starts in.
            vm.SetLocalCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        private void RemoteFileExplorer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            FrameworkElement element = e.OriginalSource as FrameworkElement;
            TransferViewModel vm = DataContext as TransferViewModel;

            // Same flow as the local mouse-up, without ending edits or changing the button state.
            if (element.DataContext is IPosixSystemObject posixSystemObject)
            {
                _remoteFiletypesActions.DoRemoteActionsFor((x) => vm.SetRemoteCurrentDirectory(x), posixSystemObject);
            }

            ConfirmKeyboardFocus();
            e.Handled = true;
        }

        private void RemoteFileExplorer_OnSelectRemoteDirectory(TransferFileView sender, PosixSelectDirectoryEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.SetRemoteButtonState(SelectedState.Selected);
        }

        private void RemoteFileExplorer_OnSelectRemoteFile(TransferFileView sender, SelectFileEventArgs e, PosixFile file)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.SetRemoteButtonState(SelectedState.Selected);
        }

        private void RemoteLocationIndicator_OnSelectDirectory(object sender, SelectDirectoryEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // Builds a directory object from the clicked path alone. The other factory arguments
            // are fixed values: 0, the current time and two empty strings.
            vm.SetRemoteCurrentDirectory(_posixFilesystemFactory.Produce<PosixDirectory>
            (
                e.Path,
                0,
                DateTime.Now,
                string.Empty,
                string.Empty
            ));
        }

        private async void ScpUserAccounts_Click(object sender, RoutedEventArgs e)
        {
            // Opens the user-account tab in the tab manager found from this control's visual
            // parent.
            await Lookup.LaunchTab(Lookup.LookupTabManagerId(VisualParent), typeof(UserAccountMgmtTab));
        }

        private async void ConnectionsList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            // While a connection is active, picking a different entry is refused with a message,
            // and picking the same entry does nothing. Neither case changes the selection back.
            if (vm.HasActiveConnection && ConnectionsList.SelectedItem != vm.Connection)
            {
                _taskDialog.ShowMessage(TextProvider.PleaseCloseExistingConnectionFirst, TextProvider.WindowTitle, TaskDialogCommonButtons.OK, SystemTaskDialogIcon.Information);

                return;
            }
            else if (vm.HasActiveConnection && ConnectionsList.SelectedItem == vm.Connection)
            {
                return;
            }

            vm.SetBusy(true);

            if (ConnectionsList.SelectedItem is IConnectionInfo conn)
            {
                vm.SetConnection(conn);

                // After a successful connect, the remote pane goes to the connection's home
                // directory.
                if (await vm.RemoteConnectionConnectAsync())
                {
                    vm.SetRemoteCurrentDirectory(vm.Connection.HomeDirectory);
                }
                else
                {
                    // Clearing the selection raises SelectionChanged again with no item. When no
                    // connection is active, that nested call reaches CloseConnection and sets and
                    // clears the busy flag itself.
                    ConnectionsList.SelectedItem = null;
                }
            }
            else
            {
                vm.CloseConnection();
            }

            vm.SetBusy(false);
        }

        /// <summary>
        /// The order matters. Focus returns to the local pane before the remote pane is emptied,
        /// and the disconnect completes before the selection and the remote controls are cleared.
        /// </summary>
        private async void CloseConnection_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            vm.SetBusy(true);

            // With no connection there is nothing to close, so the busy flag is cleared again.
            if (vm.Connection == null)
            {
                vm.SetBusy(false);
                return;
            }

            vm.SetTransferFocus(TransferFocus.Local);

            await vm.Connection.DisconnectAsync();
            // Setting the selection to null re-enters ConnectionsList_SelectionChanged.
            ConnectionsList.SelectedItem = null;
            RemoteLocationIndicator.Clear();
            RemoteFileExplorer.Clear();
            vm.SetRemoteButtonState(SelectedState.None);
            // Raising CurrentOperations lets the details list react to the closed connection
            // through Vm_PropertyChanged.
            vm.RaisePropertyChanged("CurrentOperations");
            vm.SetBusy(false);
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // The value passed is the opposite of the list's current visibility: true when the
            // list is not visible. The mouse handler below does the same.
            vm.ToggleDetailsExpander(DetailsList.Visibility == Visibility.Visible ? false : true);
        }

        private void DetailsExpander_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.ToggleDetailsExpander(DetailsList.Visibility == Visibility.Visible ? false : true);
        }

        private async void Download_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // Selected remote items are downloaded into the local directory currently shown.
            IEnumerable<IPosixSystemObject> selected = RemoteFileExplorer.SelectedItems();
            await vm.DownloadAsync(selected, vm.CurrentLocalDirectory);
        }

        private async void Upload_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            IEnumerable<IWindowsFileSystemObject> sel = FileExplorer.SelectedItems();

            // The selection is copied with ToList before the await. The remote listing is then
            // reloaded so that uploaded items appear.
            await vm.UploadAsync(sel.ToList());

            vm.RemoteChDir(vm.CurrentRemoteDirectory);
        }

        private void RemoteFileExplorer_OnSelectionChanged(Controls.RemoteDirectory.TransferFileView sender)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // Download is enabled only while the remote pane has a selection; Upload follows the
            // local selection in the same way.
            vm.SetCanDownload(RemoteFileExplorer.SelectedItems().Any());
        }

        private void FileExplorer_OnSelectionChanged(Controls.NormalDirectory.WindowsExplorerFileView sender)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.SetCanUpload(FileExplorer.SelectedItems().Any());
            FileExplorer.Focus();
        }

        private void CloseUpDownloadPane_Click(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.CloseUpDownloadPane();
        }

        private async void DeleteObject_Click(object sender, RoutedEventArgs e)
        {
            // Deletes from the local pane regardless of which pane has focus.
            await FileExplorer.DeleteSelectedFilesAsync();
        }

        private async void RemoteDeleteObject_Click(object sender, RoutedEventArgs e)
        {
            await DeleteRemoteFilesAsync();
        }

        /// <summary>
        /// Deletes each selected remote item by its kind, file or directory. A failure is caught
        /// per item, so the remaining items are still processed. Afterwards the current remote
        /// directory is reloaded.
        /// </summary>
        private async Task DeleteRemoteFilesAsync()
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            // The selection is copied with ToList before deletion starts, so the changing listing
            // does not affect which items are processed.
            await RemoteFileExplorer.SelectedItems().ToList().ForEachAsync(1, async (item) =>
            {
                try
                {
                    if (item is PosixFile file)
                    {
                        await vm.DeleteFileAsync(file);
                    }

                    if (item is PosixDirectory dir)
                    {
                        await vm.DeleteDirectoryAsync(dir);
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The error dialog is shown unless the DeleteExceptionConfirmation setting
                        // exists and does not equal "false", ignoring case. A missing setting or
                        // "False" shows the dialog; "True" or any other string, such as "yes",
                        // suppresses it.
                        if (!_config.SavedSettings.ContainsKey(ConfigurationSettings.DeleteExceptionConfirmation))
                        {
                            ShowDeleteException(item, ex);
                        }
                        else
                        {
                            if (_config.SavedSettings[ConfigurationSettings.DeleteExceptionConfirmation].ToLower() == false.ToString().ToLower())
                            {
                                ShowDeleteException(item, ex);
                            }
                        }
                    });
                }
            });

            vm.RemoteChDir(vm.CurrentRemoteDirectory);
        }

        /// <summary>
        /// The error dialog shows the item's path and the exception message expanded. If its "don't
        /// show again" box is checked, a settings event stores "True" for
        /// DeleteExceptionConfirmation, which DeleteRemoteFilesAsync reads as "suppress" once it is
        /// in SavedSettings.
        /// </summary>
        private void ShowDeleteException(IPosixSystemObject item, Exception ex)
        {
            TaskDialogOptions options = new TaskDialogOptions
            {
                Title = TextProvider.WindowTitle,
                MainInstruction = TextProvider.Error,
                ExpandedInfo = $"{item.FullPath}. {ex.Message}",
                ExpandedByDefault = true,
                VerificationText = TextProvider.DontShowAgain,
                CommonButtons = TaskDialogCommonButtons.OK,
                MainIcon = SystemTaskDialogIcon.Error
            };

            if (_taskDialog.Show(options).VerificationChecked == true)
            {
                Domain.Raise(new ConfigurationSettingsChangedEvent()
                {
                    settingChanged = new Dictionary<ConfigurationSettings, string>()
                    {
                        { ConfigurationSettings.DeleteExceptionConfirmation, true.ToString() }
                    }
                });
            }
        }

        /// <summary>
        /// Tab toggles between the two panes. Vm_PropertyChanged then moves focus and selects the
        /// newly focused pane's first item.
        /// </summary>
        private void SwitchFocus()
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            if (vm.TransferFocus == TransferFocus.Local)
            {
                vm.SetTransferFocus(TransferFocus.Remote);
            }
            else
            {
                vm.SetTransferFocus(TransferFocus.Local);
            }
        }

        private void FileExplorer_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // Focus entering either pane updates vm.TransferFocus, which decides where Delete, F5,
            // Return and level-up act.
            vm.SetTransferFocus(TransferFocus.Local);
        }

        private void RemoteFileExplorer_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            vm.SetTransferFocus(TransferFocus.Remote);
        }

        private async void ControlBase_KeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so
            // combinations such as Alt+Up are unwrapped here.
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            await ActOnShortCut(e.KeyboardDevice.Modifiers, key);
        }

        private void RemoteFileExplorer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking or selecting in one pane focuses it and clears the other pane's selection,
            // so only one pane has selected items at a time. The three handlers below do the same.
            RemoteFileExplorer.Focus();
            FileExplorer.ClearSelection();
        }

        private void RemoteFileExplorer_OnSelectionChanged(object sender)
        {
            RemoteFileExplorer.Focus();
            FileExplorer.ClearSelection();
        }

        private void FileExplorer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FileExplorer.Focus();
            RemoteFileExplorer.ClearSelection();
        }

        private void FileExplorer_OnSelectionChanged(object sender)
        {
            FileExplorer.Focus();
            RemoteFileExplorer.ClearSelection();
        }

        /// <summary>
        /// Time of the last accepted drop; rejected drops do not update it.
        /// </summary>
        private DateTime _lastDragDrop;

        private async void RemoteFileExplorer_Drop(object sender, DragEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            if (e.Handled)
            {
                return;
            }

            // Repeated drops are rejected. With a drop accepted at t=0, a drop at 150 ms is
            // ignored and one at 250 ms is accepted, because only accepted drops move the
            // timestamp.
            if (DateTime.Now - _lastDragDrop < TimeSpan.FromMilliseconds(200))
            {
                logger.Debug("Stopped double DragDrop from happening");
                return;
            }

            _lastDragDrop = DateTime.Now;

            // Only Explorer file drops, given as a string array of paths, are uploaded. The event
            // is marked handled even when no such data is present.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (e.Data.GetData(DataFormats.FileDrop) is string[] paths)
                {
                    List<IWindowsFileSystemObject> transferables = new List<IWindowsFileSystemObject>();

                    foreach (string item in paths)
                    {
                        // Each path becomes a local directory or file object according to
                        // PathHelper.IsDirectory. All of them are then passed to UploadAsync in
                        // one call.
                        if (PathHelper.IsDirectory(item))
                        {
                            IWindowsFileSystemObject dir = _factory.Produce<WindowsDirectory>(item);

                            try
                            {
                                transferables.Add(dir);
                            }
                            catch (Exception ex)
                            {
                                InvokeUploadExceptionMessage(ex, dir);
                            }
                        }
                        else
                        {
                            IWindowsFileSystemObject file = _factory.Produce<WindowsFile>(item);

                            try
                            {
                                transferables.Add(file);
                            }
                            catch (Exception ex)
                            {
                                InvokeUploadExceptionMessage(ex, file);
                            }
                        }
                    }

                    await vm.UploadAsync(transferables);
                }
            }

            e.Handled = true;
        }

        private void InvokeUploadExceptionMessage(Exception ex, IWindowsFileSystemObject item)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Uses the same show-or-suppress rule as the delete errors, applied to the
                // IgnoreRemoteFileUploadError setting, and runs on the UI dispatcher.
                if (!_config.SavedSettings.ContainsKey(ConfigurationSettings.IgnoreRemoteFileUploadError))
                {
                    ShowUploadException(item, ex);
                }
                else
                {
                    if (_config.SavedSettings[ConfigurationSettings.IgnoreRemoteFileUploadError].ToLower() == false.ToString().ToLower())
                    {
                        ShowUploadException(item, ex);
                    }
                }
            });
        }

        /// <summary>
        /// Same dialog as ShowDeleteException. Checking its box stores "True" for
        /// IgnoreRemoteFileUploadError.
        /// </summary>
        private void ShowUploadException(IWindowsFileSystemObject item, Exception ex)
        {
            TaskDialogOptions options = new TaskDialogOptions
            {
                Title = TextProvider.WindowTitle,
                MainInstruction = TextProvider.Error,
                ExpandedInfo = $"{item.FullPath}. {ex.Message}",
                ExpandedByDefault = true,
                VerificationText = TextProvider.DontShowAgain,
                CommonButtons = TaskDialogCommonButtons.OK,
                MainIcon = SystemTaskDialogIcon.Error
            };

            if (_taskDialog.Show(options).VerificationChecked == true)
            {
                Domain.Raise(new ConfigurationSettingsChangedEvent()
                {
                    settingChanged = new Dictionary<ConfigurationSettings, string>()
                    {
                        { ConfigurationSettings.IgnoreRemoteFileUploadError, true.ToString() }
                    }
                });
            }

            return;
        }

        private void ConnectionsList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;
            // The connection list is reloaded when the user clicks the list or opens its
            // drop-down, so entries added elsewhere appear before a choice is made.
            vm.GetConnectionsList();
        }

        private void CancelOperation_Click(object sender, RoutedEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.Source is FrameworkElement elem)
            {
                // The type must match exactly, so a subclass of CancellableConnectionOperation
                // bound to the element is not cancelled. The event is still marked handled
                // whenever the source is a FrameworkElement.
                if (elem.DataContext.GetType() == typeof(CancellableConnectionOperation))
                {
                    (elem.DataContext as CancellableConnectionOperation).IsCancelled = true;
                }

                e.Handled = true;
            }
        }

        private void ControlBase_Unloaded(object sender, RoutedEventArgs e)
        {
            TransferViewModel vm = DataContext as TransferViewModel;

            // An active connection is disposed when the view unloads. The connections list and the
            // remote panes are not cleared here.
            if (vm.HasActiveConnection)
            {
                vm.Connection.Dispose();
            }
        }

        private void ConnectionsList_DropDownOpened(object sender, EventArgs e)
        {
            TransferViewModel vm;
            // Unlike most handlers, this one tolerates a DataContext that is not a
            // TransferViewModel.
            if ((vm = DataContext as TransferViewModel) != null)
            {
                vm.GetConnectionsList();
            }
        }
    }
}
