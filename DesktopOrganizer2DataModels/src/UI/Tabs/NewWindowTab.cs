using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// Never shown: opening it opens a new main window.
    /// </summary>
    public class NewWindowTab : Tab
    {
    }
}
