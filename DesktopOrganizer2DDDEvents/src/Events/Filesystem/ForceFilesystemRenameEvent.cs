/*
 * Domain event struct whose only payload is the Guid Id.
 */
using DesktopOrganizer2.DDD.Interfaces;
using System;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct ForceFilesystemRenameEvent: IDomainEvent
    {
        public Guid Id { get; set; }
    }
}
