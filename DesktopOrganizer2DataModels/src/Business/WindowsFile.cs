/*
 * Models a Windows file for the views: path, display name and identity come from FullPath, while
 * Date, Type and Size are read from disk on each access. Size goes through a native file helper
 * taken from the IoC container. In the designer, an NSubstitute fake that reports 10000 bytes is
 * used instead, so previews work without real files. SetNextAction drives rename mode, and
 * CommitChanges performs the rename on disk inside the same folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using log4net;
using NSubstitute;

namespace DesktopOrganizer2.DataModels.Business
{
    [DebuggerDisplay("{FullPath}")]
    public class WindowsFile : Entity, IWindowsFileSystemObject
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WindowsFile).FullName);
        private readonly INativeFileOperations _nativeFileOperations;

        public WindowsFile(Guid id, string path) : base(id)
        {
            UpdatePath(path);
            // New files start in the Save state, so they are shown as not being edited.
            NextAction = FileNextAction.Save;
            // In design mode the container is not consulted; the fake answers every path with
            // 10000.
            if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                _nativeFileOperations = Substitute.For<INativeFileOperations>();
                _nativeFileOperations.FileSize(Arg.Any<string>()).Returns(10000);
            }
            else
            {
                _nativeFileOperations = Infrastructure.Ioc.resolver.GetInstance<INativeFileOperations>();
            }
        }

        /// <summary>
        /// These are plain, case-sensitive suffix tests with no dot required. "a.EXE" is not
        /// matched, while "index.com" and "sitcom" both count as executable. IsNotExe is the exact
        /// negation of IsExecutable.
        /// </summary>
        public bool IsNotExe => !FullPath.EndsWith("exe") && !FullPath.EndsWith("com") && !FullPath.EndsWith("cmd");

        public bool IsExecutable => FullPath.EndsWith("com") || FullPath.EndsWith("exe") || FullPath.EndsWith("cmd");

        #region IHasDate implementation

        public DateTime Date => new FileInfo(FullPath).CreationTime;

        #endregion

        public string Name { get; set; }

        public string FullPath { get; private set; }

        /// <summary>
        /// Parent folder of FullPath, or null for a root path.
        /// </summary>
        public string Directory => Path.GetDirectoryName(FullPath);

        public void UpdatePath(string fullPath)
        {
            FullPath = fullPath;
            Name = PathHelper.GetDirectoryLastName(fullPath);
            RaisePropertyChanged(nameof(Name));
        }

        public override int GetHashCode() => FullPath.GetHashCode();

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as WindowsFile;
            if (other != null) return string.Equals(FullPath, other.FullPath);
            return false;
        }

        #region IWindowsFileSystemObject implementation

        public WindowsFileSystemObjectType Type
        {
            get
            {
                // Existence is tested first, so a missing file reports DoesNotExist before the
                // link test is reached.
                if (!File.Exists(FullPath)) return WindowsFileSystemObjectType.DoesNotExist;
                if (PathHelper.IsSymbolic(FullPath)) return WindowsFileSystemObjectType.SymbolicLink;
                return WindowsFileSystemObjectType.File;
            }
        }

        #endregion

        #region IGenericFileSystemObject implementation

        public FileNextAction NextAction { get; private set; }

        /// <summary>
        /// Edit sets IsEditing and Save clears it; other actions only update NextAction, and both
        /// names are announced afterwards.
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
        /// Same-folder rename: FullPath C:\Data\a.txt with newFileName b.txt moves the file to
        /// C:\Data\b.txt. The move is skipped when the file no longer exists or the name is
        /// unchanged. FullPath is not updated here, so UpdatePath is needed afterwards, and
        /// File.Move throws if the target already exists.
        /// </summary>
        public void CommitChanges(string newFileName)
        {
            if (File.Exists(FullPath))
            {
                var path = Path.GetDirectoryName(FullPath);
                if (!string.Equals(FullPath, Path.Combine(path, newFileName)))
                    File.Move(FullPath, Path.Combine(path, newFileName));
            }
        }

        public bool IsEditing { get; private set; }

        #endregion

        #region IHasSize implementation

        /// <summary>
        /// Any exception from the native helper, for example for a missing file, yields null
        /// instead of propagating to the binding.
        /// </summary>
        public long? Size
        {
            get
            {
                try
                {
                    return _nativeFileOperations.FileSize(FullPath);
                }
                catch
                {
                    return null;
                }
            }
        }

        #endregion
    }
}
