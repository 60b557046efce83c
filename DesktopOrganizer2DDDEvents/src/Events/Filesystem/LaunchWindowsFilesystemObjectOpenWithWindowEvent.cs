/*
 * Domain event struct carrying one full path, for the open-with window.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct LaunchWindowsFilesystemObjectOpenWithWindowEvent : IDomainEvent
    {
        public string FullPath { get; set; }
    }
}
