using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationBootstrap
{
    /// <summary>
    /// Raised once while the program starts, after the domain is initialised.
    /// </summary>
    public class ApplicationBootstrapEvent : IDomainEvent
    {
    }
}
