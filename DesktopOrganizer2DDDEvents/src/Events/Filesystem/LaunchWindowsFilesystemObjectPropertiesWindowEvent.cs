/*
 * Domain event struct carrying one full path, for the properties window.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct LaunchWindowsFilesystemObjectPropertiesWindowEvent : IDomainEvent
    {
        public string FullPath { get; set; }
    }
}
