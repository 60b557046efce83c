using System;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.Events.State
{
    /// <summary>
    /// Asks to close the tab with this Id.
    /// </summary>
    public struct CloseTabEvent : IDomainEvent
    {
        public Guid TabId { get; set; }
    }
}
