using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.Events.StartUp
{
    /// <summary>
    /// Raised once the program has started, before its first window runs.
    /// </summary>
    public class StartUpEvent : IDomainEvent
    {
    }
}
