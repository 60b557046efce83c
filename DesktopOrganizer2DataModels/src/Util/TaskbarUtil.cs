/*
 * Shows or clears a busy indicator on the main window's taskbar button. Both public methods go
 * through one private setter, which moves the work onto the UI thread.
 */
using System.Windows.Shell;

namespace DesktopOrganizer2.DataModels.Util
{
    /// <summary>
    /// The progress shown on the main window's taskbar button, set on the UI thread from any
    /// thread.
    /// </summary>
    public static class TaskbarUtil
    {
        public static void SetTaskbarIndeterminateProgressbar()
        {
            SetProgressState(TaskbarItemProgressState.Indeterminate);
        }

        public static void SetTaskbarNoProgressbar()
        {
            SetProgressState(TaskbarItemProgressState.None);
        }

        private static void SetProgressState(TaskbarItemProgressState state)
        {
            var application = System.Windows.Application.Current;
            // Current is null when no WPF application exists, and then the call does nothing.
            // Invoke blocks the caller until the UI thread has made the change.
            application?.Dispatcher.Invoke(() =>
            {
                var window = application.MainWindow;
                if (window == null)
                {
                    return;
                }
                if (window.TaskbarItemInfo == null)
                {
                    window.TaskbarItemInfo = new TaskbarItemInfo();
                }
                window.TaskbarItemInfo.ProgressState = state;
            });
        }
    }
}
