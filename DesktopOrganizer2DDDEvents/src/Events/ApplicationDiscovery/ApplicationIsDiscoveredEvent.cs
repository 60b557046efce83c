/*
 * Domain event struct for a batch of found file paths; ExplorePc sets Number to the count of
 * entries in Path.
 */
using DesktopOrganizer2.DDD.Interfaces;
using System.Collections.Generic;

namespace DesktopOrganizer2.DDD.Events.ApplicationDiscovery
{
    public struct ApplicationIsDiscoveredEvent : IDomainEvent
    {
        public IEnumerable<string> Path { get; set; }
        public int Number { get; set; }
    }
}
