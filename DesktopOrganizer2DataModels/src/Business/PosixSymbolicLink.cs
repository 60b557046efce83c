/*
 * Models a symbolic link from a POSIX listing with path, size, date and rights. Name comes from
 * the last segment of the path and Type is fixed to SymbolicLink; no link target is stored.
 * Editing is off for links: IsEditing is always false, MetaData is always empty, and SetNextAction
 * ignores every action.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixSymbolicLink : Entity, IPosixSystemObject
    {
        public PosixSymbolicLink(Guid id, string path, long size, DateTime date, string rights) : base(id)
        {
            FullPath = path;
            Name = PathHelper.GetPosixDirectoryLastName(path);
            // Size is stored as passed; the constructor does no lookup of its own.
            Size = size;
            Date = date;
            PosixRights = rights;
        }

        #region IPosixSystemObject

        public PosixFileSystemObjectType Type => PosixFileSystemObjectType.SymbolicLink;

        public DateTime Date { get; private set; }

        #endregion

        #region ISystemObject implementation

        public string Name { get; set; }

        public bool IsEditing => false;

        public string MetaData => string.Empty;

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

        #region IGenericFileSystemObject implementatiion

        public void SetNextAction(FileNextAction action)
        {
        }

        #endregion
    }
}
