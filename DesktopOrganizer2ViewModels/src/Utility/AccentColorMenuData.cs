/*
 * A menu entry for one accent colour whose command applies the accent named by Name to every open
 * window through MahApps' ThemeManager. It keeps the base theme detected on the main window.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Media;
using MahApps.Metro;

namespace DesktopOrganizer2.ViewModels.Utility
{
    public class AccentColorMenuData
    {
        private RelayCommand _changeAccentCommand;
        public string Name { get; set; }
        public Brush BorderColorBrush { get; set; }
        public Brush ColorBrush { get; set; }

        public RelayCommand ChangeAccentCommand
        {
            get
            {
                // Created once and cached; the lambda reads Name when executed, so a later Name
                // change is used.
                return _changeAccentCommand ??
                       (_changeAccentCommand =
                           new RelayCommand(() => DoChangeTheme(Name)));
            }
        }

        public static void DoChangeTheme(string accentName)
        {
            // With no MainWindow set, the first window whose DataContext type is exactly
            // MainWindowModel becomes MainWindow, and its detected style is applied to all windows
            // first.
            if (Application.Current.MainWindow == null)
            {
                foreach(Window window in Application.Current.Windows)
                    if (window.DataContext != null && window.DataContext.GetType() == typeof(Model.MainWindowModel))
                    {
                        Application.Current.MainWindow = window;
                        break;
                    }

                var theme = ThemeManager.DetectAppStyle(Application.Current.MainWindow);
                foreach (var window in Application.Current.Windows)
                    ThemeManager.ChangeAppStyle(window as Window, theme.Item2, theme.Item1);
            }

            // Item1 is the base theme and Item2 the accent; only the accent is replaced, so the
            // detected base theme is kept.
            var appStyle = ThemeManager.DetectAppStyle(Application.Current.MainWindow);
            var accent = ThemeManager.GetAccent(accentName);
            foreach (var window in Application.Current.Windows)
                ThemeManager.ChangeAppStyle(window as Window, accent, appStyle.Item1);
        }
    }
}
