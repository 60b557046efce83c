using System.IO;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Filesystem
{
    /// <summary>
    /// Creates the directory; the file views pick it up through their watchers.
    /// </summary>
    public class CreateDirectoryEventHandler : IHandler<CreateDirectoryEvent>
    {
        public void Handle(CreateDirectoryEvent raisedEvent)
        {
            Directory.CreateDirectory(raisedEvent.FullPath);
        }
    }
}
