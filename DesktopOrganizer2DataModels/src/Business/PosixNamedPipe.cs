/*
 * Models a named pipe entry of a POSIX listing with path, size, date and rights. Name is the last
 * segment of the path, and Type is fixed to NamedPipe. The entry cannot be edited: IsEditing is
 * always false, MetaData is always empty, SetNextAction ignores its argument, and the class
 * declares no NextAction member.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixNamedPipe : Entity, IPosixSystemObject
    {
        /// <summary>
        /// Unlike the file model, the constructor has no metadata parameter, which is why MetaData
        /// returns an empty string.
        /// </summary>
        public PosixNamedPipe(Guid id, string path, long size, DateTime date, string rights) : base(id)
        {
            FullPath = path;
            Name = PathHelper.GetPosixDirectoryLastName(path);
            Size = size;
            Date = date;
            PosixRights = rights;
        }

        #region IPosixSystemObject

        public PosixFileSystemObjectType Type => PosixFileSystemObjectType.NamedPipe;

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
        /// Empty body: calls succeed but change nothing, so the entry never enters rename mode.
        /// </summary>
        public void SetNextAction(FileNextAction action)
        {
        }

        #endregion
    }
}
