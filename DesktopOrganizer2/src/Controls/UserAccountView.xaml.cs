/*
 * Hosts the user account tab and, once it has loaded, places the menu toggle on its root grid.
 */
using DesktopOrganizer2.Controls.Base;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    ///     Interaction logic for UserAccountView.xaml
    /// </summary>
    public partial class UserAccountView : TabBase
    {
        public UserAccountView()
        {
            this.InitializeComponent();

            Loaded += UserAccountView_Loaded;
        }

        private void UserAccountView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            PlaceMenuToggleOn(grid);
        }
    }
}
