using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationDiscovery
{
    /// <summary>
    /// Asks a running index of this computer to stop.
    /// </summary>
    public class ApplicationForceStopDiscoveringEvent : IDomainEvent
    {
    }
}
