/*
 * Base ListView for file listings with extended multi-selection, a flag that is true while the
 * left button is held, and a drag hook. Its row containers read IsSelectionActive and
 * SelectionHasTakenPlace and call StopSelecting and ClearSelection to build Explorer-like
 * selection, while subclasses implement StartDragDrop and use
 * FireInitiateFileAndDirectoryDragEvent to notify handlers. Each change to Items recomputes the
 * background: a corner image when the listing holds a ".git" entry, and transparent otherwise.
 */
using DesktopOrganizer2.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
namespace DesktopOrganizer2.Controls.Shell.Abstract;
public abstract class GenericShellListView<T> : ListView
{
    /// <summary>
    /// Loaded once from a pack URI and shared by every instance.
    /// </summary>
    private static readonly ImageBrush BackgroundImageGit = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Desktop.Tech.Controls;component/Resources/git.png")));

    /// <summary>
    /// One static brush for all instances; the static constructor puts a 50 by 50 rectangle painted
    /// with the image in a grid, untiled and unstretched, aligned top right, so the image appears
    /// once in the corner.
    /// </summary>
    private static VisualBrush TopRightVisual = new VisualBrush();

    private bool _isSelectionActive;

    public event Func<GenericShellListView<T>, string[], Task> InitiateFileAndDirectoryDrag;

    /// <summary>
    /// Set by rows that join the selection while the button is dragged over them, and reset by the
    /// row's mouse-up handler.
    /// </summary>
    public bool SelectionHasTakenPlace { get; set; }

    public abstract Task StartDragDrop();
    static GenericShellListView()
    {
        var grid = new System.Windows.Controls.Grid();
        var rect = new Rectangle();
        rect.Fill = BackgroundImageGit;
        rect.Height = 50;
        rect.Width = 50;
        grid.Children.Add(rect);

        TopRightVisual.Visual = grid;
        TopRightVisual.TileMode = TileMode.None;
        TopRightVisual.Stretch = Stretch.None;
        TopRightVisual.AlignmentY = AlignmentY.Top;
        TopRightVisual.AlignmentX = AlignmentX.Right;

    }



    public GenericShellListView()
    {
        this.SelectionMode = SelectionMode.Extended;
        _isSelectionActive = false;
        ((INotifyCollectionChanged)Items).CollectionChanged += GenericShellListView_CollectionChanged;
    }


    ~GenericShellListView()
    {
        ((INotifyCollectionChanged)Items).CollectionChanged -= GenericShellListView_CollectionChanged;
    }
    private async void GenericShellListView_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Every item must be an IGenericFileSystemObject, or the cast throws during enumeration.
        var list = Items.Cast<IGenericFileSystemObject>();

        bool hasGit = false;
        if (list.Any())
        {

            // The comparison lowercases the name, so ".Git" and ".GIT" also count.
            hasGit = list.Where(x => x.Name.ToLower() == ".git").Any();
        }
        if (hasGit)
        {
            Background = TopRightVisual;
        }
        else
        {
            // Transparent, not null, so the empty area below the rows still takes the context
            // menu and drops.
            Background = Brushes.Transparent;
        }
        await Task.Delay(5);
    }
    protected async Task FireInitiateFileAndDirectoryDragEvent(string[] list)
    {
        var handler = InitiateFileAndDirectoryDrag;
        if (handler == null) return;
        // Each handler is called on its own so that every returned Task is collected; invoking the
        // multicast delegate directly would give back only the last handler's Task.
        var tasks = handler.GetInvocationList()
                .Cast<Func<GenericShellListView<T>, string[], Task>>()
                .Select(e => e(this, list))
                .ToArray();

        await Task.WhenAll(tasks);
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        // A new items source cancels any selection gesture in progress.
        _isSelectionActive = false;
        base.OnItemsSourceChanged(oldValue, newValue);
    }

    public void StopSelecting()
    {
        _isSelectionActive = false;
    }

    /// <summary>
    /// keepSelecting lets a row reset the selection during a press without ending the button-held
    /// state that OnMouseEnter relies on.
    /// </summary>
    public void ClearSelection(bool keepSelecting = false)
    {
        base.SelectedItems.Clear();
        if (!keepSelecting)
            _isSelectionActive = false;
    }

    /// <summary>
    /// The press tunnels through the list before it reaches the row, so the flag is already set
    /// when the row's handlers run; the release clears it the same way.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        _isSelectionActive = true;
    }

    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        _isSelectionActive = false;
    }

    /// <summary>
    /// Base is not called; the null argument is accepted so DoLeftMouseDown can invoke this without
    /// an event.
    /// </summary>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs? e)
    {
        if (e != null)
            e.Handled = true;
    }


    /// <summary>
    /// Hides the base SelectedItems with a typed view; any selected item that is not a T makes the
    /// cast throw.
    /// </summary>
    public IEnumerable<T> SelectedItems => base.SelectedItems.Cast<T>();

    public void DoLeftMouseDown()
    {
        OnMouseLeftButtonDown(null);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Escape clears the selection and ends the selecting state before normal key handling
        // runs.
        if (e.Key == Key.Escape)
        {
            ClearSelection();
        }
        base.OnKeyDown(e);
    }

    public bool IsSelectionActive => _isSelectionActive;
}
