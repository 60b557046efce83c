using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DataModels.Abstract;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// Feature suggestions and feedback.
    /// </summary>
    [SingularTab]
    public class FeatureSuggestionTab : Tab
    {
    }
}
