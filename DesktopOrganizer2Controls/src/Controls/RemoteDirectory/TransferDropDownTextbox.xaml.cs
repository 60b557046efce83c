/*
 * A path bar for a remote POSIX directory with two faces: a "show" view of clickable path segments
 * and an "edit" text box, and State records which one is visible. Setting ExplorerPath moves the
 * view model to that directory through ChDirAsync. A segment click, a choice in the folder
 * drop-down, or Enter in the text box reports a path through OnSelectDirectory. Most methods cast
 * DataContext to PosixDropdownTextboxViewModel with the null-forgiving operator, so that view
 * model must be in place before they run, and SetConnection must succeed before the drop-down can
 * list folders.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DesktopOrganizer2.Controls.RemoteDirectory;

public partial class TransferDropDownTextbox : ControlBase
{
    /// <summary>
    /// Every change of ExplorerPath runs ExplorerPathChangeCallback, which passes the new value to
    /// ChDirAsync, so a null or empty value leaves the current directory as it is.
    /// </summary>
    public static readonly DependencyProperty ExplorerPathProperty =
        DependencyProperty.Register(
            "ExplorerPath",
            typeof(string),
            typeof(TransferDropDownTextbox),
            new PropertyMetadata(
                new PropertyChangedCallback(ExplorerPathChangeCallback)));

    public TransferDropDownTextbox()
    {
        InitializeComponent();
        State = DropDownTextboxState.IsShow;
        // Going from the null default to empty counts as a change and runs the callback, which
        // ChDirAsync then ignores as empty input.
        ExplorerPath = string.Empty;
    }

    private static async void ExplorerPathChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        // A null new value reaches ChDirAsync as null and is skipped there.
        await (source as TransferDropDownTextbox)!.ChDirAsync(e.NewValue as string);
    }

    public string ExplorerPath
    {
        get { return (string)GetValue(ExplorerPathProperty); }
        set { SetValue(ExplorerPathProperty, value); }
    }

    /// <summary>
    /// Used only by expandDirs_Click to list subfolders; it stays null until SetConnection
    /// succeeds.
    /// </summary>
    private IConnectionInfo? _connection;

    /// <summary>
    /// The connection is stored only when DataContext is already the view model and the connection
    /// is not null; otherwise the view model and _connection keep their earlier values.
    /// </summary>
    public void SetConnection(IConnectionInfo connection)
    {
        if (DataContext is PosixDropdownTextboxViewModel ctx && connection != null)
        {
            ctx.SetConnection(connection);
            _connection = connection;
        }
    }

    public event SelectDirectoryEventHandler? OnSelectDirectory;
    public delegate void SelectDirectoryEventHandler(object sender, SelectDirectoryEventArgs e);

    /// <summary>
    /// Starts as IsShow in the constructor and changes only through SetState.
    /// </summary>
    public DropDownTextboxState State { get; private set; }

    public void SetState(DropDownTextboxState state)
    {
        State = state;
        // Entering edit mode loads the view model's current Path into the box and selects all of
        // it, so typing replaces the whole path.
        if (state == DropDownTextboxState.IsEdit)
        {
            var ctx = (this.DataContext as PosixDropdownTextboxViewModel)!;
            edit.Text = ctx.Path;
            edit.SelectAll();
            edit.Visibility = Visibility.Visible;
            show.Visibility = Visibility.Hidden;

            // Focus is queued at Input priority so it runs after the visibility change has taken
            // effect; a hidden element cannot take keyboard focus.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(delegate ()
            {
                edit.Focus();
                System.Windows.Input.Keyboard.Focus(edit);
            }));
        }

        // Returning to show mode only swaps visibility: the typed text is not applied, and any
        // other state value only updates State.
        if (state == DropDownTextboxState.IsShow)
        {
            edit.Visibility = Visibility.Hidden;
            show.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Segments mark their own press handled, so only a click elsewhere on the bar switches to
    /// editing.
    /// </summary>
    private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.Handled)
            return;

        SetState(DropDownTextboxState.IsEdit);
        e.Handled = true;
    }

    /// <summary>
    /// Opens a menu of the remote folders below the clicked segment, listed through the open
    /// connection; without one the menu keeps the list it held last.
    /// </summary>
    private async void expandDirs_Click(object sender, RoutedEventArgs e)
    {
        var menu = (FindResource("DirectoryContext") as ContextMenu)!;
        var btn = (sender as Button)!;

        if (btn.DataContext is IDropdownTextboxPart part && _connection != null && _connection.ConnectionIsActive)
        {
            // Builds a directory object for the segment's FullPath to pass to
            // DirectoryContentsAsync; the remaining arguments are fixed values.
            var directory = Ioc.resolver.GetInstance<PosixFilesystemFactory>().Produce<PosixDirectory>(part.FullPath, 0, DateTime.Now, string.Empty, string.Empty);
            // OfType keeps only the subdirectories, so files in the listing never appear in the
            // menu.
            menu.ItemsSource = (await _connection.DirectoryContentsAsync(directory)).OfType<PosixDirectory>().ToList();
        }

        // The shared menu opens at the clicked button, whether or not it was just refilled.
        menu.PlacementTarget = btn;
        menu.IsOpen = true;
    }

    private void DirectoryContextMenu_Click(object sender, RoutedEventArgs e)
    {
        // The click bubbles up through the menu, so one choice is reported only once.
        if (e.Handled)
            return;

        var item = (sender as MenuItem)!.DataContext as IGenericFileSystemObject;
        // Menu entries whose data is not a file-system object, or a missing subscriber, end the
        // click with nothing reported.
        if (OnSelectDirectory == null || item == null)
            return;

        OnSelectDirectory(this, new SelectDirectoryEventArgs { Path = item.FullPath });
        e.Handled = true;
    }

    private void ControlBase_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            SetState(DropDownTextboxState.IsShow);
        }
    }

    /// <summary>
    /// Losing focus leaves edit mode without applying the typed text.
    /// </summary>
    private void ControlBase_LostFocus(object sender, RoutedEventArgs e)
    {
        SetState(DropDownTextboxState.IsShow);
    }

    public void Clear()
    {
        (this.DataContext as PosixDropdownTextboxViewModel)!.Clear();
    }

    private void edit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        SetState(DropDownTextboxState.IsShow);
    }

    private async void edit_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        var ctx = (this.DataContext as PosixDropdownTextboxViewModel)!;
        if (e.Key == Key.Escape)
        {
            SetState(DropDownTextboxState.IsShow);
        }

        // Marking Enter handled before the first await stops it reaching parent controls such as
        // a default button; set after an await, the event would already have routed on.
        if (e.Key == Key.Return)
            e.Handled = true;

        // Keys other than Enter skip the existence check, so only Enter can change the directory.
        var exists = e.Key == Key.Return;
        if (exists)
        {
            exists = await ctx.DirectoryExistsAsync(this.edit.Text);
        }

        // Example: Enter with a path that DirectoryExistsAsync confirms changes directory, returns
        // to show mode and reports the path through FixDrivePath; a path it rejects keeps the box
        // in edit mode and reports nothing.
        if (exists)
        {
            await ChDirAsync(edit.Text);
            SetState(DropDownTextboxState.IsShow);


            if (OnSelectDirectory == null)
                return;

            OnSelectDirectory(this, new SelectDirectoryEventArgs { Path = PathHelper.FixDrivePath(edit.Text) });
        }

        // Enter on an empty box closes the editor and reports the empty text unchanged, without
        // FixDrivePath.
        if (e.Key == Key.Return && string.IsNullOrEmpty(edit.Text))
        {
            SetState(DropDownTextboxState.IsShow);

            if (OnSelectDirectory == null)
                return;

            OnSelectDirectory(this, new SelectDirectoryEventArgs { Path = edit.Text });
        }
    }

    public async Task ChDirAsync(string path)
    {
        var ctx = (this.DataContext as PosixDropdownTextboxViewModel)!;
        // Null or empty paths are ignored; anything else goes to the view model's ChDirAsync.
        if (!string.IsNullOrEmpty(path))
            await ctx.ChDirAsync(path);
    }

    /// <summary>
    /// A press on a segment reports its FullPath straight away; with no subscriber the press is not
    /// marked handled, so it goes on to switch the bar into edit mode.
    /// </summary>
    private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var part = (sender as Border)!.DataContext as IDropdownTextboxPart;
        if (OnSelectDirectory == null)
            return;

        OnSelectDirectory(this, new SelectDirectoryEventArgs { Path = part.FullPath });
        e.Handled = true;
    }
}
