/*
 * A directory entity that carries only an id and a settable name under the Windows file-system
 * object interface; its full path is always the empty string.
 */
using System;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Business
{
    public class DummyDirectory : Entity, IWindowsFileSystemObject
    {
        /// <summary>
        /// The name is stored as given; no path is derived from it, unlike the POSIX entries, which
        /// are built from a path.
        /// </summary>
        public DummyDirectory(Guid id, string name) : base(id)
        {
            Name = name;
        }

        public bool IsEditing => throw new NotImplementedException();

        public string Name { get; set; }

        public string FullPath {get {
                return "";
            }}

        public WindowsFileSystemObjectType Type => throw new NotImplementedException();
        public FileNextAction NextAction => throw new NotImplementedException();

        public void CommitChanges(string newFileName)
        {
            throw new NotImplementedException();
        }

        public void SetNextAction(FileNextAction nextAction)
        {
            throw new NotImplementedException();        }

        public void UpdatePath(string fullPath)
        {
            throw new NotImplementedException();
        }
    }
}
