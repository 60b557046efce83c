/*
 * Domain event class naming an IPosixSystemObject, the NewName to give it and an Id Guid.
 */
using System;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Transfer
{
    public class RenameEvent : IDomainEvent
    {
        public Guid Id { get; set; }
        public IPosixSystemObject posixSystemObject { get; set; }
        public string NewName { get; set; }
    }
}
