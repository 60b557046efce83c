using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Shutdown
{
    /// <summary>
    /// Raised when the last main window closes the program.
    /// </summary>
    public class ShutdownEvent : IDomainEvent
    {
    }
}
