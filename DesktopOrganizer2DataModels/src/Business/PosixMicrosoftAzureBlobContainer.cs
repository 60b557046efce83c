/*
 * Represents a blob container in a POSIX-style listing, where the container name serves as both
 * Name and FullPath. It declares no Type member and raises no notifications. SetNextAction only
 * stores the action, and IsEditing stays false because nothing in the class sets it.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class PosixMicrosoftAzureBlobContainer : Entity, IPosixSystemObject
    {
        public PosixMicrosoftAzureBlobContainer(Guid id, string posixRights, string name, DateTime date,
            string metaData = "")
            : base(id)
        {
            PosixRights = posixRights;
            Name = name;
            // FullPath is the bare name, since there is no parent path to combine it with.
            FullPath = name;
            Date = date;
            MetaData = metaData;
        }

        public bool IsEditing { get; private set; }

        #region IPosixSystemObject implementation

        public string PosixRights { get; set; }

        #endregion

        #region IWindowsFileSystemObject implementation

        public string Name { get; set; }

        public string FullPath { get; private set; }

        #endregion

        #region IHasDate implementation

        public DateTime Date { get; private set; }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; set; }

        public string MetaData { get; private set; }

        /// <summary>
        /// Only records the action; IsEditing is not changed and nothing is announced.
        /// </summary>
        public void SetNextAction(FileNextAction action)
        {
            NextAction = action;
        }

        #endregion
    }
}
