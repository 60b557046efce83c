using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.I18N.Provider;

namespace DesktopOrganizer2.DDD.Handlers.Windows
{
    /// <summary>
    /// Shows the text as a notification balloon of the program's tray icon, which Windows 10
    /// shows as a toast. The icon is removed once the balloon's time is up.
    /// </summary>
    public class ToasterNotificationEventHandler : IHandler<ToasterNotificationEvent>
    {
        private const int BalloonTimeout = 5000;

        public void Handle(ToasterNotificationEvent raisedEvent)
        {
            using (var icon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location))
            using (var notifyIcon = new NotifyIcon { Icon = icon, Visible = true })
            {
                notifyIcon.ShowBalloonTip(BalloonTimeout, LanguageProvider.CurrentLanguage.WindowTitle, raisedEvent.Text, ToolTipIcon.Info);
                Thread.Sleep(BalloonTimeout);
            }
        }
    }
}
