using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// Debug information, opened by a key sequence on the start page.
    /// </summary>
    [SingularTab]
    public class DebugTab : Tab
    {
    }
}
