/*
 * Carries the available update's version text, which ApplicationUpdateEventHandler sets to the
 * highest release offered.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.ApplicationUpdate
{
    public struct ApplicationUpdateIsAvailableEvent : IDomainEvent
    {
        public string VersionString { get; set; }
    }
}
