/*
 * Domain event class describing changes under CurrentPath as added, deleted and renamed filesystem
 * objects.
 */
using System.Collections.Generic;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Filesystem
{
    public class DirectoryChangedEvent : IDomainEvent
    {
        public string CurrentPath { get; set; }
        public List<IWindowsFileSystemObject> Added;
        public List<IWindowsFileSystemObject> Deleted;
        public Dictionary<IWindowsFileSystemObject, IWindowsFileSystemObject> Renamed;

        /// <summary>
        /// All three collections start empty rather than null, so handlers can enumerate them
        /// without a null check unless a raiser replaces them.
        /// </summary>
        public DirectoryChangedEvent()
        {
            Added = new List<IWindowsFileSystemObject>();
            Deleted = new List<IWindowsFileSystemObject>();
            Renamed = new Dictionary<IWindowsFileSystemObject, IWindowsFileSystemObject>();
        }
    }
}
