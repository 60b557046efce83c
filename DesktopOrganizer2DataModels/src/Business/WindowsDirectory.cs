/*
 * Models a Windows folder as a lazily filled tree node for a bound view. GetSubdirectories lists
 * the direct subfolders of a path and drops entries that native path resolution rejects. Each
 * child that has subfolders of its own gets a single placeholder child, so the view can draw an
 * expand arrow without loading the deeper level. RefreshDirectoryList replaces Directories with a
 * fresh listing, and WindowsDrive checks the placeholder name to decide when to load. Identity is
 * by FullPath, and CommitChanges renames the folder on disk within its parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using log4net;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class WindowsDirectory : Entity, IWindowsFileSystemObject
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WindowsDirectory).FullName);
        /// <summary>
        /// Placeholder child name that gives a folder an expand arrow before its real children
        /// load; WindowsDrive recognises the placeholder by this name.
        /// </summary>
        public const string DummyName = "//**dummy";
        /// <summary>
        /// Native file helper resolved once from the IoC container and shared by all instances and
        /// by the static listing methods.
        /// </summary>
        private static INativeFileOperations _testForValidHandle;
        private bool _expanded;

        static WindowsDirectory()
        {
            // Runs before the type is first used, so GetSubdirectories can be called statically
            // with no instance in existence.
            _testForValidHandle = Ioc.resolver.GetInstance<INativeFileOperations>();
        }

        public WindowsDirectory(Guid id, string fullPath, IEnumerable<IWindowsFileSystemObject> directories) : base(id)
        {
            // The given children are copied into a new collection, so later changes to the
            // caller's sequence are not seen here.
            Directories = new ObservableCollection<IWindowsFileSystemObject>(directories);
            UpdatePath(fullPath);
        }

        /// <summary>
        /// Backing store for Directories, so the setter can announce both Directories and
        /// HasSubDirectory when the whole collection is swapped.
        /// </summary>
        private ObservableCollection<IWindowsFileSystemObject> _directories { get; set; }

        public ObservableCollection<IWindowsFileSystemObject> Directories
        {
            get => _directories;
            private set
            {
                _directories = value;
                RaisePropertyChanged(nameof(Directories));
                RaisePropertyChanged(nameof(HasSubDirectory));
            }
        }

        #region IHasDate implementation

        /// <summary>
        /// Read from disk on each access; nothing is cached.
        /// </summary>
        public DateTime Date => new DirectoryInfo(FullPath).CreationTime;

        #endregion

        public bool Expanded
        {
            get => _expanded;
            set
            {
                _expanded = value;
                RaisePropertyChanged(nameof(Expanded));
            }
        }

        /// <summary>
        /// True when at least one child exists, including a lone placeholder; this is what lets the
        /// view show an expand arrow before loading.
        /// </summary>
        public bool HasSubDirectory => Directories == null ? false : Directories.Any();
        public string Name { get; set; }

        public string FullPath { get; private set; }

        #region IWindowsFileSystemObject

        public WindowsFileSystemObjectType Type
        {
            get
            {
                // Existence is checked first, so a missing folder reports DoesNotExist before the
                // link test is reached.
                if (!Directory.Exists(FullPath)) return WindowsFileSystemObjectType.DoesNotExist;
                if (PathHelper.IsSymbolic(FullPath)) return WindowsFileSystemObjectType.SymbolicLink;
                return WindowsFileSystemObjectType.Directory;
            }
        }

        public async Task RefreshDirectoryList()
        {
            // Assigning through the setter already raises Directories and HasSubDirectory; the
            // next line raises Directories once more.
            Directories = await GetSubdirectories(FullPath);
            RaisePropertyChanged(nameof(Directories));
        }

        /// <summary>
        /// Lists the direct subfolders of path, skips entries whose path does not resolve, and gives
        /// each one a placeholder child if it has its own subfolders.
        /// </summary>
        public static async Task<ObservableCollection<IWindowsFileSystemObject>> GetSubdirectories(string path)
        {
            IEnumerable<string> directories = null;
            var result = new ObservableCollection<IWindowsFileSystemObject>();
            try
            {
                // Exceptions from the enumeration are rethrown to the caller, so an unreadable
                // path fails the whole listing.
                directories = await DirectoryIoAsync.EnumerateDirectoriesAsync(path);
            }
            catch (Exception exc)
            {
                throw exc;
            }

            // A null enumeration result yields an empty collection rather than an exception.
            if (directories == null) return result;
            foreach (var dir in directories)
                try
                {
                    // A folder is added only when its path resolves to a non-empty string. An
                    // exception for one folder skips just that folder, so a single bad entry does
                    // not stop the listing. Each added child is built with GetSubDir, which adds
                    // one more probe per folder.
                    if (!string.IsNullOrEmpty(await _testForValidHandle.ResolvePathAsync(dir)))
                        result.Add(new WindowsDirectory(Guid.NewGuid(), dir, await GetSubDir(dir)));
                }
                catch (Exception)
                {
                }
            return result;
        }

        /// <summary>
        /// Returns either an empty collection or one holding a single placeholder with an empty
        /// Guid; it never lists real children. The placeholder is added only when the folder has
        /// subfolders and its path resolves, and any exception yields the empty collection.
        /// </summary>
        private static async Task<ObservableCollection<IWindowsFileSystemObject>> GetSubDir(string dirPath)
        {
            var result = new ObservableCollection<IWindowsFileSystemObject>();
            try
            {
                if (_testForValidHandle.HasSubDirectory(dirPath))
                    if (!string.IsNullOrEmpty(await _testForValidHandle.ResolvePathAsync(dirPath)))
                        result.Add(new DummyDirectory(Guid.Empty, DummyName));
            }
            catch (Exception)
            {
                return result;
            }
            return result;
        }

        public void UpdatePath(string fullPath)
        {
            FullPath = fullPath;
            // Name is rederived from the new path and announced; FullPath itself raises no
            // notification.
            Name = PathHelper.GetDirectoryLastName(fullPath);
            RaisePropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Hashing and equality both use FullPath alone, so two instances for the same path are
        /// equal in sets and lookups. The comparison is ordinal and case-sensitive, so "C:\A" and
        /// "c:\a" differ.
        /// </summary>
        public override int GetHashCode() => FullPath.GetHashCode();

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as WindowsDirectory;
            if (other != null) return string.Equals(FullPath, other.FullPath);
            return false;
        }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; private set; }

        public bool IsEditing { get; private set; }

        /// <summary>
        /// Edit sets IsEditing and Save clears it; other actions only update NextAction. IsEditing
        /// has a private auto-setter that raises nothing, so both names are raised here.
        /// </summary>
        public void SetNextAction(FileNextAction nextAction)
        {
            if (nextAction == FileNextAction.Edit) IsEditing = true;
            if (nextAction == FileNextAction.Save) IsEditing = false;
            NextAction = nextAction;
            RaisePropertyChanged(nameof(NextAction));
            RaisePropertyChanged(nameof(IsEditing));
        }

        /// <summary>
        /// Renames within the same parent: with FullPath C:\Data\Old and newFileName New, the
        /// target is C:\Data\New. Nothing happens if the folder is gone or the name is unchanged.
        /// FullPath and Name are not updated here, so UpdatePath is needed after a successful move
        /// for the model to match the disk.
        /// </summary>
        public void CommitChanges(string newFileName)
        {
            if (Directory.Exists(FullPath))
            {
                var path = Path.GetDirectoryName(FullPath);
                if (!string.Equals(FullPath, Path.Combine(path, newFileName)))
                    Directory.Move(FullPath, Path.Combine(path, newFileName));
            }
        }

        #endregion
    }
}
