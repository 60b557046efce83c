using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// The applications found on the PC, by category.
    /// </summary>
    [SingularTab]
    [ShowTabInOverview]
    [Jumplist]
    public class ApplicationsTab : Tab
    {
    }
}
