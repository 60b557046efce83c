/*
 * Event data holding one settable Name string for an accent colour change.
 */
namespace DesktopOrganizer2.Events
{
    public class ChangeAccentColorEventArgs
    {
        public string Name { set; get; }
    }
}
