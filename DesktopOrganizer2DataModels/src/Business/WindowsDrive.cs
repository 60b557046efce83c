/*
 * Models a drive at the root of the folder tree. Its children start as the sequence the caller
 * passes. When Expanded is set and the first child carries the placeholder name, the real
 * subfolder listing is loaded on a background task through WindowsDirectory.GetSubdirectories.
 * Type, Size and PercentageUsed query DriveInfo on each access, and UpdateDriveLabel rereads the
 * volume label to rebuild the display name. Renaming and path updates do nothing for a drive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class WindowsDrive : Entity, IWindowsFileSystemObject
    {
        private bool _expanded;

        public WindowsDrive(Guid id, string fullPath, string label, IEnumerable<IWindowsFileSystemObject> directories)
            :
                base(id)
        {
            Directories = new ObservableCollection<IWindowsFileSystemObject>(directories);
            Label = label;
            // FullPath is normalised by FixDrivePath, but Name is built from the raw argument, so
            // the two may differ in form.
            FullPath = PathHelper.FixDrivePath(fullPath);
            // Example: path "C:" and label "System" give "C: [System]".
            Name = fullPath + " [" + label + "]";
        }

        public bool HasSubDirectory => Directories == null ? false : Directories.Any();

        public bool Expanded
        {
            get => _expanded;
            set
            {
                _expanded = value;
                RaisePropertyChanged(nameof(Expanded));
                // Any write to Expanded, including a collapse, triggers the load while the
                // placeholder is still first. Once real folders replace it, the check fails and no
                // reload happens. A drive with no children never loads.
                if (HasSubDirectory)
                    if (Directories.First().Name == WindowsDirectory.DummyName)
                    {
                        // The task is not awaited, so the setter returns at once and an exception
                        // in the listing is not observed here. Directories is replaced and
                        // announced from a pool thread, so bound views receive that notification
                        // off the calling thread.
                        Task.Run(
                            async () =>
                            {
                                Directories = await WindowsDirectory.GetSubdirectories(FullPath);
                                RaisePropertyChanged(nameof(Directories));
                            });
                    }
            }
        }

        public void UpdateDriveLabel()
        {
            // First throws InvalidOperationException if no drive matches, for example after the
            // drive was removed. Both sides go through FixDrivePath, and FullPath is uppercased so
            // that a lowercase stored path can still match.
            var drive =
                DriveInfo.GetDrives()
                         .First(x => PathHelper.FixDrivePath(x.Name) == PathHelper.FixDrivePath(FullPath.ToUpper()));
            // A drive that is not ready, such as an empty disc drive, gets an empty label, giving
            // a name that ends in " []".
            if (drive.IsReady)
                Label = drive.VolumeLabel;
            else
                Label = string.Empty;
            Name = FullPath + " [" + Label + "]";
            RaisePropertyChanged(nameof(Label));
            RaisePropertyChanged(nameof(Name));
        }

        public void UpdatePath(string fullPath)
        {
            // intentionally left out
        }

        #region IWindowsFileSystemObject implementation

        /// <summary>
        /// Public setter that raises no notification; the expand loader raises Directories itself
        /// after assigning.
        /// </summary>
        public ObservableCollection<IWindowsFileSystemObject> Directories { get; set; }
        public string FullPath { get; }
        public string Label { get; private set; }
        public string Name { get; set; }

        /// <summary>
        /// Identity is the FullPath string alone, compared ordinally.
        /// </summary>
        public override int GetHashCode() => FullPath.GetHashCode();

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as WindowsDrive;
            if (other != null) return string.Equals(FullPath, other.FullPath);
            return false;
        }

        public WindowsFileSystemObjectType Type
        {
            get
            {
                var drive = new DriveInfo(FullPath);
                // Checked in order: network, CD-ROM, removable. Every other drive type, including
                // unknown or RAM disks, is reported as a local drive.
                if (drive.DriveType == DriveType.Network) return WindowsFileSystemObjectType.NetworkShare;
                if (drive.DriveType == DriveType.CDRom) return WindowsFileSystemObjectType.CdDrive;
                if (drive.DriveType == DriveType.Removable) return WindowsFileSystemObjectType.RemovableDrive;
                return WindowsFileSystemObjectType.LocalDrive;
            }
        }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; private set; }

        public void SetNextAction(FileNextAction nextAction)
        {
            NextAction = nextAction;
        }

        public void CommitChanges(string newFileName)
        {
            // intentionally left out
        }

        public bool IsEditing { get; private set; }

        #endregion

        #region IHasSize implementation

        public long? Size
        {
            get
            {
                var drive = new DriveInfo(FullPath);
                // Null when the drive is not ready, so an empty removable drive shows no size
                // instead of throwing.
                if (drive.IsReady) return drive.TotalSize;
                return null;
            }
        }

        #endregion

        public double? PercentageUsed
        {
            get
            {
                var drive = new DriveInfo(FullPath);
                // Used space as a percentage of the total. For TotalSize 500 and
                // AvailableFreeSpace 125, the result is 100/500 × 375 = 75. Dividing in double
                // first avoids multiplying two longs.
                if (drive.IsReady) return 100d / drive.TotalSize * (drive.TotalSize - drive.AvailableFreeSpace);
                return null;
            }
        }
    }
}
