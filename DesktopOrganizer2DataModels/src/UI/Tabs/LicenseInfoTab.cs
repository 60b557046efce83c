using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// The licence of this installation.
    /// </summary>
    [SingularTab]
    public class LicenseInfoTab : Tab
    {
    }
}
