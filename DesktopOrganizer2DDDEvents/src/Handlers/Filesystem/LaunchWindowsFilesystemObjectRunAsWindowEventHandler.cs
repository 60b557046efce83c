using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Filesystem
{
    /// <summary>
    /// Starts the file through the Windows "run as administrator" prompt.
    /// </summary>
    public class LaunchWindowsFilesystemObjectRunAsWindowEventHandler : IHandler<LaunchWindowsFilesystemObjectRunAsWindowEvent>
    {
        public void Handle(LaunchWindowsFilesystemObjectRunAsWindowEvent raisedEvent)
        {
            ShellNativeMethods.Execute("runas", raisedEvent.FullPath);
        }
    }
}
