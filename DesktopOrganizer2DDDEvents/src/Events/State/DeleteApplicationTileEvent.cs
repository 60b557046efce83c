/*
 * Domain event struct whose only payload is the tile's Guid, Id.
 */
using DesktopOrganizer2.DDD.Interfaces;
using System;

namespace DesktopOrganizer2.DDD.Events.State
{
    public struct DeleteApplicationTileEvent : IDomainEvent
    {
        public Guid Id { get; set; }
    }
}
