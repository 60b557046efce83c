/*
 * Row container that gives the parent list Explorer-like selection: Ctrl+click toggles a row, a
 * plain click selects only that row, dragging with the button held adds each row entered, and
 * holding a press for 700 ms starts a drag-drop. It coordinates through the parent's
 * IsSelectionActive flag, which is set by the parent's tunnelling press and release, and through
 * SelectionHasTakenPlace, which rows set while adding by hover and clear on release.
 */
using DesktopOrganizer2.Interfaces;
using log4net;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace DesktopOrganizer2.Controls.Shell.Abstract;

public abstract class ShellListViewItem<T> : ListViewItem
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(ShellListViewItem<T>).FullName);
    private GenericShellListView<T> _parent;
    private System.Timers.Timer _dragTimer;

    public ShellListViewItem(GenericShellListView<T> parent)
    {
        _parent = parent;
        Cursor = System.Windows.Input.Cursors.Hand;
        // A one-shot timer started on press and stopped on release or on leaving the row, so only
        // a press held on this row for 700 ms starts a drag.
        _dragTimer = new System.Timers.Timer(700);
        _dragTimer.AutoReset = false;
        _dragTimer.Elapsed += DragTimer_Elapsed;
        Background = new SolidColorBrush(Colors.Transparent);
    }

    /// <summary>
    /// The timer fires on a thread-pool thread, so the work is sent to the UI dispatcher; Invoke
    /// returns the lambda's Task, which is then awaited.
    /// </summary>
    private async void DragTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
    {

        await Application.Current.Dispatcher.Invoke(async () =>
        {
            if (DataContext is IGenericFileSystemObject fileSystemObject)
            {
                logger.Debug("Initiate drag " + fileSystemObject.FullPath);
                // Selecting is switched off first so moving over other rows during the drag no
                // longer adds them.
                _parent.StopSelecting();
                await _parent.StartDragDrop();
            }
        });
       
    }
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
       _parent.DoLeftMouseDown();

       base.OnMouseLeftButtonDown(e);
    }

    /// <summary>
    /// Example: with Ctrl held, releasing on a selected row deselects it, and releasing on an
    /// unselected row selects it; the rest of the selection is kept either way.
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        if (Keyboard.Modifiers == ModifierKeys.Control && IsSelected)
        {
            IsSelected = false;
            e.Handled = true;
            _parent.SelectionHasTakenPlace = false;
            return;
        }
        if (Keyboard.Modifiers == ModifierKeys.Control && !IsSelected)
        {
            IsSelected = true;
            e.Handled = true;
            _parent.SelectionHasTakenPlace = false;
            return;
        }
        // The parent's release tunnels first and clears IsSelectionActive, so a plain click
        // narrows the selection to this row unless hovering added rows during the press, in which
        // case the multi-selection is kept.
        if (!_parent.IsSelectionActive && !_parent.SelectionHasTakenPlace)
        {
            _parent.ClearSelection(false);
            IsSelected = true;
            base.OnMouseLeftButtonUp(e);
        }
        else
        {
            e.Handled = true;
        }
        // Reset here so the next gesture starts fresh.
        _parent.SelectionHasTakenPlace = false;
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
        //this works like shift + leftdown in explorer
        if (_parent.IsSelectionActive && !IsSelected)
        {
            IsSelected = true;
            _parent.SelectionHasTakenPlace = true;
        }
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        // A plain press with fewer than two rows selected makes this row the only one selected
        // while keeping the selecting state; with two or more the set is kept, so it can be
        // dragged as a whole.
        if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.None && _parent.SelectedItems.Count() < 2)
        {
            _parent.ClearSelection(true);
            IsSelected = true;
        }
        _dragTimer.Start();
        base.OnPreviewMouseLeftButtonDown(e);
    }

    protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
    {
        _dragTimer.Stop();
        base.OnPreviewMouseUp(e);
    }
    protected override void OnMouseLeave(MouseEventArgs e)
    {
        _dragTimer.Stop();
    }
}
