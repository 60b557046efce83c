/*
 * Domain event struct carrying the full path of an empty file to create.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct CreateEmptyFileEvent : IDomainEvent
    {
        public string FullPath { get; set; }
    }
}
