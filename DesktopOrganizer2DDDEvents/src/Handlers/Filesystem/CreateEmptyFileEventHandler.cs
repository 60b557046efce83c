using System.IO;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Filesystem
{
    /// <summary>
    /// Creates the empty file. CreateNew leaves a file that is already there untouched.
    /// </summary>
    public class CreateEmptyFileEventHandler : IHandler<CreateEmptyFileEvent>
    {
        public void Handle(CreateEmptyFileEvent raisedEvent)
        {
            using (new FileStream(raisedEvent.FullPath, FileMode.CreateNew))
            {
            }
        }
    }
}
