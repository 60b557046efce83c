/*
 * Menu/close toggle button: hovering over the canvas switches MenuMode to Close and leaving
 * switches it back to Menu. Every MenuMode change starts the MenuToClose or CloseToMenu storyboard
 * from the control's resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DesktopOrganizer2.Controls.Menu
{
    /// <summary>
    /// Interaction logic for MenuCloseButton.xaml
    /// </summary>
    public partial class MenuCloseButton : UserControl
    {
        /// <summary>
        /// The default is Menu, so no storyboard runs until the mode first changes.
        /// </summary>
        public static readonly DependencyProperty MenuModeProperty =
            DependencyProperty.Register(
                "MenuMode",
                typeof(MenuPosition),
                typeof(MenuCloseButton),
                new FrameworkPropertyMetadata(
                    MenuPosition.Menu,
                    new PropertyChangedCallback(MenuModeChangeCallback)
                )
            );

        public enum MenuPosition : int
        {
            Menu,
            Close
        }

        public MenuCloseButton()
        {
            InitializeComponent();
        }

        public MenuPosition MenuMode
        {
            get => (MenuPosition)GetValue(MenuModeProperty);
            set => SetValue(MenuModeProperty, value);
        }

        public static void MenuModeChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is MenuCloseButton button)
            {
                // Writes back the value the property already holds, so no further callback is
                // triggered.
                button.MenuMode = (MenuPosition)e.NewValue;
                // FindResource throws if a storyboard key is missing from the control's resources.
                if (button.MenuMode == MenuPosition.Close)
                {
                    (button.FindResource("MenuToClose") as Storyboard).Begin();
                }
                else
                {
                    (button.FindResource("CloseToMenu") as Storyboard).Begin();
                }
            }
        }

        /// <summary>
        /// Entering while already in Close mode changes nothing and starts no animation.
        /// </summary>
        private void canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            MenuMode = MenuPosition.Close;
        }

        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            MenuMode = MenuPosition.Menu;
        }
    }
}
