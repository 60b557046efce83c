using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    /// <summary>
    /// Asks the file views to redraw their file system objects.
    /// </summary>
    public class ForceFilesystemRefreshEvent : IDomainEvent
    {
    }
}
