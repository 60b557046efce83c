/*
 * Domain event struct with Command and Arguments strings, marked with the DoNotDebugLog attribute.
 */
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.IPC
{
    [DoNotDebugLog]
    public struct IPCMessageReceivedEvent : IDomainEvent
    {
        public string Command { get; set; }
        public string Arguments { get; set; }
    }
}
