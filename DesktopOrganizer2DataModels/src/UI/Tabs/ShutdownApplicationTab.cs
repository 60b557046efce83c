using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// Never shown: opening it closes the window, and the program with its last window.
    /// </summary>
    public class ShutdownApplicationTab : Tab
    {
    }
}
