/*
 * Domain event class with one string, Argument, which defaults to empty rather than null.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationBootstrap
{
    public class ApplicationNewMainWindowEvent : IDomainEvent
    {
        public string Argument { get; set; } = string.Empty;
    }
}
