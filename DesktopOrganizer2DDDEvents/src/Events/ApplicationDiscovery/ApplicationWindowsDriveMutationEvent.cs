using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationDiscovery
{
    /// <summary>
    /// Announces that a drive was added to or removed from this computer.
    /// </summary>
    public class ApplicationWindowsDriveMutationEvent : IDomainEvent
    {
    }
}
