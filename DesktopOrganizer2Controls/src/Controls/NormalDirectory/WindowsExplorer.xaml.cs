/*
 * Hosts a two-pane file browser: a folder tree, a file list, a breadcrumb location bar and a
 * filter box, with toolbar buttons and keyboard shortcuts. Every button handler and most key
 * presses go through ActOnShortCut, which acts on the file list and sends navigation through
 * ScreenChDir. ScreenChDir keeps the file list, the breadcrumb bar and the view model's button
 * state in step, or switches to the drive list when given the sentinel path. On Loaded it
 * subscribes to domain events, so other parts of the program can force a navigation or a rename in
 * this control.
 */
using DesktopOrganizer2.ViewModels.Model;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.DataModels.UI.Tabs;
using GalaSoft.MvvmLight.Messaging;
using DesktopOrganizer2.Events;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using MahApps.Metro;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Filesystem;
using Application = System.Windows.Application;

namespace DesktopOrganizer2.Controls.NormalDirectory
{
    /// <summary>
    /// Interaction logic for WindowsExplorer.xaml
    /// </summary>
    public partial class WindowsExplorer : ControlBase
    {
        /// <summary>
        /// Sentinel path meaning "show the drive list instead of a folder"; ScreenChDir compares
        /// incoming paths against it, and LocationIndicator_OnSelectDirectory passes it when the
        /// breadcrumb yields an empty path.
        /// </summary>
        private const string _driveView = "****//****Drives!";
        private readonly IDesktopOrganizerTaskDialog _taskDialog;
        private readonly ILocalFiletypesActions _localFiletypesActions;
       
        private static readonly ILog logger = LogManager.GetLogger(typeof(WindowsExplorer).FullName);

        public WindowsExplorer()
        {
            InitializeComponent();

            // Services are resolved only at runtime, so in the designer both fields stay null and
            // the handlers that use them must not run there.
            if (!IsInDesignModeStatic)
            {
                _taskDialog = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
                _localFiletypesActions = Ioc.resolver.GetInstance<ILocalFiletypesActions>();                
            }

            // The domain event subscriptions need this.Id and the view model, so they are made on
            // Loaded rather than here.
            this.Loaded += WindowsExplorer_Loaded;

            // Escape normally triggers this as it just unhandled, so we'll make that happen here
            ActOnShortCut(ModifierKeys.None, Key.Escape);
        } 

        /// <summary>
        /// Moves only the folder tree to the path; the file list and breadcrumb are left as they
        /// are.
        /// </summary>
        public async Task TreeTraverseTo(string path)
        {
            await this.TreeExplorer.ChDir(path);            
        }

        /// <summary>
        /// Called after every ScreenChDir, so keyboard shortcuts keep working when a navigation has
        /// left no element focused.
        /// </summary>
        private void ConfirmKeyboardFocus()
        {
            if (Keyboard.FocusedElement == null)
                Keyboard.Focus(this.FileExplorer.ListContents);
        }

        public void ScrollIntoView(string path)
        {
            this.FileExplorer.ScrollIntoView(path);
        }

        private void WindowsExplorer_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscriptions are keyed by this control's Id, so each explorer instance gets its own
            // handlers.
            Domain.Register<ForceFilesystemNavigationEvent>(this.Id, force =>
            {
                if (this.DataContext is WindowsExplorerViewModel vm)
                {
                    // A forced navigation is acted on only when its From path is the directory
                    // this explorer shows now; an explorer that has already moved elsewhere
                    // ignores it.
                    if(force.From == this.FileExplorer.CurrentDirectory)
                    {
                        // Event callbacks may arrive off the UI thread, so the navigation is
                        // marshalled onto the dispatcher before it touches any controls.
                        Application.Current.Dispatcher.Invoke(async () =>
                        {
                            // The event must also carry this view model's Id and a non-empty
                            // target; an empty To would otherwise reach ScreenChDir and fail in
                            // FileExplorer.ChDir.
                            if (string.IsNullOrEmpty(force.To) == false && force.Id == vm.Id)
                            {
                                await ScreenChDir(force.To);
                            }
                        });
                    }                    
                }
            });

            Domain.Register<ForceFilesystemRenameEvent>(this.Id, force => {

                // A rename request is acted on only if the file list contains the item with that
                // Id; StartEdit then edits the current selection.
                if (this.FileExplorer.HasItem(force.Id))
                {
                    this.FileExplorer.StartEdit(); 
                }
            });
            FileExplorer.Focus();
        }

        private async void WindowsExplorerTreeView_OnSelectDirectory(object sender, SelectDirectoryEventArgs e)
        {
            await ScreenChDir(e.Path);
        }

        /// <summary>
        /// A left click anywhere in the control first ends any rename in progress, so a click
        /// outside the edit box commits or leaves it.
        /// </summary>
        private void ControlBase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stop editing if need be
            if (this.FileExplorer.IsEditing)
                this.FileExplorer.StopEdit();

            var vm = this.DataContext as WindowsExplorerViewModel;
            if (FileExplorer.CurrentView == CurrentViewType.Drives)
                vm.SetButtonState(SelectedState.Drive);

            // If the clicked element is bound to a file system object, the local file type actions
            // handle it; ScreenChDir is passed as the callback so that opening a folder navigates
            // inside this explorer.
            if (e.OriginalSource is FrameworkElement fe)
            {               
                if(fe.DataContext is IWindowsFileSystemObject wfs)
                {
                    _localFiletypesActions.DoLocalActionsFor((string x) => ScreenChDir(x), wfs);
                }
            }
        }

        private async void LevelUp_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.Alt, Key.Up);
        }

        /// <summary>
        /// FileExplorer.MoveUp reports where "up" leads: a parent location to navigate to, or, at a
        /// drive root, anything else, which shows the drive list.
        /// </summary>
        private async Task MoveUp()
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            var result = this.FileExplorer.MoveUp();          
            if (result.Item1 == SelectedState.Location)
            {
                await ScreenChDir(result.Item2);
            }
            else
            {
                await ShowAvailableDrives();
            }
        }

        private async Task ShowAvailableDrives()
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            vm.SetButtonState(SelectedState.Drive);
            this.LocationIndicator.Clear();
            await this.FileExplorer.ShowAvailableDrives();
        }

        private async void SyncFolders_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            await this.TreeExplorer.ChDir(this.FileExplorer.CurrentDirectory);            
        }

        /// <summary>
        /// Shortcuts are handled only when the breadcrumb shows its crumb path, no rename is in
        /// progress and the filter box lacks focus, so typing into those boxes is never taken as a
        /// command.
        /// </summary>
        private async void _this_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.LocationIndicator.State == DropDownTextboxState.CrumbbedPath
                && !this.FileExplorer.IsEditing 
                && this.FilterText.IsFocused == false)
            {
                if (e.Handled)
                    return;

                // When Alt is held, WPF reports Key.System and puts the real key in SystemKey; for
                // example Alt+Up arrives as System with SystemKey Up, and is mapped back to Up
                // here.
                var key = e.Key != Key.System ? e.Key : e.SystemKey;
                await ActOnShortCut(e.KeyboardDevice.Modifiers, key);

                e.Handled = true;             
            }
        }

        /// <summary>
        /// Central command table used by both key presses and toolbar buttons. Modifiers must match
        /// exactly: Ctrl+Shift+C matches none of the branches and does nothing.
        /// </summary>
        public async Task ActOnShortCut(ModifierKeys modifiers, Key key)
        {           
            // Read once here; only some cases use it. The Escape case, which the constructor calls
            // before any DataContext is set, does not.
            var vm = this.DataContext as WindowsExplorerViewModel;
            if (modifiers == ModifierKeys.Alt)
            {
                switch (key)
                {
                    case Key.Back:
                    {
                        // Back in history: the last location is read and navigated to before
                        // HistoryPop removes it, so the pop must stay after the navigation.
                        if (!string.IsNullOrEmpty(this.FileExplorer.LastLocation))
                        {
                            await ScreenChDir(this.FileExplorer.LastLocation);
                            FileExplorer.HistoryPop();
                        }                       
                        break;
                    }
                    case Key.Up:
                        await MoveUp();                       
                        break;
                    default:
                        break;
                }
            }
            else if (modifiers == ModifierKeys.Control)
            {
                switch (key)
                {
                    case Key.C:
                        this.FileExplorer.CopySelectedFiles();
                        break;
                    case Key.X:
                        this.FileExplorer.CutSelectedFiles();
                        break;
                    case Key.V:
                        await this.FileExplorer.PasteSelectedFiles();
                        break;
                    case Key.R:
                        this.FileExplorer.StartEdit();
                        break;
                    default:
                        break;
                }
            }
            else if (modifiers == ModifierKeys.None)
            {
                switch (key)
                {
                    case Key.BrowserRefresh:
                    case Key.F5:
                        // F5 reloads the folder in location view; in drive view it rebuilds the
                        // drive list instead.
                        if (this.FileExplorer.CurrentView == CurrentViewType.Location)
                        {
                            await this.FileExplorer.Refresh();
                        }
                        else
                        {
                            await ShowAvailableDrives();
                            vm.SetButtonState(SelectedState.Drive);
                        }                   
                        break;
                    case Key.Home:
                    case Key.BrowserHome:
                        vm.SetButtonState(SelectedState.File);
                        // Home goes to the user's Personal (documents) folder.
                        await ScreenChDir(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                        break;
                    case Key.Back:
                        // Backspace without Alt goes to the parent folder, unlike Alt+Backspace,
                        // which goes back in history.
                        await MoveUp();
                        break;
                    case Key.BrowserBack:                    
                        if (!string.IsNullOrEmpty(this.FileExplorer.LastLocation))
                        {
                            await ScreenChDir(this.FileExplorer.LastLocation);
                            FileExplorer.HistoryPop();
                        }
                        break;
                    case Key.Delete:
                        await this.FileExplorer.DeleteSelectedFilesAsync();
                        break;
                    case Key.Escape:
                        // Escape resets the view: it clears the selection and the filter text,
                        // which through TextBox_TextChanged also resets the filter, and returns
                        // focus to the list.
                        this.FileExplorer.ClearSelection();
                        this.FilterText.Text = string.Empty;
                        this.FileExplorer.Focus();
                        break;   
                    case Key.Up:
                        this.FileExplorer.MoveSelectionUp();
                        break;
                    case Key.Down:
                        this.FileExplorer.MoveSelectionDown();
                        break;
                    case Key.Enter:
                        vm.SetButtonState(SelectedState.File);
                        // Enter acts only on the first selected item; any other selected items are
                        // left alone.
                        var selected = this.FileExplorer.SelectedItems().FirstOrDefault();
                        if (selected != null)
                            this._localFiletypesActions.DoLocalActionsFor((string x) => ScreenChDir(x), selected);
                        break;
                    default:
                        break;
                }
            }
        }

        private async void LocationIndicator_OnSelectDirectory(object sender, SelectDirectoryEventArgs e)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;

            // An empty path from the breadcrumb means its root was chosen, which shows the drive
            // list.
            if (!string.IsNullOrEmpty(e.Path))
            {
                // The current folder is saved before the attempt, so a failed navigation, for
                // example to a folder the user may not open, returns to it before the error
                // message is shown.
                var current = this.FileExplorer.CurrentDirectory;
                try
                {                    
                    await ScreenChDir(e.Path);
                }
                catch (Exception)
                {
                    await ScreenChDir(current);
                    this._taskDialog.ShowMessage(TextProvider.ExceptionWhileAccessingFilePleaseCheckPermissions, TextProvider.WindowTitle,
                        TaskDialogCommonButtons.Ok, SystemTaskDialogIcon.Shield);
                }
            }
            else
            {
                await ScreenChDir(_driveView);
            }          
        }

        /// <summary>
        /// Single path for screen navigation. The file list's ChDir returns whether it succeeded;
        /// only on success do the button state and breadcrumb change, so a failed change leaves all
        /// three parts showing the old folder.
        /// </summary>
        public async Task ScreenChDir(string path)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            if (path != _driveView)
            {                             
                if (await this.FileExplorer.ChDir(path))
                {
                    vm.SetButtonState(SelectedState.Location);
                    this.LocationIndicator.ChDir(path);
                }
            }
            else
            {
                await ShowAvailableDrives();
            }
            // Runs on success, failure and the drive list alike.
            ConfirmKeyboardFocus();           
        }

        private async void DeleteObject_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.None, Key.Delete);
        }

        private void TreeExplorer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetFocusState(FocusState.TreeViewFocused);
         }

        private void FileExplorer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetFocusState(FocusState.ListView);
        }

        /// <summary>
        /// Sets the button state from the file list's current view: Location gives location buttons
        /// and Drives gives drive buttons.
        /// </summary>
        public void SetFocusState(FocusState state)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            if (this.FileExplorer.CurrentView == CurrentViewType.Location)
            {
                vm.SetButtonState(SelectedState.Location);
            }
            if (this.FileExplorer.CurrentView == CurrentViewType.Drives)
            {
                vm.SetButtonState(SelectedState.Drive);
            }
        }

        private async void Home_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.None, Key.Home);
        }

        /// <summary>
        /// The selection handlers below set which toolbar buttons apply: a drive selection gives
        /// drive buttons, and a folder or file selection gives file buttons.
        /// </summary>
        private void FileExplorer_OnSelectDrive(WindowsExplorerFileView sender, SelectDriveEventArgs e)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            vm.SetButtonState(SelectedState.Drive);
        }

        private void FileExplorer_OnSelectDirectory(WindowsExplorerFileView sender, SelectDirectoryEventArgs e)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            vm.SetButtonState(SelectedState.File);
        }

        private void FileExplorer_OnSelectFile(WindowsExplorerFileView sender, SelectFileEventArgs e, WindowsFile file)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            vm.SetButtonState(SelectedState.File);
        }

        private async void Cut_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.Control, Key.X);
        }

        private async void Copy_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.Control, Key.C);
        }

        private async void Paste_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.Control, Key.V);
        }

        /// <summary>
        /// Copy and cut queues are exclusive: queuing a copy clears any pending cut, and the
        /// reverse. A count of 3 is shown as 3, while 0 becomes null so the counter goes away.
        /// </summary>
        private void FileExplorer_OnCopyQueued(WindowsExplorerFileView sender, QueuedEventArgs e)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            this.CutQueueClear();
            vm.NumberCopyQueued = e.NumberItemsQueued > 0 ? e.NumberItemsQueued : default(int?);
        }

        private void FileExplorer_OnCutQueued(WindowsExplorerFileView sender, QueuedEventArgs e)
        {
           var vm = this.DataContext as WindowsExplorerViewModel;
            this.CopyQueueClear();
            vm.NumberCutQueued = e.NumberItemsQueued > 0 ? e.NumberItemsQueued : default(int?);            
        }

        /// <summary>
        /// Activation means items are selected, so file buttons apply in location view;
        /// deactivation falls back to location buttons. Both give drive buttons in drive view.
        /// </summary>
        private void FileExplorer_OnSelectionActivated(WindowsExplorerFileView sender)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            if (this.FileExplorer.CurrentView == CurrentViewType.Location)
            {
                vm.SetButtonState(SelectedState.File);
            }
            else
            {
                vm.SetButtonState(SelectedState.Drive);
            }
        }

        private void FileExplorer_OnSelectionDeactivated(WindowsExplorerFileView sender)
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            if (this.FileExplorer.CurrentView == CurrentViewType.Location)
            {
                vm.SetButtonState(SelectedState.Location);
            }
            else
            {
                vm.SetButtonState(SelectedState.Drive);
            }
        }

        /// <summary>
        /// Right-clicking the Cut or Copy button clears that queue and its counter.
        /// </summary>
        private void Cut_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CutQueueClear();
        }

        private void Copy_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CopyQueueClear();
        }

        private void CutQueueClear()
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            this.FileExplorer.CutQueueClear();
            vm.NumberCutQueued = null;
        }

        private void CopyQueueClear()
        {
            var vm = this.DataContext as WindowsExplorerViewModel;
            this.FileExplorer.CopyQueueClear();
            vm.NumberCopyQueued = null;
        }

        private async void BackHistory_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.Alt, Key.Back);
        }

        private async void Rename_Click(object sender, RoutedEventArgs e)
        {
            await ActOnShortCut(ModifierKeys.Control, Key.R);
        }

        private async void Search_Click(object sender, RoutedEventArgs e)
        {
            // Opens a search-all-files tab in the tab manager that Lookup finds from this
            // control's visual parent.
            await Lookup.LaunchTab(Lookup.LookupTabManagerId(this.VisualParent), typeof(SearchAllFilesTab));
        }

        private async void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire while InitializeComponent is still creating elements, before
            // FileExplorer is set, hence the null check.
            if (this.FileExplorer != null)
            {
                await this.FileExplorer.Filter(this.FilterText.Text);


            }
        }

        /// <summary>
        /// The control's own KeyDown ignores keys while the filter box has focus, so Escape is
        /// routed to the shortcut table here explicitly.
        /// </summary>
        private async void FilterText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Escape))
            {
                await ActOnShortCut(ModifierKeys.None, Key.Escape);
            }
        }

        /// <summary>
        /// Returns focus to the list after each selection change so arrow and command keys keep
        /// reaching the explorer.
        /// </summary>
        private void FileExplorer_OnSelectionChanged(WindowsExplorerFileView sender)
        {
            this.FileExplorer.Focus();
        }
    }
}
