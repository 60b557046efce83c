using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// The start page with its tiles; every tab manager opens one.
    /// </summary>
    [SingularTab]
    public class StartPageTab : Tab
    {
    }
}
