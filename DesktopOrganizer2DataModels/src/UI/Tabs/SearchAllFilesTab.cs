using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// Search in the index of the PC's files.
    /// </summary>
    [SingularTab]
    [ShowTabInOverview]
    [Jumplist]
    public class SearchAllFilesTab : Tab
    {
    }
}
