using System.Windows;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Injectable
{
    /// <summary>
    /// Actions on the application itself that the data models ask for, such as after a sign-in in
    /// the browser.
    /// </summary>
    public class InjectableDomainAction : IInjectableDomainAction
    {
        /// <summary>
        /// Restores and activates the main window on the UI thread, whichever thread asks.
        /// </summary>
        public void BringApplicationToFrontEvent()
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                Window window = Application.Current.MainWindow;
                if (window == null)
                {
                    return;
                }

                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
                // Toggling Topmost lifts the window over the browser even when Activate is refused.
                window.Topmost = true;
                window.Topmost = false;
                window.Focus();
            });
        }
    }
}
