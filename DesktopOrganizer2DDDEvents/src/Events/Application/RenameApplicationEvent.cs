/*
 * Domain event struct pairing an application's Guid, Id, with the NewName to give it.
 */
using DesktopOrganizer2.DDD.Interfaces;
using System;

namespace DesktopOrganizer2.DDD.Events.Application
{
    public struct RenameApplicationEvent : IDomainEvent
    {
        public Guid Id { get; set; }
        public string NewName { get; set; }
    }
}
