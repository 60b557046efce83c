using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Indexes files on fixed, ready drives and raises them in batches. Dispose drops this
    /// instance's handlers.
    /// </summary>
    public class ExplorePc : IExplorePc, IDisposable
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(ExplorePc).FullName);

        private Guid Id = Guid.NewGuid();
        private readonly INativeFileOperations _nativeFileOperations;
        private bool _forceStopEventIsThrown = false;

        public ExplorePc(INativeFileOperations nativeFileOperations)
        {
            _nativeFileOperations = nativeFileOperations;
        }

        public void Dispose()
        {
            Domain.AnnounceDeath(Id);
        }

        public async Task IndexFilesOnPc()
        {
            TaskbarUtil.SetTaskbarIndeterminateProgressbar();

            // Clears earlier stop handlers and an earlier run's stop, so only this run's flag reacts
            // to a stop.
            _forceStopEventIsThrown = false;
            Domain.ResetHandlers<ApplicationForceStopDiscoveringEvent>();
            Domain.Register<ApplicationForceStopDiscoveringEvent>(Id, forceStop =>
            {
                logger.Info($"Force stop of exploring harddrives");
                _forceStopEventIsThrown = true;
            });

            Domain.Raise(new ApplicationStartDiscoveringEvent());

            var drives = Environment.GetLogicalDrives();

            // Handles all drives at once, with parallelism equal to the drive count.
            await drives.ForEachAsync(drives.Count(), async driveRoot =>
            {
                DriveInfo drive = new DriveInfo(driveRoot);
                if (drive.IsReady == true && drive.DriveType == DriveType.Fixed)
                {
                    // Case-insensitive set, so the same folder in different case is walked once.
                    HashSet<string> paths = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                    await WalkDirectoryTree(driveRoot, paths);
                    // The drive root too, so the files directly in it are indexed.
                    paths.Add(driveRoot);

                    List<string> fileNames = new List<string>();
                    // Parallelism of 1 keeps the shared fileNames list from being changed
                    // concurrently within one drive.
                    await paths.ForEachAsync(1, async path =>
                    {
                        // After a stop, the remaining paths are skipped.
                        if (_forceStopEventIsThrown)
                            return;

                        string[] files = null;
                        try
                        {
                            files = _nativeFileOperations.GetFiles(path);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            logger.Error($"UnauthorizedAccessException", ex);
                        }
                        catch (DirectoryNotFoundException ex)
                        {
                            logger.Error($"DirectoryNotFoundException", ex);
                        }
                        catch (Exception ex)
                        {
                            // Any other error is logged too, so one unreadable folder never stops
                            // the whole scan.
                            logger.Error($"DirectoryNotFoundException",  ex);
                        }

                        if (files != null)
                        {
                            foreach (var file in files)
                            {
                                // A file that can't be opened (gone, too long a path, a dangling
                                // link) resolves to empty and is kept under its own path, since an
                                // empty path makes the whole batch fail.
                                var pathToAdd = await _nativeFileOperations.ResolvePathAsync(file);
                                fileNames.Add(string.IsNullOrEmpty(pathToAdd) ? file : pathToAdd);
                            }

                            // Files are flushed in batches of more than 10000 to bound memory.
                            if (fileNames.Count > 10000)
                            {
                                Domain.Raise(new ApplicationIsDiscoveredEvent() { Number = fileNames.Count, Path = fileNames.ToArray() });
                                fileNames.Clear();

                                // Returning ends this path's work; the remaining paths see the
                                // stop before they start.
                                if (_forceStopEventIsThrown)
                                    return;
                            }
                        }
                    });

                    // Raises the leftover files, which may be an empty batch.
                    Domain.Raise(new ApplicationIsDiscoveredEvent() { Number = fileNames.Count, Path = fileNames.ToArray() });
                    paths.Clear();
                    fileNames.Clear();
                }
            });

            Domain.Raise(new ApplicationStopDiscoveringEvent());
            TaskbarUtil.SetTaskbarNoProgressbar();
        }

        /// <summary>
        /// Recursively adds every reachable subdirectory to paths, until a stop. The root itself is
        /// not added here; IndexFilesOnPc adds the drive root.
        /// </summary>
        private async Task WalkDirectoryTree(string path, HashSet<string> paths)
        {
            bool hasSubdirectories;

            // After a stop, no further folders are walked.
            if (_forceStopEventIsThrown)
                return;

            try
            {
                hasSubdirectories = _nativeFileOperations.HasSubDirectory(path);
            }
            catch
            {
                // A folder whose children cannot be checked is skipped silently.
                return;
            }

            if (hasSubdirectories)
            {
                foreach (var dir in _nativeFileOperations.GetSubDirectories(path))
                {
                    try
                    {
                        await WalkDirectoryTree(dir, paths);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("AccessException", ex);
                    }

                    // Added even when walking it failed, so its files are still listed.
                    paths.Add(dir);
                }
            }
        }
    }
}
