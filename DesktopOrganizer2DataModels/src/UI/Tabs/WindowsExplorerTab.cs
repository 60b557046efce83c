using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// A file explorer; its start-up argument is the directory it opens.
    /// </summary>
    [ShowTabInOverview]
    [Jumplist]
    public class WindowsExplorerTab : Tab
    {
    }
}
