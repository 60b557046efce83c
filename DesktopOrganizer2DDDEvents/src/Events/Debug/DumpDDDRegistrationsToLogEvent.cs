/*
 * Domain event class with no data; only its type and the DumpDDDRegistrationsToLog attribute set
 * it apart.
 */
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Debug
{
    [DumpDDDRegistrationsToLog]
    public class DumpDDDRegistrationsToLogEvent : IDomainEvent
    {
    }
}
