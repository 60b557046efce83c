using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationUpdate
{
    /// <summary>
    /// Asks for a check of the update mirror for a newer release.
    /// </summary>
    public class ApplicationUpdateEvent : IDomainEvent
    {
    }
}
