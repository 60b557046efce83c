/*
 * Event data holding the selected file's path as a settable string.
 */
namespace DesktopOrganizer2.Events
{
    public class SelectFileEventArgs
    {
        public string Path { set; get; }
    }
}
