using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// Transfer between the local disk and a remote store.
    /// </summary>
    [ShowTabInOverview]
    [Jumplist]
    public class ScpSftpTab : Tab
    {
    }
}
