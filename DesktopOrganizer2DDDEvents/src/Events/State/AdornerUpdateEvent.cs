using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.State
{
    /// <summary>
    /// Asks the tabs to refresh their adorners.
    /// </summary>
    public class AdornerUpdateEvent : IDomainEvent
    {
    }
}
