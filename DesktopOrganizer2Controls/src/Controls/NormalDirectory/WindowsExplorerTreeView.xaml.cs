/*
 * Code-behind for a directory tree view that bound data drives through its view model. Navigation
 * goes through ChDir, which asks the view model to walk to a path and then scrolls the matching
 * expander into view. Expanding a directory node under the mouse reloads that directory's
 * children. Clicking a directory or drive node raises OnSelectDirectory with its full path. Row
 * grids get an accent background on hover and white on leave.
 */
namespace DesktopOrganizer2.Controls.NormalDirectory
{
    using DesktopOrganizer2.Controls.Base;
    using DesktopOrganizer2.Controls.OptionalExpander;
    using DesktopOrganizer2.DataModels.Business;
    using DesktopOrganizer2.Events;
    using DesktopOrganizer2.ViewModels.Model;
    using MahApps.Metro.IconPacks;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// Interaction logic for WindowsExplorerTreeView.xaml
    /// </summary>
    public partial class WindowsExplorerTreeView : ControlBase
    {
        public WindowsExplorerTreeView()
        {
            InitializeComponent();
        }

        public delegate void SelectDirectoryEventHandler(object sender, SelectDirectoryEventArgs e);

        public event SelectDirectoryEventHandler OnSelectDirectory;

        public void UnsetFocus()
        {
        }

        public async Task ChDir(string path)
        {
            // The view model is taken from DataContext, so a WindowsExplorerDirectoryTreeViewModel
            // must be bound before calling; the callback receives the directory the traversal
            // reached.
            await (this.DataContext as WindowsExplorerDirectoryTreeViewModel).TraverseToPath(path, (foundDirectory) =>
            {
                // Only top-level item containers are searched, but FindVisualChildren reaches
                // nested expanders inside each one, so deeper nodes can still match.
                foreach (var child in Directories.Items)
                {
                    var visual = Directories.ItemContainerGenerator.ContainerFromItem(child);

                    var childrenSearch = Lookup.FindVisualChildren<OptionalExpander>(visual);

                    foreach (OptionalExpander expander in childrenSearch)
                    {
                        var dataContext = expander.DataContext as WindowsDirectory;

                        // A match is either the directory the traversal reported or one whose path
                        // equals the requested path exactly, as a plain string comparison.
                        if (dataContext != null && dataContext.FullPath == foundDirectory.FullPath)
                        {
                            expander.BringIntoView();
                            // This break leaves only the inner loop, so the scan still goes on
                            // through the remaining top-level items.
                            break;
                        }

                        if (dataContext != null && dataContext.FullPath == path)
                        {
                            expander.BringIntoView();
                            break;
                        }
                    }
                }
            });
        }

        private async void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (e.Handled) return;
            // Marking the event handled first stops the bubbling Expanded event from reaching the
            // handlers of ancestor expanders, even when the refresh below is skipped.
            e.Handled = true;

            var expander = sender as FrameworkElement;

            // Expansions that happen while the pointer is not over the element skip the reload.
            if (!expander.IsMouseOver)
                return;

            // The exact type test means subclasses of WindowsDirectory are not refreshed here.
            if (expander.DataContext.GetType() == typeof(WindowsDirectory))
            {
                await (expander.DataContext as WindowsDirectory).RefreshDirectoryList();
            }
        }

        private void Expander_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled) return;

            FrameworkElement expander = sender as FrameworkElement;

            if (expander.DataContext.GetType() == typeof(WindowsDirectory))
            {
                var directory = expander.DataContext as WindowsDirectory;
                // With no subscriber the method returns before setting Handled, so the click keeps
                // bubbling to ancestor expanders.
                if (OnSelectDirectory == null)
                    return;
                var eventargs = new SelectDirectoryEventArgs();
                eventargs.Path = directory.FullPath;
                OnSelectDirectory(this, eventargs);
            }
            if (expander.DataContext.GetType() == typeof(WindowsDrive))
            {
                var drive = expander.DataContext as WindowsDrive;
                if (OnSelectDirectory == null)
                    return;
                var eventargs = new SelectDirectoryEventArgs();
                eventargs.Path = drive.FullPath;
                OnSelectDirectory(this, eventargs);
            }

            // Marking the click handled keeps ancestor nodes in the nested tree from raising a
            // second selection for their own paths.
            e.Handled = true;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            var grid = sender as Grid;
            if (grid != null)
            {
                // The brush is looked up as a resource each time, and FindResource throws if the
                // key cannot be resolved.
                grid.Background = (Brush)FindResource("AccentColorBrush3");
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            var grid = sender as Grid;
            if (grid != null)
            {
                grid.Background = Brushes.White;
            }
        }
    }
}
