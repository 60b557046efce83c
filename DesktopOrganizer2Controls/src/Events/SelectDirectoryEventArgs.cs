/*
 * Event data holding the selected directory's path as a settable string.
 */
namespace DesktopOrganizer2.Events
{
    public class SelectDirectoryEventArgs
    {
        public string Path { set; get; }
    }
}
