/*
 * Receives open-with events and hands only their FullPath to the injected ISpecialStartProcess.
 */
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Filesystem
{
    /// <summary>
    /// Opens Windows' "open with" choice for the file.
    /// </summary>
    public class LaunchWindowsFilesystemObjectOpenWithWindowEventHandler : IHandler<LaunchWindowsFilesystemObjectOpenWithWindowEvent>
    {
        private readonly ISpecialStartProcess _specialStartProcess;

        public LaunchWindowsFilesystemObjectOpenWithWindowEventHandler(ISpecialStartProcess specialStartProcess)
        {
            _specialStartProcess = specialStartProcess;
        }

        public void Handle(LaunchWindowsFilesystemObjectOpenWithWindowEvent raisedEvent)
        {
            // Unlike the Properties handler, which calls ShellNativeMethods directly, this goes
            // through the interface, so the container supplies SpecialStartProcess, which runs the
            // shell "openas" verb on the path.
            _specialStartProcess.LaunchOpenAs(raisedEvent.FullPath);
        }
    }
}
