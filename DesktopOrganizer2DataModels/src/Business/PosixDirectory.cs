/*
 * Holds one directory entry of a POSIX listing as a bindable model. The constructor copies path,
 * date, rights and metadata, and derives Name from the last segment of the path. Editing state
 * goes through SetNextAction, which maps Edit and Save onto IsEditing and then raises change
 * notifications, so a bound view can switch between display and rename modes.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixDirectory : Entity, IPosixSystemObject
    {
        /// <summary>
        /// Backing field so that the IsEditing setter can raise a change notification after each
        /// write.
        /// </summary>
        private bool _isEditing;

        public PosixDirectory(Guid id, string path, DateTime date, string rights, string metaData = "") : base(id)
        {
            FullPath = path;
            // Name is derived once here; later changes to Name do not touch FullPath.
            Name = PathHelper.GetPosixDirectoryLastName(path);
            Date = date;
            PosixRights = rights;
            MetaData = metaData;
        }

        #region IPosixSystemObject implementation

        public PosixFileSystemObjectType Type => PosixFileSystemObjectType.Directory;

        public DateTime Date { get; private set; }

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

        public string PosixRights { get; set; }
        public string MetaData { get; private set; }

        #endregion

        #region IGeneric implementation

        public FileNextAction NextAction { get; private set; }

        /// <summary>
        /// Edit sets IsEditing true, Save sets it false, and any other action leaves it unchanged;
        /// NextAction is stored in every case. IsEditing is announced here as well as by its
        /// setter, so listeners hear about it even when the action was neither Edit nor Save.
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
