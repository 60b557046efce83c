using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.State
{
    /// <summary>
    /// Asks the start page to reload its application tiles. A struct, because it is raised as
    /// its default value.
    /// </summary>
    public struct RefreshApplicationTileEvent : IDomainEvent
    {
    }
}
