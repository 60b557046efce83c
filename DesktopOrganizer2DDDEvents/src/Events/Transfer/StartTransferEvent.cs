/*
 * Domain event class describing a transfer: a sequence of IPosixSystemObject items, the TargetPath
 * they go to, and an Id Guid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Transfer
{
    public class StartTransferEvent : IDomainEvent
    {
        public IEnumerable<IPosixSystemObject> PosixSystemObjects { get; set; }
        public string TargetPath { get; set; }
        public Guid Id { get; set; }
    }
}
