/*
 * Domain event struct carrying the full path of a directory to create.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct CreateDirectoryEvent : IDomainEvent
    {
        public string FullPath { get; set; }
    }
}
