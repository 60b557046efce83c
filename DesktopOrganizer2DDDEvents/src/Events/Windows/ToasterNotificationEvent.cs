/*
 * Domain event class with one Text string, marked with the Windows10 attribute.
 */
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Windows
{
    [Windows10]
    public class ToasterNotificationEvent : IDomainEvent
    {
        public string Text { get; set; }
    }
}
