using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.Events.State
{
    /// <summary>
    /// Asks every start page to close its open flyouts.
    /// </summary>
    public class ClearWindowOfFlyoutsEvent : IDomainEvent
    {
    }
}
