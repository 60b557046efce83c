using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Filesystem
{
    /// <summary>
    /// Opens the Security page of the object's Windows Properties window.
    /// </summary>
    public class LaunchWindowsFilesystemObjectSecurityWindowEventHandler : IHandler<LaunchWindowsFilesystemObjectSecurityWindowEvent>
    {
        public void Handle(LaunchWindowsFilesystemObjectSecurityWindowEvent raisedEvent)
        {
            ShellNativeMethods.ShowPropertiesPage(raisedEvent.FullPath, "Security");
        }
    }
}
