/*
 * Starts the WPF application object; construction loads its XAML, and startup defers to the base
 * handler.
 */
namespace DesktopOrganizer2 {
    using System.Windows;

    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        public App() {
            InitializeComponent();
        }

        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
        }
    }
}
