/*
 * Describes a character device from a POSIX listing as a read-only entry, built the same way as
 * the block device. Path, size, date and rights are stored as given, and the name comes from the
 * last segment of the path. Metadata is empty, editing is never on, and SetNextAction does
 * nothing.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixCharacterDevice : Entity, IPosixSystemObject
    {
        #region CTOR

        public PosixCharacterDevice(Guid id, String path, Int64 size, DateTime date, string rights) : base(id)
        {
            FullPath = path;
            Name = PathHelper.GetPosixDirectoryLastName(path);
            Size = size;
            Date = date;
            PosixRights = rights;
        }

        #endregion
        
        #region Interface implementation

        /// <summary>
        /// This is the only member that sets it apart from the block device entry.
        /// </summary>
        public PosixFileSystemObjectType Type => PosixFileSystemObjectType.CharacterDevice;
        public string MetaData { get { return string.Empty; } }
        public DateTime Date { get; private set; }
        public string Name { get; set; }
        public bool IsEditing { get { return false; } }
        public string FullPath { get; private set; }
        public Int64? Size { get; private set; }
        public string PosixRights { get; set; }

        public void SetNextAction(FileNextAction action)
        {
            //do nothing
        }

        #endregion        
    }
}
