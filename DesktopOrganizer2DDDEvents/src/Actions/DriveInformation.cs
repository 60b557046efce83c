/*
 * Brings a list of drive objects in line with the system's drive list, choosing what to do by
 * count alone. More system drives adds the missing ones, fewer removes the surplus, and equal
 * counts only refresh drive labels. Exactly one branch runs per call. So with equal counts, a
 * swapped drive (C: and D: known, C: and E: present) is neither added nor removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    public class DriveInformation : IDriveInformation
    {
        readonly WindowsFilesystemFactory _windowsFilesystemFactory;

        public DriveInformation(WindowsFilesystemFactory windowsFilesystemFactory)
        {
            _windowsFilesystemFactory = windowsFilesystemFactory;
        }

        public void UpdateDriveInformation(ObservableCollection<IWindowsFileSystemObject> systemDrives, ObservableCollection<IWindowsFileSystemObject> currentDrives)
        {
            if (systemDrives.Count > currentDrives.Count)
            {
                //Windows Event was thrown and a new Windows Drive was created
                foreach (var systemDrive in systemDrives)
                {
                    // A drive counts as already present when both paths agree after
                    // PathHelper.FixDrivePath.
                    if (currentDrives.Any(x => PathHelper.FixDrivePath(x.FullPath) == PathHelper.FixDrivePath(systemDrive.FullPath)))
                        continue;

                    // Produce must return a WindowsDrive for a drive path; any other type makes
                    // the cast yield null, and the next line then throws.
                    var newWindowsDrive = _windowsFilesystemFactory.Produce(PathHelper.FixDrivePath(systemDrive.FullPath)) as WindowsDrive;
                    // The new drive starts with a single placeholder directory rather than its
                    // real contents.
                    newWindowsDrive.Directories.Add(new DummyDirectory(Guid.NewGuid(),WindowsDirectory.DummyName));
                    currentDrives.Add(newWindowsDrive);
                }

                currentDrives = new ObservableCollection<IWindowsFileSystemObject>(currentDrives.OrderBy(x => x.FullPath));
                return;
            }
            if (systemDrives.Count < currentDrives.Count)
            {
                //Windows Event gets thrown and an existing Windows Drive is deleted
                var systemDrivesOfTypeIWindowsFileSystemObject = new ObservableCollection<IWindowsFileSystemObject>();

                foreach (var systemDrive in systemDrives)
                    systemDrivesOfTypeIWindowsFileSystemObject.Add(_windowsFilesystemFactory.Produce(PathHelper.FixDrivePath(systemDrive.FullPath)));

                // ToList snapshots the drives to remove first, because removing from currentDrives
                // while Except is still enumerating it would throw. Which drives count as gone
                // depends on the element type's equality against the freshly produced objects.
                foreach (var deletedDrive in currentDrives.Except(systemDrivesOfTypeIWindowsFileSystemObject).ToList())
                    currentDrives.Remove(currentDrives.First(x => x.FullPath == deletedDrive.FullPath));

                currentDrives = new ObservableCollection<IWindowsFileSystemObject>(currentDrives.OrderBy(x => x.FullPath));
                return;
            }
            // Only objects whose exact type is WindowsDrive are refreshed; subclasses fail the
            // GetType comparison.
            foreach (var currentDrive in currentDrives)
                if (currentDrive.GetType() == typeof(WindowsDrive))
                    (currentDrive as WindowsDrive).UpdateDriveLabel();

            currentDrives = new ObservableCollection<IWindowsFileSystemObject>(currentDrives.OrderBy(x => x.FullPath));
        }
    }
}
