using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Events.State
{
    /// <summary>
    /// Asks the tab manager named by Tab.TabManagerId to open Tab.
    /// </summary>
    public struct OpenTabEvent : IDomainEvent
    {
        public ITab Tab { get; set; }
    }
}
