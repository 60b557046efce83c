/*
 * Event data holding the selected IPosixSystemObject in a settable Path property.
 */
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Events
{
    public class PosixSelectDirectoryEventArgs
    {
        public IPosixSystemObject Path { set; get; }
    }
}
