/*
 * Domain event struct pairing a Tab string with an Argument string.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.StartUp
{
    public struct StartupWithArgumentsEvent : IDomainEvent
    {
        public string Tab { get; set; }
        public string Argument { get; set; }
    }
}
