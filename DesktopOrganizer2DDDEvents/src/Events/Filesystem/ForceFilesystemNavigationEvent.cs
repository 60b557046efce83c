/*
 * Domain event struct with From and To path strings plus an Id Guid.
 */
using System;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct ForceFilesystemNavigationEvent : IDomainEvent
    {
        public string From { get; set; }
        public string To { get; set; }
        public Guid Id { get; set; }
    }
}
