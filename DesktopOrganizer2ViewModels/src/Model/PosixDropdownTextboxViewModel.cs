/*
 * Backs a path box that shows a remote POSIX path as a list of parts. ChDirAsync stores the path
 * and announces both Path and PathParts. PathParts converts the current path through
 * IPathTransformer on every read. DirectoryExistsAsync queries the connection given to
 * SetConnection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;

namespace DesktopOrganizer2.ViewModels.Model {
    public class PosixDropdownTextboxViewModel : DesktopOrganizerViewModelBase
    {
        private IConnectionInfo connection;
        private readonly IPathTransformer _transformPath;

        public PosixDropdownTextboxViewModel()
        {
            // Starts at the root /, which overwrites the field's empty initializer because field
            // initializers run before the constructor body.
            _path = "/";
            _transformPath = Ioc.resolver.GetInstance<IPathTransformer>();
        }

        private string _path = String.Empty;
        public async Task ChDirAsync(string path)
        {
            // The assignment and both notifications run on a thread-pool thread.
            await Task.Run(() =>
            {
                _path = path;
                RaisePropertyChanged("PathParts");
                RaisePropertyChanged("Path");
            });
        }

        public string Path
        {
            get
            {
                return _path;
            }
        }

        public void SetConnection(IConnectionInfo connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            this.connection = connection;

        }

        public ObservableCollection<IDropdownTextboxPart> PathParts
        {
            get
            {
                var parts = _transformPath.ConvertPosixDirectoryPathToUIList(_path);
                return new ObservableCollection<IDropdownTextboxPart>(parts);
            }
        }

        /// <summary>
        /// Resets to an empty path, not to / as the constructor does.
        /// </summary>
        public void Clear()
        {
            _path = string.Empty;
            RaisePropertyChanged("PathParts");
        }

        /// <summary>
        /// Delegates the existence check to the connection passed to SetConnection.
        /// </summary>
        public async Task<bool> DirectoryExistsAsync(string path)
        {
            return await connection.ExistsAsync(path);
        }
    }
}
