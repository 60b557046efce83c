/*
 * Handles a properties event with one shell call and needs no injected services.
 */
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Filesystem
{
    /// <summary>
    /// Opens the Windows Properties window of the object.
    /// </summary>
    public class LaunchWindowsFilesystemObjectPropertiesWindowEventHandler : IHandler<LaunchWindowsFilesystemObjectPropertiesWindowEvent>
    {
        public void Handle(LaunchWindowsFilesystemObjectPropertiesWindowEvent raisedEvent)
        {
            // Uses the "properties" verb on FullPath, whereas the Security handler calls
            // ShowPropertiesPage to open a named page.
            ShellNativeMethods.Execute("properties", raisedEvent.FullPath);
        }
    }
}
