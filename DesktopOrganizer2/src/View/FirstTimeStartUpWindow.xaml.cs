/*
 * Code-behind for the first-run window. It picks the text language, applies a saved accent colour
 * once the window is loaded, and offers continuing, registering a license and opening the product
 * page. Continuing hides this window, opens the start window only when no MainWindow exists, and
 * then closes itself.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Languages;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;
using DesktopOrganizer2.ViewModels.Utility;

namespace DesktopOrganizer2.View {
    /// <summary>
    ///     Interaktionslogik für FirstTimeStartUpWindow.xaml
    /// </summary>
    public partial class FirstTimeStartUpWindow {
        private readonly ILanguage TextProvider;
        private readonly IConfigurationContainer _config;
        /// <summary>
        /// In the designer the text provider is fixed to English and the configuration container is
        /// not resolved, so _config stays null there.
        /// </summary>
        public FirstTimeStartUpWindow() {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this)) {
                TextProvider = new English();
            }
            else {
                TextProvider = LanguageProvider.CurrentLanguage;
                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            }

            Loaded += FirstTimeStartUpWindow_Loaded;
        }

        private void FirstTimeStartUpWindow_Loaded(object sender, RoutedEventArgs e) {
            // Applies the saved accent colour only when one was stored; otherwise the current
            // theme is kept.
            if (_config.SavedSettings.ContainsKey(ConfigurationSettings.AccentColor))
            {
                AccentColorMenuData.DoChangeTheme(_config.SavedSettings[ConfigurationSettings.AccentColor]);
            }
        }

        private async void Button_Click(object sender, RoutedEventArgs e) {
            // Hides the window first and waits 100 ms before scanning the open windows.
            Visibility = Visibility.Hidden;
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            var mainWindowOpen = false;
            // Compares exact runtime types, so a window whose class derives from MainWindow would
            // not count.
            foreach (var win in Application.Current.Windows) {
                if (win.GetType() == typeof(MainWindow)) {
                    mainWindowOpen = true;
                }
            }

            if (!mainWindowOpen) {
                // The start window opens the main window itself, so no main window is created
                // here.
                var main = Ioc.resolver.GetInstance<StartUpWindow>();
                main.Show();
            }

            Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            var context = DataContext as FirstTimeStartUpWindowModel;
            // Runs the model's Register command with a null parameter.
            context.Register.Execute(null);
        }

        private void BuyLicenseButton_Click(object sender, RoutedEventArgs e) {
            var _processStarter = Ioc.resolver.GetInstance<IProcessStarter>();
            // Passes the product page address to the injected process starter.
            _processStarter.Start(new Uri("https://vendor.example/product/organizer/"));
        }
    }
}
