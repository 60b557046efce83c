/*
 * Builds Windows file-system objects from plain paths, either working out the kind from the path
 * or taking it as a type argument. Drives and directories get one placeholder child when the
 * injected native operations report a subdirectory, so their children list shows whether anything
 * lies below without loading the real entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Factories
{
    public class WindowsFilesystemFactory
    {
        /// <summary>
        /// Used only to ask whether a drive or directory has any subdirectory.
        /// </summary>
        private readonly INativeFileOperations _nativeFileOperations;

        public WindowsFilesystemFactory(INativeFileOperations nativeFileOperations)
        {
            _nativeFileOperations = nativeFileOperations;
        }
        /// <summary>
        ///     Converts a path to IWindowsFileSystemObject
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>IWindowsFileSystemObject</returns>
        public IWindowsFileSystemObject Produce(string path)
        {
            // Checks run as drive, then network share, then directory; any path that is not a
            // directory becomes a file.
            if (PathHelper.IsDrive(path))
                return Produce<WindowsDrive>(path);

            if (PathHelper.IsNetworkShare(path))
                return Produce<WindowsNetworkShare>(path);

            if (PathHelper.IsDirectory(path))
                return Produce<WindowsDirectory>(path);

            if (!PathHelper.IsDirectory(path))
                return Produce<WindowsFile>(path);

            throw new ArgumentException("Not a supported path");
        }

        /// <summary>
        ///     Converts a path to IWindowsFileSystemObject of the given type
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>IWindowsFileSystemObject</returns>
        public IWindowsFileSystemObject Produce<Y>(string path) where Y : IWindowsFileSystemObject
        {
            if (typeof(Y) == typeof(WindowsDrive))
            {
                var list = new List<IWindowsFileSystemObject>();
                // The dummy entry has Guid.Empty and the shared WindowsDirectory.DummyName;
                // without a subdirectory the list stays empty.
                if (_nativeFileOperations.HasSubDirectory(path))
                    list.Add(new DummyDirectory(Guid.Empty, WindowsDirectory.DummyName));

                // The subdirectory check uses the raw path, while the stored path is normalised by
                // FixDrivePath; the label starts empty and is filled by UpdateDriveLabel before
                // return.
                var drive = new WindowsDrive(Guid.NewGuid(), PathHelper.FixDrivePath(path), string.Empty, list.AsEnumerable());
                drive.UpdateDriveLabel();
                return drive;
            }

            if (typeof(Y) == typeof(WindowsDirectory))
            {
                var list = new List<IWindowsFileSystemObject>();
                if (_nativeFileOperations.HasSubDirectory(path))
                    list.Add(new DummyDirectory(Guid.Empty, WindowsDirectory.DummyName));

                return new WindowsDirectory(Guid.NewGuid(), path, list);
            }

            if (typeof(Y) == typeof(WindowsNetworkShare))
            {
                // Network shares and files get no child placeholder; a share starts with an empty
                // third argument.
                return new WindowsNetworkShare(Guid.NewGuid(), path, "");
            }

            if (typeof(Y) == typeof(WindowsFile))
            {
                return new WindowsFile(Guid.NewGuid(), path);
            }

            throw new ArgumentException("Not a supported path");
        }
    }
}
