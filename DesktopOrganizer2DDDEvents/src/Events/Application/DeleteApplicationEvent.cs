/*
 * Domain event struct whose only payload is Id, the Guid of the application to delete.
 */
using DesktopOrganizer2.DDD.Interfaces;
using System;

namespace DesktopOrganizer2.DDD.Events.Application
{
    public struct DeleteApplicationEvent : IDomainEvent
    {
        public Guid Id { get; set; }
    }
}
