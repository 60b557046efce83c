using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// The header of a tab manager; every tab manager opens one.
    /// </summary>
    [SingularTab]
    public class HeaderTab : Tab
    {
    }
}
