using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationUpdate
{
    /// <summary>
    /// Asks to install the pending releases and close the program.
    /// </summary>
    public class ApplicationCloseAndUpdateEvent : IDomainEvent
    {
    }
}
