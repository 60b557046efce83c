using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationDiscovery
{
    /// <summary>
    /// Announces that indexing the files on this computer has ended.
    /// </summary>
    public class ApplicationStopDiscoveringEvent : IDomainEvent
    {
    }
}
