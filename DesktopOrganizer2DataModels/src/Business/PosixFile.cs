/*
 * Models a regular file from a POSIX listing. The constructor takes path, size, date, rights and
 * optional metadata, and takes Name from the last segment of the path through the same helper the
 * directory model uses. Type is fixed to File. SetNextAction ties the Edit and Save actions to
 * IsEditing and raises notifications for both NextAction and IsEditing, so the view can toggle
 * rename mode.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixFile : Entity, IPosixSystemObject
    {
        private bool _isEditing;

        /// <summary>
        /// metaData defaults to an empty string, so callers that have no metadata still leave
        /// MetaData non-null.
        /// </summary>
        public PosixFile(Guid id, string path, long size, DateTime date, string rights, string metaData = "")
            : base(id)
        {
            FullPath = path;
            Name = PathHelper.GetPosixDirectoryLastName(path);
            Size = size;
            Date = date;
            PosixRights = rights;
            MetaData = metaData;
        }

        #region IPosixSystemObject

        public PosixFileSystemObjectType Type => PosixFileSystemObjectType.File;

        public DateTime Date { get; private set; }
        public string MetaData { get; private set; }

        #endregion

        #region ISystemObject implementation

        public string Name { get; set; }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                _isEditing = value;
                RaisePropertyChanged(nameof(IsEditing));
            }
        }

        #endregion

        #region IWindowsFileSystemObject implementation

        public string FullPath { get; private set; }

        #endregion

        #region IHasSize implementation

        /// <summary>
        /// Declared nullable, but this class always sets it from the constructor's long, so here it
        /// is never null.
        /// </summary>
        public long? Size { get; private set; }

        #endregion

        #region IPosixFileSyStemObject implementation

        public string PosixRights { get; set; }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; private set; }

        /// <summary>
        /// Same mapping as the directory model: Edit turns editing on, Save turns it off, and other
        /// actions only update NextAction.
        /// </summary>
        public void SetNextAction(FileNextAction nextAction)
        {
            if (nextAction == FileNextAction.Edit) IsEditing = true;
            if (nextAction == FileNextAction.Save) IsEditing = false;
            NextAction = nextAction;
            RaisePropertyChanged(nameof(NextAction));
            RaisePropertyChanged(nameof(IsEditing));
        }

        #endregion
    }
}
