using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// The saved connections to remote stores.
    /// </summary>
    [SingularTab]
    [ShowTabInOverview]
    [Jumplist]
    public class UserAccountMgmtTab : Tab
    {
    }
}
