/*
 * Holds the listing of one remote POSIX directory for a file view tied to a connection.
 * SetConnectionInfo supplies the connection. ChDirAsync fetches a directory's contents through
 * that connection, sorts them with folders first, and brackets the fetch with the Navigating flag.
 * FilesystemObjects returns a fresh copy of the list on each read, so every change to the list is
 * published by raising that property's name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class PosixDirectoryFileViewModel : DesktopOrganizerViewModelBase, IHasConnection
    {
        private IConnectionInfo _connection;
        private bool _navigating;
        private readonly PosixFilesystemFactory _posixFilesystemFactory;
        private List<IPosixSystemObject> _files;

        public PosixDirectoryFileViewModel()
        {
            _files = new List<IPosixSystemObject>();

            // In the designer no container is used: one sample S3 bucket is shown and the factory
            // stays null.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                _files.Add(new PosixS3Bucket(System.Guid.NewGuid(), "Design", System.DateTime.Now, ""));
                return;
            }

            _posixFilesystemFactory =
                Ioc.resolver.GetInstance<PosixFilesystemFactory>();
        }

        public void SetConnectionInfo(IConnectionInfo conn)
        {
            _connection = conn;
        }

        /// <summary>
        /// False before SetConnectionInfo is called, and also while the connection reports itself
        /// inactive.
        /// </summary>
        public bool HasActiveConnection => _connection != null && _connection.ConnectionIsActive;

        public IConnectionInfo Connection => _connection;

        /// <summary>
        /// Public way to change Navigating, since its setter is private; this method also raises
        /// the notification that the setter does not.
        /// </summary>
        public void SetNavigating(bool isNavigating)
        {
            Navigating = isNavigating;
            RaisePropertyChanged("Navigating");
        }
        public bool Navigating
        {
            get
            {
                return _navigating;
            }
            private set
            {
                _navigating = value;
            }
        }
        public async Task ChDirAsync(IPosixSystemObject posixSystemObject)
        {
            // Without a connection the call returns at once and leaves the current listing
            // unchanged.
            if (_connection == null) return;

            _navigating = true;
            RaisePropertyChanged("Navigating");

            // The finally block clears Navigating even when the fetch throws; the exception still
            // propagates to the caller.
            try
            {
                _files = (await _connection.DirectoryContentsAsync(posixSystemObject)).ToList();

                OrderFiles();
            }
            finally
            {
                _navigating = false;
                RaisePropertyChanged("Navigating");
            }
        }
        public IPosixSystemObject CurrentPath
        {

            get
            {
                if (Connection != null && Connection.ConnectionIsActive)
                {
                    // Runs the async lookup on the thread pool and blocks on Result, so each read
                    // of this property waits for a remote round trip. Errors from the lookup
                    // arrive wrapped in an AggregateException.
                    return Task.Run(() => Connection.GetWorkingDirectoryAsync()).Result;
                }
                return null;
            }
        }
        /// <summary>
        /// Rebuilds _files as directories sorted by name, followed by all other entries sorted by
        /// name, and drops null entries. The type test is an exact match, so a subclass of
        /// PosixDirectory is sorted with the files. For example, b.txt, dirB, a.txt, dirA becomes
        /// dirA, dirB, a.txt, b.txt.
        /// </summary>
        private void OrderFiles()
        {
            var folders = _files.Where(x => x != null && x.GetType() == typeof(PosixDirectory));
            var files = _files.Where(x => x != null && x.GetType() != typeof(PosixDirectory));

            _files = new List<IPosixSystemObject>(folders.OrderBy(x => x.Name));
            _files.AddRange(files.OrderBy(x => x.Name));
            RaisePropertyChanged("FilesystemObjects");
        }
        public ObservableCollection<IPosixSystemObject> FilesystemObjects => new ObservableCollection<IPosixSystemObject>(_files);

        /// <summary>
        /// Empties the listing without touching the connection.
        /// </summary>
        public void Clear()
        {
            _files = new List<IPosixSystemObject>();
            RaisePropertyChanged("FilesystemObjects");
        }

        /// <summary>
        /// Raises the change again so bindings read a new copy, for example after items were
        /// changed in place.
        /// </summary>
        public void ForceRedrawOfFilesystemObjects()
        {
            RaisePropertyChanged("FilesystemObjects");
        }
    }
}
