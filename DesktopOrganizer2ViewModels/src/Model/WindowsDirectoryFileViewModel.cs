/*
 * Backs a file browser pane: it lists a folder, a network server's shares or the attached drives,
 * and keeps that listing current. ChDirAsync is the entry point for navigation. It resolves the
 * input, records the folder being left in a history stack, replaces the FileSystemWatcher and
 * fills _fileSystemObjects, which FilesystemObjects hands out as a fresh collection on each read.
 * Watcher callbacks raise DirectoryChangedEvent through Domain. The handler registered in the
 * constructor applies that event on the UI dispatcher, and OrderFiles then schedules one full
 * reload 300 ms later. Copy and cut queues and the history are kept in sets and a stack that
 * bindings read as snapshots.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Comparers;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using NSubstitute;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Timer = System.Timers.Timer;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class WindowsDirectoryFileViewModel : DesktopOrganizerViewModelBase
    {
        /// <summary>
        /// Cancelled and replaced by a new source on each navigation; its token is passed only to
        /// the task started at the end of ChDirInternalAsync.
        /// </summary>
        private CancellationTokenSource FileWatchCancellation = new CancellationTokenSource();
        /// <summary>
        /// Delay in milliseconds between a batched listing change and the full reload that
        /// OrderFiles schedules when delayUIUpdate is set.
        /// </summary>
        private const int _fileObjectUpdateInterval = 300;
        /// <summary>
        /// Items queued for copy, and below them items queued for cut. The comparer given in the
        /// constructor decides what counts as a duplicate, so adding an equal item again still
        /// leaves one entry.
        /// </summary>
        private readonly HashSet<IWindowsFileSystemObject> _toCopy;
        private readonly HashSet<IWindowsFileSystemObject> _toCut;
        /// <summary>
        /// Marker value, not a real path. ChDirInternalAsync compares input with it to select the
        /// drives view, and ShowAvailableDrivesAsync stores it as CurrentDirectory.
        /// </summary>
        public const string DriveView = "****//****Drives!";
        /// <summary>
        /// Null while no reload is pending. OrderFiles creates it and the Elapsed handler clears
        /// it, which is how a burst of changes shares one reload.
        /// </summary>
        private Timer _updateFileObjectsTimer;
        private readonly WindowsFilesystemFactory _fileObjectFactory;
        private bool _navigating;
        /// <summary>
        /// Resolves each subfolder path while a folder is listed; a subfolder whose result is null
        /// or empty is left out.
        /// </summary>
        private readonly INativeFileOperations _testForValidHandle;
        private FileSystemWatcher _watch;
        private readonly INetworkInformation _networkInfo;
        /// <summary>
        /// Turns the typed input into directory info. A null result sends ChDirInternalAsync to the
        /// share or drive-view branches.
        /// </summary>
        private readonly IPathTransformer _pathTransformer;
        /// <summary>
        /// Folders left, newest on top; AddToHistory keeps adjacent entries distinct.
        /// </summary>
        private Stack<IWindowsFileSystemObject> _history;

        /// <summary>
        /// The current listing. Navigation, ordering and the drives view replace it as a whole;
        /// only the DirectoryChangedEvent handler edits it in place, on the UI dispatcher.
        /// </summary>
        private HashSet<IWindowsFileSystemObject> _fileSystemObjects;

        #region Constructor

        public WindowsDirectoryFileViewModel()
        {
            _fileSystemObjects = new HashSet<IWindowsFileSystemObject>(new IWindowsFileSystemObjectIEqualityComparer());
            _toCopy = new HashSet<IWindowsFileSystemObject>(new IWindowsFileSystemObjectIEqualityComparer());
            _toCut = new HashSet<IWindowsFileSystemObject>(new IWindowsFileSystemObjectIEqualityComparer());
            _history = new Stack<IWindowsFileSystemObject>();

            // Outside the designer the services come from the container. In design mode they are
            // NSubstitute fakes, and the network fake answers any server name with the JSON of an
            // empty share list, so the share branch has something to parse.
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                _testForValidHandle = Ioc.resolver.GetInstance<INativeFileOperations>();
                _networkInfo = Ioc.resolver.GetInstance<INetworkInformation>();
                _pathTransformer = Ioc.resolver.GetInstance<IPathTransformer>();
                _fileObjectFactory = Ioc.resolver.GetInstance<WindowsFilesystemFactory>();
            }
            else
            {
                _testForValidHandle = Substitute.For<INativeFileOperations>();
                _networkInfo = Substitute.For<INetworkInformation>();
                _pathTransformer = Substitute.For<IPathTransformer>();

                var shares = new NetworkShareInfo()
                {
                    Shares = new List<Share>().ToArray()
                };

                var response = JsonConvert.SerializeObject(shares);

                _networkInfo.ListNetworkShares(Arg.Any<string>()).Returns(response);
            }

            
                // Handlers are registered under this instance's Id. A drive change triggers a
                // reload only while the drives view is shown.
                Domain.Register<ApplicationWindowsDriveMutationEvent>(Id, async mutation =>
                {
                    if (!string.IsNullOrEmpty(CurrentDirectory)  
                        && CurrentView == CurrentViewType.ShowDrives)
                    {
                        await ShowAvailableDrivesAsync();
                    }
                });

                Domain.Register<ForceFilesystemRefreshEvent>(Id, refresh => { ForceRedrawOfFilesystemObjects(); });

                // The listing is changed on the UI dispatcher, and only when the event names the
                // folder shown now, so events raised for a folder already left are dropped.
                Domain.Register<DirectoryChangedEvent>(Id, mutation =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(()=>
                    {
                        if (mutation.CurrentPath == CurrentDirectory)
                        {
                        foreach (var added in mutation.Added)
                            _fileSystemObjects.Add(added);

                        // Removal matches on FullPath rather than on the set's comparer, because
                        // the deleted items are new objects carrying fresh Guids.
                        foreach (var deleted in mutation.Deleted)
                            _fileSystemObjects.RemoveWhere(x => x.FullPath == deleted.FullPath);

                        // A rename removes the entry at the old path and adds the new object.
                        foreach (var rename in mutation.Renamed)
                        {
                            _fileSystemObjects.RemoveWhere(x => x.FullPath == rename.Key.FullPath);
                            _fileSystemObjects.Add(rename.Value);
                        }

                        // With delayUIUpdate set, this only starts the timer, so the change shows
                        // after the full reload about 300 ms later. Further events within that
                        // time reuse the same timer. Example: three files created within 100 ms
                        // give three set edits but one reload.
                        OrderFiles(_fileSystemObjects, true);
                    }
                    });
                    
                });
            }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// We use this to ensure the viewmodel has the correct properties bound for manipulating
        /// the viewmodel data.
        /// 
        /// FilesystemObjects - handles the directory listing
        /// </summary>
        public CurrentViewType CurrentView
        {
            get
            {
                if (FilesystemObjects.Any())
                {
                    // if the root is a directory, return that, otherwise we are looking at another root section such as ThisPC
                    if (FilesystemObjects.First().GetType() != typeof (WindowsDrive))
                        return CurrentViewType.ShowDirectories;

                    return CurrentViewType.ShowDrives;
                }

                // An empty listing, such as an empty folder or a server with no shares, counts as
                // the directories view.
                return CurrentViewType.ShowDirectories;
            }
        }

        public bool Navigating
        {
            get { return _navigating; }
            private set { _navigating = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Rebuilds the set with directories first, then network shares, then files, each group
        /// sorted by FullPath; objects of any other type, such as drives, are dropped. The result
        /// replaces _fileSystemObjects. A non-empty contains keeps only names holding that text,
        /// ignoring case: with "rep", "Report.txt" stays and "notes.txt" goes.
        /// </summary>
        private void OrderFiles(HashSet<IWindowsFileSystemObject> fileSystemObjects, bool delayUIUpdate = false, string contains = "")
        {
            var directories = fileSystemObjects.Where(x => x.GetType() == typeof (WindowsDirectory)).OrderBy(x => x.FullPath);
            var files = fileSystemObjects.Where(x => x.GetType() == typeof (WindowsFile)).OrderBy(x => x.FullPath);
            var shares = fileSystemObjects.Where(x => x.GetType() == typeof (WindowsNetworkShare)).OrderBy(x => x.FullPath);

            fileSystemObjects = new HashSet<IWindowsFileSystemObject>(directories, new IWindowsFileSystemObjectIEqualityComparer());

            foreach (var share in shares)
                fileSystemObjects.Add(share);

            foreach (var file in files)
                fileSystemObjects.Add(file);

            if (!string.IsNullOrEmpty(contains))
            {
                fileSystemObjects = new HashSet<IWindowsFileSystemObject>(
                    fileSystemObjects.Where(
                        x => x.Name.ToLower().Contains(contains.ToLower())), 
                        new IWindowsFileSystemObjectIEqualityComparer());
            }

            _fileSystemObjects = fileSystemObjects;

            // Without delay, bindings are told at once and no reload is scheduled.
            if (!delayUIUpdate)
            {
                RaisePropertyChanged("FilesystemObjects");
                return;
            }

            // The null check lets only one timer exist at a time; it fires once, and the Elapsed
            // handler clears the field once its reload has finished.
            if (_updateFileObjectsTimer == null)
            {
                _updateFileObjectsTimer = new Timer(_fileObjectUpdateInterval) { AutoReset = false };
                _updateFileObjectsTimer.Elapsed += _updateFileObjectsTimer_Elapsed;
                _updateFileObjectsTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a timer thread. It reloads the whole current directory, and only after that
        /// stops the timer and clears it, so further OrderFiles calls during the reload do not
        /// start a second timer. A reload that fails, such as on a folder no longer readable, is
        /// shown as a toast.
        /// </summary>
        private async void _updateFileObjectsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Reloads whatever CurrentDirectory is when the timer fires, which may differ from the
            // folder whose change started the timer.
            if (_updateFileObjectsTimer != null)
            {
                try
                {
                    await ChDirAsync(CurrentDirectory);
                }
                catch (Exception ex)
                {
                    Domain.Raise(new ToasterNotificationEvent
                    {
                        Text = ex.Message,
                    });
                }

                _updateFileObjectsTimer.Stop();
                _updateFileObjectsTimer = null;
            }
        }

        /// <summary>
        /// The finalizer releases only the last watcher; earlier watchers are disposed during
        /// navigation.
        /// </summary>
        ~WindowsDirectoryFileViewModel()
        {
            if (_watch != null)
                _watch.Dispose();
        }

        /// <summary>
        /// Empties the copy queue and tells bindings to re-read ToCopy.
        /// </summary>
        public void QueueCopyClear()
        {
            _toCopy.Clear();
            RaisePropertyChanged("ToCopy");
        }

        /// <summary>
        /// Adding an item the comparer finds equal to a queued one leaves the queue unchanged, but
        /// PropertyChanged is still raised.
        /// </summary>
        public void QueueToCopy(IWindowsFileSystemObject item)
        {
            if (item == null) throw new ArgumentNullException("item");
            _toCopy.Add(item);
            RaisePropertyChanged("ToCopy");
        }

        /// <summary>
        /// Compares only with the newest entry, by exact, case-sensitive path. Example: adding
        /// C:\A, C:\A, C:\B, C:\A leaves three entries, C:\A, C:\B, C:\A from newest, since only
        /// adjacent repeats are skipped.
        /// </summary>
        public void AddToHistory(IWindowsFileSystemObject historicalLocation)
        {
            if (historicalLocation == null) throw new ArgumentNullException("historicalLocation");

            if (_history.Any())
            {
                if (!string.Equals(historicalLocation.FullPath, _history.First().FullPath))
                {
                    _history.Push(historicalLocation);
                }
            }
            else
            {
                _history.Push(historicalLocation);
            }
        }

        /// <summary>
        /// Removes up to the two newest entries, each step only if the stack is not empty; on an
        /// empty stack nothing happens.
        /// </summary>
        public void HistoryStackPop()
        {
            if (_history.Any())
                _history.Pop();

            if (_history.Any())
                _history.Pop();
        }

        /// <summary>
        /// Each read copies the stack into a new collection, newest first, so callers get a
        /// snapshot that later pushes or pops do not alter.
        /// </summary>
        public ObservableCollection<IWindowsFileSystemObject> History
        {
            get { return new ObservableCollection<IWindowsFileSystemObject>(_history); }
        }

        /// <summary>
        /// Snapshot of the copy queue, in the set's enumeration order; the cut queue below works
        /// the same way.
        /// </summary>
        public ObservableCollection<IWindowsFileSystemObject> ToCopy
        {
            get { return new ObservableCollection<IWindowsFileSystemObject>(_toCopy); }
        }

        public void QueueCutClear()
        {
            _toCut.Clear();
            RaisePropertyChanged("ToCut");
        }

        public void QueueToCut(IWindowsFileSystemObject item)
        {
            if (item == null) throw new ArgumentNullException("item");
            _toCut.Add(item);
            RaisePropertyChanged("ToCut");
        }

        public ObservableCollection<IWindowsFileSystemObject> ToCut
        {
            get { return new ObservableCollection<IWindowsFileSystemObject>(_toCut); }
        }


        /// <summary>
        /// Reloads the folder shown by navigating to it again. ChDirInternalAsync records no
        /// history when the path is unchanged.
        /// </summary>
        public async Task RefreshAsync()
        {
            await ChDirAsync(CurrentDirectory);
        }

        public void RenameItem()
        {
            var editedItem = _fileSystemObjects.Where(x => x.IsEditing).First();
        }

        /// <summary>
        /// Only raises ForceFilesystemRenameEvent with the given Id; nothing in the listing changes
        /// here.
        /// </summary>
        public void StartEdit(Guid id)
        {
            Domain.Raise(new ForceFilesystemRenameEvent
            {
                Id = id
            });
        }

        /// <summary>
        /// Ends editing on the first item flagged IsEditing by resetting its next action to None.
        /// </summary>
        public void StopEditing()
        {
            var editedItem = _fileSystemObjects.Where(x => x.IsEditing).First();

            if (editedItem != null)
            {
                editedItem.SetNextAction(FileNextAction.None);
            }
        }

        /// <summary>
        /// Navigating is set to true before the change and reset afterwards, on success, failure
        /// and an exception from the inner call, which still reaches the caller.
        /// </summary>
        public async Task<bool> ChDirAsync(string directory)
        {
            Navigating = true;
            RaisePropertyChanged("Navigating");

            try
            {
                return await ChDirInternalAsync(directory);
            }
            finally
            {
                Navigating = false;
                RaisePropertyChanged("Navigating");
            }
        }

        /// <summary>
        /// We have the ability to change / view directories in a number of ways.
        /// 
        /// 1.) Supplying a path which exists
        /// 2.) Supplying a network identifier (\\foo\$share$) or a Windows mapped drive name (T:\)
        /// 3.) Supplying the literal text found in DriveView, this lets us self reference to view drives attached
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        private async Task<bool> ChDirInternalAsync(string directory)
        {
            // Null or empty input returns false before any state changes.
            if (string.IsNullOrEmpty(directory))
                return false;

                var actualCurrentDir = await _pathTransformer.TryGetDirectoryInfoAsync(directory);

                // The folder being left is recorded before anything else changes, so it is still
                // recorded even if the new path then fails. Listing the same folder again (refresh,
                // filter, watcher) leaves nothing, so Back does not go to the folder shown.
                if (!string.IsNullOrEmpty(CurrentDirectory) && CurrentDirectory != (actualCurrentDir?.FullName ?? directory))
                    AddToHistory(_fileObjectFactory.Produce(CurrentDirectory));

                // The previous token is cancelled and a new source is made, so each navigation has
                // its own token.
                FileWatchCancellation.Cancel(false);

                FileWatchCancellation = new CancellationTokenSource();

                // The old watcher's handlers are removed and the watcher released first, so events
                // from the folder being left no longer reach this view model.
                if (_watch != null)
                {
                    _watch.Created -= _watch_Created;
                    _watch.Deleted -= _watch_Deleted;
                    _watch.Renamed -= _watch_Renamed;
                    _watch.Dispose();
                }

                // Test for an input that is a network share path
                if (actualCurrentDir == null && directory != DriveView)
                {
                    // Input that is neither a resolvable folder nor DriveView is tried as a server
                    // name, and its share list arrives as JSON. No watcher is created in this
                    // branch, so a share listing is not watched.
                    var netInfo = JsonConvert.DeserializeObject<NetworkShareInfo>(_networkInfo.ListNetworkShares(directory));

                    // An ErrorCode of zero means success. The shares take the place of the folder
                    // shown before.
                    if (netInfo.ErrorCode == 0)
                    {
                        CurrentDirectory = directory;
                        _fileSystemObjects.Clear();

                        foreach (Share share in netInfo.Shares)
                        {
                            _fileSystemObjects.Add(new WindowsNetworkShare(Guid.NewGuid(), share.shi502_path, share.shi502_netname));
                        }

                        OrderFiles(_fileSystemObjects);
                    }
                    else
                    {
                        Domain.Raise(new MessageBoxEvent
                        {
                            Title = TextProvider.WindowTitle,
                            Message = TextProvider.ExceptionWhileAccessingFilePleaseCheckPermissions,
                        });
                        // On failure, CurrentDirectory and the listing keep their old values,
                        // though the old watcher has already been released above.
                        return false;
                    }

                    return true;
                }
                
                // The drives view only records DriveView as the current directory;
                // ShowAvailableDrivesAsync fills the drive list itself.
                if (actualCurrentDir == null && directory == DriveView)
                {
                    CurrentDirectory = directory;
                    return true;
                }

                // A resolved folder that does not exist returns false with CurrentDirectory
                // unchanged.
                if (!actualCurrentDir.Exists)
                    return false;

                // If creating the watcher throws, the error is shown as a toast, false is
                // returned, and the previous folder stays current.
                try
                {
                    _watch = new FileSystemWatcher(actualCurrentDir.FullName) { EnableRaisingEvents = true };
                    _watch.Created += _watch_Created;
                    _watch.Deleted += _watch_Deleted;
                    _watch.Renamed += _watch_Renamed;
                }
                catch (Exception ex)
                {
                    Domain.Raise(new ToasterNotificationEvent
                    {
                        Text = ex.Message,
                    });
                    return false;
                }

                // CurrentDirectory takes the resolved full name, so later comparisons with watcher
                // events and history use that form.
                CurrentDirectory = actualCurrentDir.FullName;

                var dirs = await DirectoryIoAsync.EnumerateDirectoriesAsync(CurrentDirectory);
                var files = await DirectoryIoAsync.GetFilesAsync(CurrentDirectory);
                var fileSystemObjects = new HashSet<IWindowsFileSystemObject>(new IWindowsFileSystemObjectIEqualityComparer());

                // Subfolders are kept only when the native resolve returns a non-empty path; files
                // are kept unless PathHelper reports them as symbolic.
                foreach (var directoryPath in dirs)
                {
                    var valid = await _testForValidHandle.ResolvePathAsync(directoryPath);

                    if (!string.IsNullOrEmpty(valid))
                        fileSystemObjects.Add(_fileObjectFactory.Produce<WindowsDirectory>(directoryPath));
                }

                foreach (var filePath in files)
                {
                    if (!PathHelper.IsSymbolic(filePath))
                        fileSystemObjects.Add(_fileObjectFactory.Produce<WindowsFile>(filePath));
                }

                // Without delay, OrderFiles raises the change at once and schedules no reload.
                OrderFiles(fileSystemObjects);

                _fileSystemObjects = fileSystemObjects;

                ForceRedrawOfFilesystemObjects();

                Task.Factory.StartNew(() =>
                {
                }, FileWatchCancellation.Token);

                return true;
        }

        void _watch_Renamed(object sender, RenamedEventArgs e)
        {
            // If the new path exists neither as a file nor as a folder, nothing is raised.
            if (!File.Exists(e.FullPath) && !Directory.Exists(e.FullPath))
                return;

            // CurrentPath is the folder shown when the watcher event arrives. The handler applies
            // the change only if that folder is still shown when it runs on the dispatcher.
            var mutation = new DirectoryChangedEvent
            {
                CurrentPath = CurrentDirectory,
            };

            // If the old path is not listed, the rename is reported as an addition. The listing is
            // read on the UI dispatcher, where the watcher's changes are applied to it.
            var oldEntry = System.Windows.Application.Current.Dispatcher.Invoke(() => _fileSystemObjects.Where(x => x.FullPath == e.OldFullPath).FirstOrDefault());

            if (PathHelper.IsDirectory(e.FullPath))
            {
                if (oldEntry != null)
                {
                    mutation.Renamed.Add(oldEntry, new WindowsDirectory(Guid.NewGuid(), e.FullPath, new List<WindowsDirectory>()));
                }
                else
                {
                    mutation.Added.Add(new WindowsDirectory(Guid.NewGuid(), e.FullPath, new List<WindowsDirectory>()));
                }
            }
            else
            {
                if (oldEntry != null)
                {
                    mutation.Renamed.Add(oldEntry, new WindowsFile(Guid.NewGuid(), e.FullPath));
                }
                else
                {
                    mutation.Added.Add(new WindowsFile(Guid.NewGuid(), e.FullPath));
                }
            }

            Domain.Raise(mutation);
        }

        /// <summary>
        /// The path is gone and cannot be checked for being a folder, so it is sent as a
        /// WindowsFile. The handler removes any entry with that FullPath whatever its type.
        /// </summary>
        void _watch_Deleted(object sender, FileSystemEventArgs e)
        {
            Domain.Raise(new DirectoryChangedEvent
            {
                CurrentPath = CurrentDirectory,
                Deleted = 
                { 
                    new WindowsFile(Guid.NewGuid(), e.FullPath),
                }
            });
        }

        void _watch_Created(object sender, FileSystemEventArgs e)
        {
            // Symbolic entries are skipped, in line with the listing, which leaves symbolic files
            // out.
            if (PathHelper.IsSymbolic(e.FullPath))
                return;

            var mutation = new DirectoryChangedEvent
            {
                CurrentPath = CurrentDirectory,
            };

            if (PathHelper.IsDirectory(e.FullPath))
            {
                mutation.Added.Add(new WindowsDirectory(Guid.NewGuid(), e.FullPath, new List<WindowsDirectory>()));
            }
            else
            {
                mutation.Added.Add(new WindowsFile(Guid.NewGuid(), e.FullPath));
            }

            Domain.Raise(mutation);
        }

        /// <summary>
        /// Resets the next action of every listed item to None.
        /// </summary>
        public void UnsetFocus()
        {
            foreach (var item in _fileSystemObjects)
                item.SetNextAction(FileNextAction.None);
        }

        /// <summary>
        /// Every item whose FullPath equals the text exactly gets Focusing; the others keep their
        /// current action.
        /// </summary>
        public void SetFocus(string fullPath)
        {
            foreach (var item in _fileSystemObjects)
                if (item.FullPath == fullPath)
                    item.SetNextAction(FileNextAction.Focusing);
        }

        public string CurrentDirectory { get; private set; }

        /// <summary>
        /// Only tells bindings to re-read FilesystemObjects; the set itself is unchanged.
        /// </summary>
        public void ForceRedrawOfFilesystemObjects()
        {
            RaisePropertyChanged("FilesystemObjects");
        }

        /// <summary>
        /// Each read builds a new collection from the set, so bindings see a copy, and edits to it
        /// do not reach _fileSystemObjects.
        /// </summary>
        public ObservableCollection<IWindowsFileSystemObject> FilesystemObjects
        {
            get
            {
                return new ObservableCollection<IWindowsFileSystemObject>(_fileSystemObjects);
            }
        }

        /// <summary>
        /// Runs on a pool thread. It sets CurrentDirectory to DriveView, builds one object per
        /// drive from its fixed-up root path, and replaces the listing with them. This set uses the
        /// default comparer, not the one used elsewhere.
        /// </summary>
        public async Task ShowAvailableDrivesAsync()
        {
            await Task.Run(() =>
            {
                CurrentDirectory = DriveView;

                var driveDetail = new List<IWindowsFileSystemObject>();

                foreach (var drive in DriveInfo.GetDrives())
                    driveDetail.Add(_fileObjectFactory.Produce(PathHelper.FixDrivePath(drive.Name)));

                _fileSystemObjects = new HashSet<IWindowsFileSystemObject>(driveDetail);
                RaisePropertyChanged("FilesystemObjects");
            });
        }

        /// <summary>
        /// Acts only in the directories view: the folder is reloaded, then OrderFiles keeps names
        /// containing text, ignoring case, and raises the change at once. Example: text "doc" keeps
        /// "Docs" and "mydoc.txt". In the drives view the call does nothing.
        /// </summary>
        public async Task Filter(string text)
        {
            if (CurrentView == CurrentViewType.ShowDirectories)
            {
                await ChDirAsync(CurrentDirectory);
                OrderFiles(_fileSystemObjects, false, text);
            }
        }

        #endregion Methods
    }
}
