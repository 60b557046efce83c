/*
 * Domain event struct carrying one full path, for the run-as window.
 */
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public struct LaunchWindowsFilesystemObjectRunAsWindowEvent : IDomainEvent
    {
        public string FullPath { get; set; }
    }
}
