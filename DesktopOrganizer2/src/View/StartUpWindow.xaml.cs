/*
 * Splash window that prepares views before the main window appears. It applies a saved accent
 * colour on construction. On load it processes the entries of the Documents folder, builds hidden
 * explorer controls, shows a new main window and closes itself.
 */
using System.Threading.Tasks;
using System.Windows;
using DesktopOrganizer2.Controls.NormalDirectory;
using DesktopOrganizer2.Converters;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.DataModels.Util;
using System;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.ViewModels.Utility;

namespace DesktopOrganizer2.View {
    /// <summary>
    ///     Interaktionslogik für StartUpWindow.xaml
    /// </summary>
    public partial class StartUpWindow  {
        private readonly IConfigurationContainer _config;
        public StartUpWindow() {
            InitializeComponent();
            Loaded += StartUpWindow_Loaded;
            // Resolved in the constructor, so the accent colour is set before the window is shown.
            _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            if (_config.SavedSettings.ContainsKey(ConfigurationSettings.AccentColor))
            {
                AccentColorMenuData.DoChangeTheme(_config.SavedSettings[ConfigurationSettings.AccentColor]);
            }
        }

        private async void StartUpWindow_Loaded(object sender, RoutedEventArgs e) {
            var imgConvert = new WindowsDirectoryImageConverter();

            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Passes each entry of the user's Documents folder through the directory image
            // converter; the returned values are not kept.
            foreach (var item in await DirectoryIoAsync.GetFilesAsync(documentsPath)) {
                imgConvert.Convert(item, null, null, null);
            }

            // The tree view and file view are added at zero size, so they are created without
            // taking visible space.
            var treeView = new WindowsExplorerTreeView {
                Width = 0,
                Height = 0
            };
            StartUpGrid.Children.Add(treeView);

            var fileView = new WindowsExplorerFileView {
                Width = 0,
                Height = 0
            };
            StartUpGrid.Children.Add(fileView);

            var main = Ioc.resolver.GetInstance<MainWindow>();
            // The main window is resolved first, then the splash waits one second before making it
            // the application's main window and showing it.
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            Application.Current.MainWindow = main;
            main.Show();
            // Collapses this window and closes it 100 ms later, after the main window is already
            // shown.
            Visibility = Visibility.Collapsed;
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            Close();
        }
    }
}
