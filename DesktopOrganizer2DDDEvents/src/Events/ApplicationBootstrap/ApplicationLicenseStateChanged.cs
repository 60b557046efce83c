using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationBootstrap
{
    /// <summary>
    /// Announces that the licence saved on this computer has changed.
    /// </summary>
    public class ApplicationLicenseStateChanged : IDomainEvent
    {
    }
}
