using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.BackgroundTask;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.ApplicationBootstrap
{
    /// <summary>
    /// Starts reading the messages that a second start of the program hands over.
    /// </summary>
    public class ApplicationBootstrapEventHandler : IHandler<ApplicationBootstrapEvent>
    {
        public void Handle(ApplicationBootstrapEvent raisedEvent)
        {
            MemoryMapPump.StartReading();
        }
    }
}
