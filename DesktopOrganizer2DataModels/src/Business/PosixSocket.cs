/*
 * Models a socket entry of a POSIX listing: path, size, date and rights are stored as given, Name
 * is taken from the last segment of the path, and Type is fixed to Socket. The entry never becomes
 * editable. IsEditing is always false, MetaData is always empty, and SetNextAction discards its
 * argument without storing or announcing anything.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixSocket : Entity, IPosixSystemObject
    {
        public PosixSocket(Guid id, string path, long size, DateTime date, string rights) : base(id)
        {
            FullPath = path;
            Name = PathHelper.GetPosixDirectoryLastName(path);
            Size = size;
            Date = date;
            PosixRights = rights;
        }

        #region IPosixSystemObject

        public PosixFileSystemObjectType Type => PosixFileSystemObjectType.Socket;

        public DateTime Date { get; private set; }

        #endregion

        #region ISystemObject implementation

        public string Name { get; set; }

        public bool IsEditing => false;

        #endregion

        #region IWindowsFileSystemObject implementation

        public string FullPath { get; private set; }

        #endregion

        #region IHasSize implementation

        public long? Size { get; private set; }

        #endregion

        #region IPosixFileSyStemObject implementation

        public string PosixRights { get; set; }

        #endregion

        #region IGenericFileSystemObject implementation

        public string MetaData => string.Empty;

        /// <summary>
        /// Empty body, so a requested Edit never makes this entry editable.
        /// </summary>
        public void SetNextAction(FileNextAction action)
        {
        }

        #endregion
    }
}
