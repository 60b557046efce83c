/*
 * Event data holding the selected drive's path as a settable string.
 */
namespace DesktopOrganizer2.Events
{
    public class SelectDriveEventArgs
    {
        public string Path { set; get; }
    }
}
