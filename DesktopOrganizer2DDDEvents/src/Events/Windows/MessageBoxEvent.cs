/*
 * Domain event struct with the Title and Message text of a message box.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Windows
{
    public struct MessageBoxEvent : IDomainEvent
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
