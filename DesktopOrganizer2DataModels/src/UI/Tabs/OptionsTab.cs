using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// The options of the program.
    /// </summary>
    [SingularTab]
    [ShowTabInOverview]
    [Jumplist]
    public class OptionsTab : Tab
    {
    }
}
