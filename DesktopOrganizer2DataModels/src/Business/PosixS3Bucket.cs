/*
 * Represents an S3 bucket in a POSIX-style listing, using the bucket name for both Name and
 * FullPath. SetNextAction only stores the action, with no notifications. IsEditing is never set by
 * this class, so it stays false, and MetaData is always empty because the constructor takes none.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixS3Bucket : Entity, IPosixSystemObject
    {
        public PosixS3Bucket(Guid id, string bucketName, DateTime date, string rights) : base(id)
        {
            Name = bucketName;
            // A bucket has no parent path, so the name doubles as the full path.
            FullPath = bucketName;
            Date = date;
            PosixRights = rights;
        }

        public bool IsEditing { get; private set; }

        #region IPosixSystemObject implementation

        public string PosixRights { get; set; }

        #endregion

        #region IWindowsFileSystemObject implementation

        public string Name { get; set; }

        public string FullPath { get; private set; }

        #endregion

        #region DateTime implementation

        public DateTime Date { get; private set; }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; set; }

        public string MetaData => string.Empty;

        public void SetNextAction(FileNextAction action)
        {
            NextAction = action;
        }

        #endregion
    }
}
