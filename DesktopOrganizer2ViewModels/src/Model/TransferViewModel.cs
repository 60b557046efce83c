/*
 * Backs a two-pane transfer screen, with a local Windows folder on one side and a remote POSIX
 * directory reached through an IConnectionInfo on the other. Navigation methods set
 * CurrentLocalDirectory and CurrentRemoteDirectory, and their setters recompute which up and home
 * buttons are enabled and raise change notifications for binding. Uploads and downloads expand
 * selected folders into flat lists of entries, create the matching directories on the target side,
 * then pass single files through a queue that skips paths already queued and drops each item once
 * its transfer finishes. Most remote actions first check HasActiveConnection and return quietly
 * when there is none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using log4net;
using NSubstitute;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Fake;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DataModels.Comparers;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class TransferViewModel : DesktopOrganizerViewModelBase, IHasConnection
    {
        #region Fields

        /// <summary>
        /// Marker value stored in CurrentLocalDirectory to mean the drive list is shown instead of
        /// a folder; the setter accepts it even when Directory.Exists rejects it.
        /// </summary>
        private const string _driveView = "****//****Drives!";
        private IRepository<ConnectionInfoAbstract> _connectionRepository;
        private WindowsFilesystemFactory _windowsFilesystemFactory;
        private PosixFilesystemFactory _factory;
        private static readonly ILog logger = LogManager.GetLogger(typeof(TransferViewModel).FullName);
        private bool _busy;
        private TransferFocus _transferFocus;
        /// <summary>
        /// Items waiting for or in download; the comparer keeps one entry per object, and
        /// InternalDownloadAsync additionally skips any item whose FullPath is already here.
        /// </summary>
        private HashSet<IGenericFileSystemObject> _downloadQueue = new HashSet<IGenericFileSystemObject>(new IGenericFileSystemObjectEqualityComparer());
        /// <summary>
        /// Upload counterpart of _downloadQueue, filled and drained by the private UploadAsync.
        /// </summary>
        private HashSet<IWindowsFileSystemObject> _uploadQueue = new HashSet<IWindowsFileSystemObject>(new IWindowsFileSystemObjectIEqualityComparer());
        private bool _upDownloadPaneVisible;
        private bool _moveUpEnabled;
        private bool _homeEnabled;
        private bool _remoteMoveUpEnabled;
        private bool _remoteHomeEnabled;
        private bool _detailsVisible;
        private IPosixSystemObject _currentRemoteDirectory;
        private IConnectionInfo _connection;
        private bool _canDownload;
        private bool _canUpload;
        /// <summary>
        /// Row heights for the collapsed details area at runtime: 0 for details and 30 for the
        /// master row; ToggleDetailsExpander restores these when details are hidden.
        /// </summary>
        public GridLength INITIALDETAILHEIGHT = new GridLength(0);
        public GridLength INITIALMASTERDETAILHEIGHT = new GridLength(30);
        /// <summary>
        /// Design-time heights, giving the designer a 200 pixel master row.
        /// </summary>
        public GridLength DESIGNINITIALDETAILHEIGHT = new GridLength(0);
        public GridLength DESIGNINITIALMASTERDETAILHEIGHT = new GridLength(200);

        private IEnumerable<ConnectionInfoAbstract> _connections;
        private SelectedState _buttonState;
        /// <summary>
        /// Starts at the user's Personal folder; the constructor sets the same path again through
        /// ScreenChDir so the button state is computed too.
        /// </summary>
        private string _currentLocalDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        #endregion Fields

        #region Construction

        public TransferViewModel()
        {
            // In the designer a fake repository and an NSubstitute factory stand in for the Ioc
            // lookups, so the view can render without real services.
            if(IsInDesignModeStatic)
            {
                _connectionRepository = new FakeConnectionInfoAbstractRepository();
                _windowsFilesystemFactory = Substitute.For<WindowsFilesystemFactory>(new object[]{ Substitute.For<INativeFileOperations>() });

                DetailsRowHeight = DESIGNINITIALDETAILHEIGHT;
                MasterDetailsRowHeight = DESIGNINITIALMASTERDETAILHEIGHT;
                DetailsVisible = false;
                Busy = false;
            }
            else
            {
                _connectionRepository = Ioc.resolver.GetInstance<IRepository<ConnectionInfoAbstract>>();
                _windowsFilesystemFactory = Ioc.resolver.GetInstance<WindowsFilesystemFactory>();
                _factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();

                DetailsRowHeight = INITIALDETAILHEIGHT;
                MasterDetailsRowHeight = INITIALMASTERDETAILHEIGHT;
                DetailsVisible = false;
            }

            // The repository must already be assigned here, because GetConnectionsList reads it.
            GetConnectionsList();
            ScreenChDir(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            SetButtonState(SelectedState.SelectableFolders);
        }

        #endregion Construction

        /// <summary>
        /// Reloads the stored connections and notifies the view, since Connections has no setter of
        /// its own.
        /// </summary>
        public void GetConnectionsList()
        {
            _connections = _connectionRepository.List();
            RaisePropertyChanged(() => Connections);
        }

        /// <summary>
        /// Plain auto-properties that raise no change event; ToggleDetailsExpander raises the
        /// notifications for them after assigning.
        /// </summary>
        public GridLength DetailsRowHeight
        {
            get;
            set;
        }

        public GridLength MasterDetailsRowHeight
        {
            get;
            set;
        }

        public bool DetailsExpanderIsExpanded
        {
            get;
            set;
        }

        public void RemoteChDir(IPosixSystemObject posixSystemObject)
        {
            CurrentRemoteDirectory = posixSystemObject;
        }

        public void SetConnection(IConnectionInfo connection)
        {
            if(connection == null) throw new ArgumentNullException(nameof(connection));

            Connection = connection;
        }

        public void ScreenChDir(string path)
        {
            if(string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));

            CurrentLocalDirectory = path;
        }

        /// <summary>
        /// Switches the local pane to the drive list by storing the marker value.
        /// </summary>
        public void ShowAvailableDrives()
        {
            CurrentLocalDirectory = _driveView;
        }

        public bool MoveUpEnabled
        {
            get { return _moveUpEnabled; }
            set
            {
                _moveUpEnabled = value;
                RaisePropertyChanged(() => MoveUpEnabled);
            }
        }

        public bool HomeEnabled
        {
            get { return _homeEnabled; }
            set
            {
                _homeEnabled = value;
                RaisePropertyChanged(() => HomeEnabled);
            }
        }

        public bool RemoteMoveUpEnabled
        {
            get { return _remoteMoveUpEnabled; }
            set
            {
                _remoteMoveUpEnabled = value;
                RaisePropertyChanged(() => RemoteMoveUpEnabled);
            }
        }

        public bool RemoteHomeEnabled
        {
            get { return _remoteHomeEnabled; }
            set
            {
                _remoteHomeEnabled = value;
                RaisePropertyChanged(() => RemoteHomeEnabled);
            }
        }

        public bool DetailsVisible
        {
            get { return _detailsVisible; }
            set
            {
                _detailsVisible = value;
                RaisePropertyChanged(() => DetailsVisible);
            }
        }

        /// <summary>
        /// Setting this also starts the working-directory change on an active connection and
        /// recomputes the remote button state, then notifies the view.
        /// </summary>
        public IPosixSystemObject CurrentRemoteDirectory
        {
            get { return _currentRemoteDirectory; }
            private set
            {
                Busy = true;
                _currentRemoteDirectory = value;

                if(HasActiveConnection)
                    Connection.SetWorkingDirectoryAsync(value);

                // At the remote root there is nothing to move up to, so only home stays enabled.
                if(_currentRemoteDirectory?.FullPath == "/")
                    SetRemoteButtonState(SelectedState.SelectableFiles);
                else
                    SetRemoteButtonState(SelectedState.SelectableFolders);

                Busy = false;
                RaisePropertyChanged(() => CurrentRemoteDirectory);
            }
        }

        /// <summary>
        /// An existing path is stored and resets the local buttons to folder navigation; any other
        /// value is logged and ignored, except the drive-list marker, which is stored without
        /// touching the buttons.
        /// </summary>
        public string CurrentLocalDirectory
        {
            get { return _currentLocalDirectory; }
            private set
            {
                if(Directory.Exists(value))
                {
                    _currentLocalDirectory = value;
                    SetButtonState(SelectedState.SelectableFolders);
                    RaisePropertyChanged(() => CurrentLocalDirectory);
                    return;
                }

                logger.Error("Could not access directory " + value);
                // Only the marker gets past a failed existence check; for example a deleted folder
                // path leaves the previous directory in place.
                if(value == _driveView)
                {
                    _currentLocalDirectory = _driveView;
                    RaisePropertyChanged(() => CurrentLocalDirectory);
                }
            }
        }

        public IConnectionInfo Connection
        {
            get { return _connection; }
            private set
            {
                // The cast to ConnectionInfoAbstract is how the handler reaches PropertyChanged;
                // clearing the connection detaches it.
                if(value == null && _connection != null) (_connection as ConnectionInfoAbstract).PropertyChanged -= ConnAbstract_PropertyChanged;

                _connection = value;

                if(_connection != null) (_connection as ConnectionInfoAbstract).PropertyChanged += ConnAbstract_PropertyChanged;

                // HasActiveConnection and CurrentOperations both depend on the connection, so they
                // are announced along with it.
                RaisePropertyChanged(() => HasActiveConnection);
                RaisePropertyChanged(() => Connection);
                RaisePropertyChanged(() => CurrentOperations);
            }
        }

        /// <summary>
        /// Returns false without a connection; otherwise returns whatever ConnectAsync reports.
        /// </summary>
        public async Task<bool> RemoteConnectionConnectAsync()
        {
            if(_connection == null) return false;

            return await _connection.ConnectAsync();
        }

        /// <summary>
        /// Forwards only the connection's CurrentOperations change so the bound operations list
        /// refreshes; other property names are ignored.
        /// </summary>
        private void ConnAbstract_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "CurrentOperations":
                    RaisePropertyChanged(() => CurrentOperations);
                    break;
            }
        }

        /// <summary>
        /// Records whether files are selected locally; CanUpload also requires an active
        /// connection.
        /// </summary>
        public void SetCanUpload(bool hasSelectedFiles)
        {
            _canUpload = hasSelectedFiles;
            RaisePropertyChanged(() => CanUpload);
        }

        public void SetCanDownload(bool hasSelectedFiles)
        {
            _canDownload = hasSelectedFiles;
            RaisePropertyChanged(() => CanDownload);
        }

        /// <summary>
        /// Both the selection flag and an active connection are needed, so a selection made before
        /// connecting leaves this false until a connection is active.
        /// </summary>
        public bool CanDownload
        {
            get { return HasActiveConnection && _canDownload; }
        }

        public bool CanUpload
        {
            get { return HasActiveConnection && _canUpload; }
        }

        /// <summary>
        /// No connection counts as inactive; otherwise the connection's own flag decides.
        /// </summary>
        public bool HasActiveConnection
        {
            get
            {
                if(_connection == null) return false;

                return _connection.ConnectionIsActive;
            }
        }

        public void SetLocalCurrentDirectory(string directory)
        {
            if(string.IsNullOrEmpty(directory)) throw new ArgumentNullException(nameof(directory));

            CurrentLocalDirectory = directory;
        }

        public IEnumerable<ConnectionInfoAbstract> Connections
        {
            get { return _connections; }
        }

        public void SetRemoteCurrentDirectory(IPosixSystemObject posixSystemObject)
        {
            if(posixSystemObject == null) throw new ArgumentNullException(nameof(posixSystemObject));

            CurrentRemoteDirectory = posixSystemObject;
        }

        /// <summary>
        /// Both buttons are reset first and only re-enabled by a matching case, so any other state
        /// leaves them disabled; each enabled button also needs an active connection.
        /// </summary>
        public void SetRemoteButtonState(SelectedState directoryView)
        {
            RemoteMoveUpEnabled = false;
            RemoteHomeEnabled = false;

            switch(directoryView)
            {
                case SelectedState.NotSelected:
                    RemoteMoveUpEnabled = HasActiveConnection;
                    RemoteHomeEnabled = HasActiveConnection;
                    break;
                case SelectedState.SelectableFolders:
                    RemoteMoveUpEnabled = HasActiveConnection;
                    RemoteHomeEnabled = HasActiveConnection;
                    break;
                // Used at the remote root, where only home is offered.
                case SelectedState.SelectableFiles:
                    RemoteHomeEnabled = HasActiveConnection;
                    break;
            }

            RaisePropertyChanged(() => HasActiveConnection);
        }

        public SelectedState ButtonState
        {
            get { return _buttonState; }
        }

        /// <summary>
        /// Local counterpart of SetRemoteButtonState without the connection check; the chosen state
        /// is also kept for ButtonState.
        /// </summary>
        public void SetButtonState(SelectedState buttonState)
        {
            MoveUpEnabled = false;
            HomeEnabled = false;

            switch(buttonState)
            {
                case SelectedState.NotSelected:
                case SelectedState.SelectableFolders:
                    MoveUpEnabled = true;
                    HomeEnabled = true;
                    break;
                case SelectedState.SelectableFiles:
                    HomeEnabled = true;
                    break;
            }

            _buttonState = buttonState;
            RaisePropertyChanged(() => ButtonState);
        }

        /// <summary>
        /// The designer gets three sample operations at 10, 40 and 70 percent progress; at runtime
        /// the connection's live collection is returned, or a new empty one when not connected.
        /// </summary>
        public ObservableCollection<IOperationDescription> CurrentOperations
        {
            get
            {
                if(IsInDesignModeStatic)
                {
                    return new ObservableCollection<IOperationDescription>(new List<IOperationDescription>()
                    {
                        new CancellableConnectionOperation(ConnectionOperationType.Download) { Progress = 10 },
                        new ConnectionOperation(ConnectionOperationType.List) { Progress = 40 },
                        new ConnectionOperation(ConnectionOperationType.Upload){ Progress = 70}
                    });
                }

                if(HasActiveConnection) return Connection.CurrentOperations;

                return new ObservableCollection<IOperationDescription>(new List<IOperationDescription>());
            }
        }

        /// <summary>
        /// Removes the last backslash-separated segment; for example C:\Data\Reports splits into
        /// C:, Data and Reports and becomes C:\Data, while C:\ yields one segment and switches to
        /// the drive list.
        /// </summary>
        public async Task MoveUp()
        {
            await Task.Run(() =>
            {
                var segments = _currentLocalDirectory.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                // Splitting drops the leading empty segments of a UNC path, so its double
                // backslash is put back below; \\server\share\dir becomes \\server\share.
                var isUNCPath = _currentLocalDirectory.StartsWith(@"\\");

                if(segments.Count > 1)
                {
                    segments.RemoveAt(segments.Count - 1);

                    var dir = isUNCPath ? @"\\" + PathHelper.FixDrivePath(String.Join(@"\", segments)) : PathHelper.FixDrivePath(String.Join(@"\", segments));
                    ScreenChDir(dir);
                    SetButtonState(SelectedState.SelectableFolders);
                }
                else
                {
                    ShowAvailableDrives();
                    SetButtonState(SelectedState.SelectableFiles);
                }
            });
        }

        /// <summary>
        /// Removes the last slash-separated segment and rebuilds an absolute path: /home/user/docs
        /// becomes /home/user, /home and / both become /.
        /// </summary>
        public async Task RemoteLevelUpAsync()
        {
            await Task.Run(() =>
            {
                var segments = _currentRemoteDirectory.FullPath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();

                if(segments.Count > 1)
                {
                    segments.RemoveAt(segments.Count - 1);

                    // A new directory object is produced with size 0, the current time and empty
                    // strings for the remaining arguments, and assigned through the setter so the
                    // working directory and buttons follow.
                    CurrentRemoteDirectory = _factory.Produce<PosixDirectory>("/" + String.Join("/", segments), 0, DateTime.Now, "", "");
                }
                else
                {
                    CurrentRemoteDirectory = _factory.Produce<PosixDirectory>("/", 0, DateTime.Now, "", "");
                }
            });
        }

        /// <summary>
        /// Showing details gives the details row the remaining space and fixes the master row at
        /// 200 pixels; hiding them restores the initial heights.
        /// </summary>
        public void ToggleDetailsExpander(bool nextState)
        {
            DetailsVisible = nextState;
            DetailsRowHeight = nextState ? new GridLength(1, GridUnitType.Star) : INITIALDETAILHEIGHT;
            MasterDetailsRowHeight = nextState ? new GridLength(200, GridUnitType.Pixel) : INITIALMASTERDETAILHEIGHT;

            RaisePropertyChanged(() => DetailsVisible);
            RaisePropertyChanged(() => DetailsRowHeight);
            RaisePropertyChanged(() => MasterDetailsRowHeight);
        }

        /// <summary>
        /// Without a connection this returns before the argument check, so a null file only throws
        /// while connected.
        /// </summary>
        public async Task DeleteFileAsync(PosixFile posixFile)
        {
            if(!HasActiveConnection)
                return;

            if(posixFile == null) throw new ArgumentNullException(nameof(posixFile));

            await Connection.DeleteAsync(posixFile);
        }

        /// <summary>
        /// currDir is the remote directory at the time the transfer started and is passed on so
        /// every item maps to the local target the same way.
        /// </summary>
        private async Task InternalDownloadAsync(IEnumerable<IPosixSystemObject> selected, string targetPath, string currDir)
        {
            var newDownloadQueue = new List<IPosixSystemObject>();
            foreach(var item in selected)
            {
                // Paths already queued are skipped, so selecting the same file twice while it is
                // still downloading starts it once.
                if(!_downloadQueue.Any(x => x.FullPath == item.FullPath))
                    newDownloadQueue.Add(item);
            }

            // When every item was already queued, neither the queue nor the pane visibility
            // changes.
            if(!newDownloadQueue.Any()) return;

            foreach(var item in newDownloadQueue)
            {
                _downloadQueue.Add(item);
            }

            _upDownloadPaneVisible = true;
            RaisePropertyChanged(() => DownloadQueue);
            RaisePropertyChanged(() => UpDownloadPaneVisible);

            await newDownloadQueue.ForEachAsync(1, async item =>
            {
                // The local target keeps the path relative to the remote directory the download
                // was started in, so browsing elsewhere meanwhile does not move the later items.
                await Connection.DownloadAsync(item.FullPath, PathHelper.TranslateRemoteToDownloadPath(item.FullPath, targetPath, currDir));
                // Each finished item is removed and DownloadQueue is re-raised, so the view
                // re-reads the remaining items.
                _downloadQueue.Remove(item);
                RaisePropertyChanged(() => DownloadQueue);
                RaisePropertyChanged(() => UpDownloadPaneVisible);
            });
        }

        /// <summary>
        /// Same queueing rules as InternalDownloadAsync, applied to local items going to the remote
        /// side.
        /// </summary>
        private async Task UploadAsync(IEnumerable<IWindowsFileSystemObject> selected, string basePath, string currDir)
        {
            var newUploadQueue = new List<IWindowsFileSystemObject>();
            foreach(var item in selected)
            {
                if(!_uploadQueue.Any(x => x.FullPath == item.FullPath))
                    newUploadQueue.Add(item);
            }

            if(!newUploadQueue.Any()) return;

            foreach(var item in newUploadQueue)
            {
                _uploadQueue.Add(item);
            }

            _upDownloadPaneVisible = true;
            RaisePropertyChanged(() => UploadQueue);
            RaisePropertyChanged(() => UpDownloadPaneVisible);

            // The remote directory is the one the upload was started in, so every item goes under
            // the same remote folder even if the user browses elsewhere during the upload.
            await newUploadQueue.ForEachAsync(1, async item =>
            {
                // Logs the local path and the remote path it is mapped to before the upload
                // starts.
                logger.Info(item.FullPath + " -> " + PathHelper.TranslateLocalToUploadPath(item.FullPath, basePath, currDir, Connection.DirectoryStartsWithSlash));
                await Connection.UploadAsync(item.FullPath, PathHelper.TranslateLocalToUploadPath(item.FullPath, basePath, currDir, Connection.DirectoryStartsWithSlash));
                _uploadQueue.Remove(item);
                RaisePropertyChanged(() => UploadQueue);
            });
        }

        /// <summary>
        ///     Clears connection status data and sets the viewmodel to an unconnected status (View will update itself).
        /// </summary>
        public void CloseConnection()
        {
            Connection = null;
        }

        /// <summary>
        /// Each read builds a new collection from the set, which is why a property change is raised
        /// after every add and remove.
        /// </summary>
        public ObservableCollection<IGenericFileSystemObject> DownloadQueue
        {
            get { return new ObservableCollection<IGenericFileSystemObject>(_downloadQueue); }
        }

        public void CloseUpDownloadPane()
        {
            _upDownloadPaneVisible = false;
            RaisePropertyChanged(() => UpDownloadPaneVisible);
        }

        public ObservableCollection<IGenericFileSystemObject> UploadQueue
        {
            get { return new ObservableCollection<IGenericFileSystemObject>(_uploadQueue); }
        }

        public bool UpDownloadPaneVisible
        {
            // Set when a transfer is queued; only closing the pane hides it again.
            get { return _upDownloadPaneVisible; }
        }

        /// <summary>
        /// Public entry point for the private Busy setter.
        /// </summary>
        public void SetBusy(bool busy)
        {
            Busy = busy;
        }

        public bool Busy
        {
            get { return _busy; }
            private set
            {
                _busy = value;
                RaisePropertyChanged(() => Busy);
            }
        }

        /// <summary>
        /// Without an active connection the request is ignored and the previous focus stays.
        /// </summary>
        public void SetTransferFocus(TransferFocus setting)
        {
            if(HasActiveConnection)
            {
                _transferFocus = setting;
                RaisePropertyChanged(() => TransferFocus);
            }
        }

        public TransferFocus TransferFocus
        {
            get { return _transferFocus; }
        }

        /// <summary>
        /// The remote directory is read once here, so folders browsed to during the upload do not
        /// change where items land.
        /// </summary>
        public async Task UploadAsync(IEnumerable<IWindowsFileSystemObject> windowsFileSystemObjects)
        {
            if(!HasActiveConnection) return;

            var currDir = CurrentRemoteDirectory.FullPath;

            foreach(var windowsFileSystemObject in windowsFileSystemObjects)
            {
                // A single file is queued with its own folder as the base path.
                if(windowsFileSystemObject is WindowsFile) //  Files
                    await UploadAsync(new[]
                    {
                        windowsFileSystemObject as WindowsFile
                    }, PathHelper.GetDirectory(windowsFileSystemObject.FullPath), currDir);

                if(
                    windowsFileSystemObject
                    is WindowsDirectory)
                {
                    // Collects file and folder paths without case duplicates, matching the
                    // case-insensitive Windows file system; the folder's top-level files go in
                    // first, then everything below it.
                    var DirectoryList = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                    foreach(var item in await DirectoryIoAsync.GetFilesAsync(windowsFileSystemObject.FullPath))
                    {
                        DirectoryList.Add(item);
                    }

                    await GetSubDirListAsync(windowsFileSystemObject.FullPath, DirectoryList);

                    // The selected folder's parent is the base for every item below, so all
                    // translated remote paths share one root.
                    var basePath = PathHelper.GetUpperDirectory(windowsFileSystemObject.FullPath);

                    foreach(var uploadItem in DirectoryList)
                    {
                        // Stops the remaining items as soon as the connection drops.
                        if(!HasActiveConnection)
                            return;

                        // Entries are checked on disk again because they may have been removed
                        // after listing.
                        if(Directory.Exists(uploadItem) || File.Exists(uploadItem))
                        {
                            if(PathHelper.IsDirectory(uploadItem))
                            {
                                            // Den oberen Pfad anlegen
                                await Connection.CreateDirectoryAsync(PathHelper.TranslateLocalToUploadPath(uploadItem, basePath, currDir, Connection.DirectoryStartsWithSlash));
                            }

                            if(PathHelper.IsFile(uploadItem))
                            {
                                // Only entries the factory turns into a WindowsFile are uploaded;
                                // the file's remote folder is created first, so upload order does
                                // not depend on folders being listed before their files.
                                var newFile = _windowsFilesystemFactory.Produce(uploadItem);
                                var file = newFile as WindowsFile;
                                if(file != null)
                                {
                                            // Den oberen Pfad anlegen
                                    await Connection.CreateDirectoryAsync(PathHelper.TranslateLocalToUploadPath(file.Directory, basePath, currDir, Connection.DirectoryStartsWithSlash));
                                            // Den unteren Pfad upladen
                                    await UploadAsync(new[]
                                    {
                                        file
                                    }, basePath, currDir);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks folders depth first; a folder with subfolders has its nested entries added before
        /// the folder itself and before its own files.
        /// </summary>
        private async Task GetSubDirListAsync(string path, HashSet<string> directoryList)
        {
            // Ordner
            foreach(var item in await DirectoryIoAsync.EnumerateDirectoriesAsync(path))
            {
                if(await DirectoryIoAsync.HasSubDirectory(item))
                {
                    logger.Info(item);
                    await GetSubDirListAsync(item, directoryList);
                }
                directoryList.Add(item);

                // Dateien
                foreach(var file in await DirectoryIoAsync.GetFilesAsync(item))
                {
                    logger.Info(file);
                    directoryList.Add(file);
                }
            }
        }

        /// <summary>
        /// Recurses into each remote directory before adding it, so the set ends up with every
        /// directory and file below the starting entry.
        /// </summary>
        private async Task GetRemoteDirListAsync(IPosixSystemObject posixSystemObject, HashSet<IPosixSystemObject> directoryList)
        {
            foreach(var posixEntry in (await Connection.DirectoryContentsAsync(posixSystemObject)).ToList())
            {
                if(posixEntry is PosixDirectory)
                {
                    await GetRemoteDirListAsync(posixEntry, directoryList);
                    directoryList.Add(posixEntry);
                }

                if(posixEntry is PosixFile)
                    directoryList.Add(posixEntry);
            }
        }

        /// <summary>
        /// The remote directory is captured once, as with uploads, so local targets keep paths
        /// relative to where the download started.
        /// </summary>
        public async Task DownloadAsync(IEnumerable<IPosixSystemObject> filenames, string targetPath)
        {
            if(!HasActiveConnection) return;

            var currDir = CurrentRemoteDirectory.FullPath;

            // A selection of files only goes to the queue in one call; an empty selection also
            // takes this path and does nothing.
            if(filenames.All(x => x is PosixFile))
            {
                await InternalDownloadAsync(filenames, targetPath, currDir);
                return;
            }

            foreach(var entry in filenames.ToList())
            {
                if(entry is PosixDirectory)
                {
                    var posixDirectory = entry as PosixDirectory;

                    // The direct contents are added, then the recursive listing adds everything
                    // below, giving one set to walk.
                    var directoryList = new HashSet<IPosixSystemObject>();
                    foreach(var item in await Connection.DirectoryContentsAsync(entry))
                    {
                        directoryList.Add(item);
                    }
                    await GetRemoteDirListAsync(entry, directoryList);

                    // The selected folder itself is created locally first so empty folders still
                    // appear.
                    Directory.CreateDirectory(PathHelper.TranslateRemoteToDownloadPath(posixDirectory.FullPath, targetPath, currDir));

                    foreach(var item in directoryList)
                    {
                        // Directory entries are created before or after their files in any order,
                        // because each file's parent folder is also ensured below.
                        if((item is PosixDirectory) && !Directory.Exists(PathHelper.TranslateRemoteToDownloadPath(item.FullPath, targetPath, currDir)))
                        {
                                    // Create directory
                            Directory.CreateDirectory(PathHelper.TranslateRemoteToDownloadPath(item.FullPath, targetPath, currDir));
                        }

                        if(item is PosixFile) // It is a file add to download queue
                        {
                                    // Create upper path if not exists
                            var upperDir = PathHelper.GetUpperDirectory(PathHelper.TranslateRemoteToDownloadPath(item.FullPath, targetPath, currDir));
                            if(!Directory.Exists(upperDir))
                            {
                                Directory.CreateDirectory(upperDir);
                            }

                            // Each file goes through the queue individually, so files already
                            // being downloaded are skipped.
                            await InternalDownloadAsync(new[]
                            {
                                item
                            }, targetPath, currDir);
                        }
                    }
                }

                // Files in a mixed selection are downloaded one at a time here.
                var posixFile = entry as PosixFile; // It is a file
                if(posixFile != null)
                {
                    await InternalDownloadAsync(new IPosixSystemObject[]
                    {
                        posixFile
                    }, targetPath, currDir);
                }
            }
        }

        /// <summary>
        /// Returns quietly when not connected; otherwise the connection deletes the given
        /// directory.
        /// </summary>
        public async Task DeleteDirectoryAsync(PosixDirectory posixDirectory)
        {
            if(!HasActiveConnection)
                return;

            await Connection.DeleteDirectoryAsync(posixDirectory);
        }
    }
}
