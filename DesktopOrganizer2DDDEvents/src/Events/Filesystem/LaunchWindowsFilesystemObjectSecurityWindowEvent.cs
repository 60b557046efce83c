/*
 * Domain event struct carrying one full path, for the security window.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct LaunchWindowsFilesystemObjectSecurityWindowEvent : IDomainEvent
    {
        public string FullPath { get; set; }
    }
}
