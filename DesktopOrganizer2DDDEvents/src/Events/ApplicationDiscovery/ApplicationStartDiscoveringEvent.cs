using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationDiscovery
{
    /// <summary>
    /// Announces that indexing the files on this computer has started.
    /// </summary>
    public class ApplicationStartDiscoveringEvent : IDomainEvent
    {
    }
}
