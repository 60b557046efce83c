using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.View;
using DesktopOrganizer2.ViewModels.Model;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for LicenseInfoView.xaml
    /// </summary>
    public partial class LicenseInfoView : TabBase
    {        
        /// <summary>
        /// Licence information tab view; the menu toggle is added only after loading.
        /// </summary>
        public LicenseInfoView()
        {
            InitializeComponent();

            Loaded += LicenseInfoView_Loaded;
        }

        /// <summary>
        /// Done on Loaded because the grid must be part of the live visual tree.
        /// </summary>
        void LicenseInfoView_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceMenuToggleOn(grid);

            // Shows the saved registration state; without a saved value the install is not registered.
            var config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            IsRegistered.Text = config.SavedSettings.ContainsKey(ConfigurationSettings.IsRegistered)
                ? config.SavedSettings[ConfigurationSettings.IsRegistered]
                : false.ToString();
        }

        /// <summary>
        /// Opens the first-start window, where the licence is checked, as the main window's licence button does.
        /// </summary>
        private void CheckLicense_Click(object sender, RoutedEventArgs e)
        {
            var window = Ioc.resolver.GetInstance<FirstTimeStartUpWindow>();
            window.Show();
        }

        /// <summary>
        /// Opens the shop through the main window's model, as the main window's buy button does.
        /// </summary>
        private void BuyLicense_Click(object sender, RoutedEventArgs e)
        {
            var window = Lookup.FindParentOfType<MainWindow>(this);
            (window.DataContext as MainWindowModel).LoadInfoTab.Execute(null);
        }
    }
}
