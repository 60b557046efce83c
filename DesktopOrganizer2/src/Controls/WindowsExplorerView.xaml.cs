/*
 * Shows the explorer tab and steers its embedded WindowsExplorer control through the Arguments
 * dependency property. Each change of Arguments runs a callback that changes the screen directory
 * and then walks the tree to the same folder, before scrolling to the given path. A null or empty
 * value shows the user's Personal (Documents) folder instead.
 */
using DesktopOrganizer2.Controls.Base;
using System;
using System.Windows;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    ///     Interaction logic for WindowsExplorerView.xaml
    /// </summary>
    public partial class WindowsExplorerView : TabBase
    {
        /// <summary>
        /// The change callback does the navigation, so every assignment to Arguments, from code or
        /// binding, moves the explorer.
        /// </summary>
        public static readonly DependencyProperty ArgumentsProperty = DependencyProperty.Register("Arguments",
                                                                                typeof (string), typeof (WindowsExplorerView),
                                                                                new PropertyMetadata(ArgumentsChangeCallback));

        public WindowsExplorerView()
        {
            InitializeComponent();

            Loaded += WindowsExplorerView_Loaded;
        }

        private void WindowsExplorerView_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceMenuToggleOn(grid);
        }

        /// <summary>
        /// For a file path such as C:\a\b.txt, PathHelper.IsDirectory is false, so both steps use
        /// the parent folder C:\a and the view then scrolls to C:\a\b.txt itself.
        /// </summary>
        public static async void ArgumentsChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var view = source as WindowsExplorerView;

            if (string.IsNullOrEmpty(e.NewValue as string) == false)
            {
                if (PathHelper.IsDirectory(e.NewValue.ToString()) == false)
                {
                    // ScreenChDir is awaited before TreeTraverseTo, so the tree moves only after
                    // the screen has changed folders.
                    await view.WindowsExplorer.ScreenChDir(System.IO.Path.GetDirectoryName(e.NewValue.ToString()));
                    await view.WindowsExplorer.TreeTraverseTo(System.IO.Path.GetDirectoryName(e.NewValue.ToString()));
                }
                else
                {
                    await view.WindowsExplorer.ScreenChDir(e.NewValue.ToString());
                    await view.WindowsExplorer.TreeTraverseTo(e.NewValue.ToString());
                }

                // ScrollIntoView
                view.WindowsExplorer.ScrollIntoView(e.NewValue.ToString());
            }
            else
            {
                // Empty or null input only changes the screen; the tree is not walked and nothing
                // is scrolled.
                await view.WindowsExplorer.ScreenChDir(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            }
        }

        public string Arguments
        {
            get
            {
                return GetValue(ArgumentsProperty) as string;
            }
            set
            {
                SetValue(ArgumentsProperty, value);
            }
        }
    }
}
