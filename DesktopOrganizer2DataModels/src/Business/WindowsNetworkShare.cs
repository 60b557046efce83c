/*
 * Models a network share as a fixed entry: path and label are captured at construction and never
 * change. Name returns the label and discards assignments, and Type is always NetworkShare.
 * UpdatePath and CommitChanges do nothing, so a share cannot be renamed from the view. Equality
 * and hashing use the path alone.
 */
using System;
using System.Diagnostics;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class WindowsNetworkShare : Entity, IWindowsFileSystemObject
    {
        private readonly string _fullPath;
        private readonly string _label;

        public WindowsNetworkShare(Guid id, string fullPath, string label) : base(id)
        {
            _fullPath = fullPath;
            _label = label;
        }

        #region IWindowsFileSystemObject implementation

        public string FullPath => _fullPath;

        public string Name
        {
            get => _label;
            // Writes are discarded, so a binding that sets Name cannot alter the label.
            set { }
        }

        public WindowsFileSystemObjectType Type => WindowsFileSystemObjectType.NetworkShare;

        public override int GetHashCode() => FullPath.GetHashCode();

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as WindowsNetworkShare;
            if (other != null) return string.Equals(FullPath, other.FullPath);
            return false;
        }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; private set; }

        /// <summary>
        /// Only stores the action; IsEditing is never set and nothing is announced, so Edit does
        /// not open rename mode.
        /// </summary>
        public void SetNextAction(FileNextAction nextAction)
        {
            NextAction = nextAction;
        }

        public void UpdatePath(string fullPath)
        {
            // intentionally left out
        }

        public void CommitChanges(string newFileName)
        {
            // intentionally left out
        }

        public bool IsEditing { get; private set; }

        #endregion
    }
}
