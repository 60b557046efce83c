using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationUpdate
{
    /// <summary>
    /// Announces that the pending releases are being installed.
    /// </summary>
    public class ApplicationIsUpdatingEvent : IDomainEvent
    {
    }
}
