using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;
using NSubstitute;

namespace DesktopOrganizer2.ViewModels.Model
{
    /// <summary>
    /// Drive and folder tree for the explorer; it rebuilds when drives change and can expand itself
    /// down to a typed path.
    /// </summary>
    public class WindowsExplorerDirectoryTreeViewModel : DesktopOrganizerViewModelBase
    {
        private IDriveInformation _driveInformation;
        private WindowsFilesystemFactory _windowsFilesystemFactory;
        private readonly INativeFileOperations _nativeFileOperations;

        public WindowsExplorerDirectoryTreeViewModel()
        {
            if (!IsInDesignModeStatic)
            {
                _driveInformation = Ioc.resolver.GetInstance<IDriveInformation>();
                _windowsFilesystemFactory = Ioc.resolver.GetInstance<WindowsFilesystemFactory>();
                _nativeFileOperations = Ioc.resolver.GetInstance<INativeFileOperations>();
            }
            else
            {
                // In the designer only the factory is created, with a substituted native layer, so
                // the drive and native-operation fields stay null.
                _windowsFilesystemFactory = new WindowsFilesystemFactory(Substitute.For<INativeFileOperations>());
            }

            var localCollection = new List<IWindowsFileSystemObject>();

            // Reads the drives present now; any drive that appears later arrives through the
            // mutation event below.
            var drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {
                localCollection.Add(_windowsFilesystemFactory.Produce(drive.Name.FixDrivePath()));
            }

            _drives = new ObservableCollection<IWindowsFileSystemObject>(localCollection);



            // On a drive change a fresh drive list is built and handed to the drive information
            // service together with the current list, which it is given to update.
            Domain.Register<ApplicationWindowsDriveMutationEvent>(
                Id, mutation =>
                {
                    var driveInfos = DriveInfo.GetDrives();
                    var newDriveList = new ObservableCollection<IWindowsFileSystemObject>();

                    foreach (var driveInfo in driveInfos)
                    {
                        newDriveList.Add(_windowsFilesystemFactory.Produce(driveInfo.Name.FixDrivePath()));
                    }

                    _driveInformation.UpdateDriveInformation(newDriveList, _drives);
                    RaisePropertyChanged("Drives");
                });
        }

        /// <summary>
        /// This method is the main driver behind a request to "ChDir." The process is: 
        /// 
        /// 1) Break the path into its individual components.
        /// 2) Find the drive the path starts with, loading its directories if they have not been loaded yet.
        /// 3) Start traversing down the tree, expanding the directories on the path as required.
        /// </summary>
        /// <param name="path">Path to traverse to.</param>
        /// <param name="actionUponFound">Action that will occur when the directory is found.</param>
        /// <returns>An async task.</returns>
        public async Task TraverseToPath(string path, Action<WindowsDirectory> actionUponFound)
        {
            if (String.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
         

            // Splits on backslashes only; "C:\Users\Bob" gives "C:", "Users" and "Bob". A trailing
            // backslash adds an empty last part.
            var pathParts = path.Split(new[] { '\\' });
            
            // Every drive whose children are still a placeholder is loaded, even when it is not
            // the drive the path points at.
            foreach (var drive in _drives)
            {
                if (drive != null)
                {
                    // The list is assumed to hold only WindowsDrive objects; any other kind would
                    // leave this null.
                    var downcastedDrive = drive as WindowsDrive;

                    // A single DummyDirectory marks a node whose children have not been read yet;
                    // it is replaced with the real subdirectories.
                    if (downcastedDrive.Directories.Any() && downcastedDrive.Directories.First() is DummyDirectory)
                    {
                        downcastedDrive.Directories.Clear();

                        var directories = await DirectoryIoAsync.EnumerateDirectoriesAsync(downcastedDrive.FullPath);

                        foreach (var directory in directories)
                        {
                            downcastedDrive.Directories.Add(_windowsFilesystemFactory.Produce(directory));
                        }
                    }

                    // Compares by prefix, so "C:" matches a drive whose full path begins with
                    // "C:".
                    if (downcastedDrive.FullPath.StartsWith(pathParts[0]))
                    {
                        // We have a positive hit -- AKA the actual drive that was specified in the ChDir.

                        var remainingParts = new List<string>(pathParts);
                        // Drops the drive part so the next part names the first directory below
                        // the drive.
                        remainingParts.RemoveAt(0);

                        downcastedDrive.Expanded = true;

                        foreach (var internalDirectory in downcastedDrive.Directories)
                        {
                            if (internalDirectory is WindowsDirectory)
                            {
                                var downcastedDirectory = internalDirectory as WindowsDirectory;

                                // Names are matched exactly, so the comparison is case-sensitive.
                                if (remainingParts.Any() && downcastedDirectory.Name == remainingParts[0])
                                {
                                    await downcastedDirectory.RefreshDirectoryList();
                                    remainingParts.RemoveAt(0);
                                    downcastedDirectory.Expanded = true;

                                    // With one directory part, e.g. "C:\Users", the walk stops
                                    // here and this directory is reported as found.
                                    if (!remainingParts.Any())
                                    {
                                        actionUponFound?.Invoke(downcastedDirectory);
                                        break;
                                    }

                                    // Hands the shrunken list to the recursive step, which removes
                                    // further parts as it descends.
                                    await TraverseDirectories(downcastedDirectory, remainingParts, actionUponFound);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prerequisite: Call to this method would be made during a ChDir.
        /// 
        /// This method is a recursive method for finding/expanding directories in a tree. 
        /// This method recursively checks directories for command directories as defined by the parameter <paramref name="remainingParts"/> and expands them.
        /// </summary>
        /// <param name="parent">Current windows directory being examined.</param>
        /// <param name="remainingParts">Remaining parts of the path that need to be examined.</param>
        /// <param name="actionUponFound">Action that will occur when the directory is found.</param>
        /// <returns>An async task.</returns>
        public async Task TraverseDirectories(WindowsDirectory parent, List<string> remainingParts, Action<WindowsDirectory> actionUponFound)
        {
            // Recursive step: finds the directory in parent named by the first remaining part, expands
            // it, and recurses until the parts run out.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // With no parts left nothing is expanded and nothing is invoked.
            if (remainingParts.Any())
            {
                // Bandaid fix.
                if (parent.Directories.Any() && parent.Directories.First() is DummyDirectory)
                {
                    // Loads real children in place of the placeholder before matching against
                    // them.
                    await parent.RefreshDirectoryList();
                }

                foreach (var internalDirectory in parent.Directories)
                {
                    if (internalDirectory is WindowsDirectory)
                    {
                        var downcastedDirectory = internalDirectory as WindowsDirectory;

                        if (remainingParts.Any() && downcastedDirectory.Name == remainingParts.First())
                        {
                            // We've found the next thing. Its part is dropped, so the deeper
                            // call looks for the part after it.
                            await downcastedDirectory.RefreshDirectoryList();
                            remainingParts.RemoveAt(0);
                            downcastedDirectory.Expanded = true;
             
                            if (remainingParts.Any())
                            {
                                // The recursion gets the same list, not a copy, so parts removed
                                // below are gone here too.
                                await TraverseDirectories(downcastedDirectory, remainingParts, actionUponFound);

                                // Parts still left after the recursion means the deeper call did
                                // not find the next one; one more is dropped here.
                                if (remainingParts.Any())
                                {
                                    remainingParts.RemoveAt(0);

                                    // When one part is left, this directory is reported as found.
                                    if (remainingParts.Count() == 1)
                                    {
                                        actionUponFound?.Invoke(downcastedDirectory);
                                        break;
                                    }

                                    // Keeps scanning siblings against the now shorter list.
                                    continue;
                                }

                                // The deeper call has reported the last directory.
                                break;
                            }
                            else
                            {
                                // This will be the last part of the method.
                                actionUponFound?.Invoke(downcastedDirectory);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the drive nodes; the tree walk expects each entry to be a WindowsDrive.
        /// </summary>
        private ObservableCollection<IWindowsFileSystemObject> _drives { get; set; }
        
        public ObservableCollection<IWindowsFileSystemObject> Drives
        {
            get { return _drives; }
            // Replacing the list raises "Drives" so the tree rebinds to the new collection.
            set
            {
                _drives = value;
                RaisePropertyChanged("Drives");
            }
        }
    }
}
