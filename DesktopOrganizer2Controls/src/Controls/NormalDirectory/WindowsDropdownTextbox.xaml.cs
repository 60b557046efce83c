/*
 * Shows a path as clickable parts and swaps to a text box for editing the whole path. The control
 * reaches its WindowsDropdownTextboxViewModel through DataContext and sends each non-empty
 * ExplorerPath value to the view model's ChDir. An expand button fills the shared DirectoryContext
 * menu with subfolders or drives. Picking a menu item, clicking a part, or pressing Return on an
 * accepted path raises OnSelectDirectory. A mouse click enters edit mode; Escape or losing focus
 * returns to display mode.
 */
using DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DesktopOrganizer2.Controls.NormalDirectory
{
    // Events here is DesktopOrganizer2.Events, not the tab event args in Controls.Events.
    using Events = DesktopOrganizer2.Events;

    /// <summary>
    /// Interaction logic for WindowsDropdownTextbox.xaml
    /// </summary>
    public partial class WindowsDropdownTextbox : Base.ControlBase
    {
        /// <summary>
        /// Starts in display mode. Setting ExplorerPath to an empty string changes it from the
        /// registered default of null, so the callback runs, but ChDir returns before it touches
        /// DataContext.
        /// </summary>
        public WindowsDropdownTextbox() : base()
        {
            InitializeComponent();
            this.State = Enum.DropDownTextboxState.Shows;
            this.ExplorerPath = string.Empty;
        }


        /// <summary>
        /// Edit mode copies the view model's Path into the text box and selects all of it, so the
        /// view model must already be set as DataContext. Display mode only swaps which element is
        /// visible.
        /// </summary>
        public void SetState(Enum.DropDownTextboxState state)
        {
            this.State = state;

            if (state == Enum.DropDownTextboxState.Edits)
            {
                var vm = this.DataContext as DesktopOrganizer2.ViewModels.Model.WindowsDropdownTextboxViewModel;
                this.edit.Text = vm.Path;
                this.edit.SelectAll();
                this.edit.Visibility = Visibility.Visible;
                this.show.Visibility = Visibility.Collapsed;

                
                // Focus is queued at Input priority, so it runs after the current handler returns
                // and the visibility swap has been applied.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,                     
                    new Action(() =>
                    {
                        this.edit.Focus();
                        Keyboard.Focus(this.edit);
                    }));
            }
            if (state == Enum.DropDownTextboxState.Shows)
            {
                this.edit.Visibility = Visibility.Collapsed;
                this.show.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only SetState changes this value.
        /// </summary>
        public Enum.DropDownTextboxState State { get; private set; }

        public delegate void SelectDirectoryEventHandler(object sender, DesktopOrganizer2.Events.SelectDirectoryEventArgs e);
        public event SelectDirectoryEventHandler OnSelectDirectory;
       
        /// <summary>
        /// Null or empty paths are ignored; any other path is passed to the view model's ChDir.
        /// </summary>
        public void ChDir(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            (this.DataContext as DesktopOrganizer2.ViewModels.Model.WindowsDropdownTextboxViewModel).ChDir(path);
        }

        /// <summary>
        /// The metadata gives no default value, so the property starts as null.
        /// </summary>
        public static readonly DependencyProperty ExplorerPathProperty = DependencyProperty.Register("ExplorerPath", typeof(string), typeof(WindowsDropdownTextbox), new PropertyMetadata(ExplorerPathChangeCallback));
        public static void ExplorerPathChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var textbox = source as WindowsDropdownTextbox;
            textbox.ChDir(e.NewValue as string);
        }

        public string ExplorerPath
        {
            get { return (string)GetValue(ExplorerPathProperty); }
            set { SetValue(ExplorerPathProperty, value); }
        }

        /// <summary>
        /// Every expand button shares the DirectoryContext menu resource. A folder part lists its
        /// subfolders, and the start part lists all drives. For any other part type, the menu opens
        /// with whatever items it held last.
        /// </summary>
        private void expandDirs_Click(object sender, RoutedEventArgs e)
        {
            var menu = this.FindResource("DirectoryContext") as ContextMenu;
            var btn = sender as Button;

            // The exact type is compared, so a subclass of MiddlePart does not match.
            if (btn.DataContext.GetType() == typeof(MiddlePart))
            {
                var middlePart = btn.DataContext as MiddlePart;
                // This rewrites the clicked part's own FullPath before its folders are read.
                middlePart.FullPath = PathHelper.FixDrivePath(middlePart.FullPath);
                // Directory.GetDirectories throws if the folder is missing or access is denied;
                // then no menu opens.
                try
                {
                    // GetDirectories runs at once, inside the try; the Select projection is
                    // deferred until the menu enumerates its items.
                    var items = Directory.GetDirectories(middlePart.FullPath) .Select(x => new DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart.MiddlePart() { FullPath = x, Name = PathHelper.FixDrivePath(PathHelper.GetDirectoryLastName(x)) });
                    menu.ItemsSource = items;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    return;
                }
            }

            if (btn.DataContext.GetType() == typeof(StartPart))
            {
                // A ready drive is named with its volume label in brackets. A drive that is not
                // ready gets empty brackets, because its VolumeLabel cannot be read.
                var items = System.IO.DriveInfo.GetDrives().Select(x => new DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart.MiddlePart() { FullPath = PathHelper.FixDrivePath(x.Name), Name = x.IsReady ? x.Name + " [" + x.VolumeLabel + "]" : PathHelper.FixDrivePath(x.Name) + " []" });
                menu.ItemsSource = items;
            }

            menu.PlacementTarget = btn;
            menu.IsOpen = true;
        }
        /// <summary>
        /// Passes the chosen item's FullPath through unchanged. If there is no subscriber, the
        /// event is left unhandled.
        /// </summary>
        private void DirectoryContextMenu_Click(object sender, RoutedEventArgs e)
        {
            if (e.Handled)
                return;

            var menuItem = sender as System.Windows.Controls.MenuItem;
            var item = (menuItem.DataContext as DesktopOrganizer2.Interfaces.IDropdownTextboxPart);

            if (this.OnSelectDirectory == null)
                return;

            this.OnSelectDirectory(this, new Events.SelectDirectoryEventArgs() { Path = item.FullPath });
            e.Handled = true;
        }
        /// <summary>
        /// Unlike the menu, this normalizes the path with FixDrivePath. Marking the event handled
        /// stops the outer mouse handler from switching to edit mode.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
                return;

            var border = sender as System.Windows.Controls.Border;
            if (border == null)
                return;

            var item = (border.DataContext as DesktopOrganizer2.Interfaces.IDropdownTextboxPart);
            if (item == null)
                return;

            if (this.OnSelectDirectory == null)
                return;

            this.OnSelectDirectory(this, new Events.SelectDirectoryEventArgs() { Path = PathHelper.FixDrivePath(item.FullPath) });
            e.Handled = true;
        }
        /// <summary>
        /// Needs the view model as DataContext.
        /// </summary>
        public void Clear()
        {
            var vm = this.DataContext as DesktopOrganizer2.ViewModels.Model.WindowsDropdownTextboxViewModel;
            vm.Clear();
        }

       
        /// <summary>
        /// Return is marked handled at the end, even when the typed path is rejected. Each early
        /// return for a missing subscriber skips that marking.
        /// </summary>
        private void edit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                SetState(Enum.DropDownTextboxState.Shows);
            }

            // This literal is two backslashes. Such paths are accepted without any existence
            // check.
            if (e.Key == Key.Return && this.edit.Text.StartsWith("\\\\"))
            {
                ChDir(this.edit.Text);
                SetState(Enum.DropDownTextboxState.Shows);

                if (this.OnSelectDirectory == null)
                    return;

                this.OnSelectDirectory(this, new Events.SelectDirectoryEventArgs() { Path = PathHelper.FixDrivePath(this.edit.Text) });
            }

            // A path that starts with two backslashes is handled by the block above only, so ChDir
            // and OnSelectDirectory run once for it even when it exists.
            else if (e.Key == Key.Return && Directory.Exists(this.edit.Text))
            {
                ChDir(this.edit.Text);
                SetState(Enum.DropDownTextboxState.Shows);

                if (this.OnSelectDirectory == null)
                    return;

                this.OnSelectDirectory(this, new Events.SelectDirectoryEventArgs() { Path = PathHelper.FixDrivePath(this.edit.Text) });
            }

            // Empty text leaves edit mode and raises OnSelectDirectory with an empty path.
            if (e.Key == Key.Return && string.IsNullOrEmpty(this.edit.Text))
            {
                SetState(Enum.DropDownTextboxState.Shows);

                if (this.OnSelectDirectory == null)
                    return;

                this.OnSelectDirectory(this, new Events.SelectDirectoryEventArgs() { Path = this.edit.Text });
            }

            if (e.Key == Key.Return)
                e.Handled = true;
        }

        /// <summary>
        /// If an inner handler, such as the part click, already handled the press, edit mode is not
        /// entered.
        /// </summary>
        private void ControlBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
                return;

            SetState(Enum.DropDownTextboxState.Edits);
            e.Handled = true;
        }

        /// <summary>
        /// LostFocus bubbles up from child elements, so focus leaving any inner element returns the
        /// control to display mode.
        /// </summary>
        private void ControlBase_LostFocus(object sender, RoutedEventArgs e)
        {
            SetState(Enum.DropDownTextboxState.Shows);
        }

        /// <summary>
        /// The preview event tunnels down from here, so it reaches this handler before
        /// edit_KeyDown. Escape therefore runs SetState twice, and the second call only repeats the
        /// same visibility swap.
        /// </summary>
        private void ControlBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                SetState(Enum.DropDownTextboxState.Shows);
            }
        }

        /// <summary>
        /// Moving keyboard focus away from the text box ends editing without applying the typed
        /// text.
        /// </summary>
        private void edit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            SetState(Enum.DropDownTextboxState.Shows);
        }
    }
}
