/*
 * Event data holding a count of queued items as a settable int.
 */
namespace DesktopOrganizer2.Events
{
    public class QueuedEventArgs
    {
        public int NumberItemsQueued { set; get; }
    }
}
