using System;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.Events.State
{
    /// <summary>
    /// Announces the application category now selected.
    /// </summary>
    public struct ChangeCurrentCategoryEvent : IDomainEvent
    {
        public Guid SelectedCategory { get; set; }
    }
}
