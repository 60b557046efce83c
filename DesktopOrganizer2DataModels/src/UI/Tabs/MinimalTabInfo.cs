using DesktopOrganizer2.Enum;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.DataModels.UI.Tabs
{
    /// <summary>
    /// What a menu entry or a start-up argument needs to create a tab; Argument becomes the tab's
    /// StartUpArgument.
    /// </summary>
    public class MinimalTabInfo
    {
        public PackIconModernKind Icon { get; set; }

        public string HeaderText { get; set; }

        public DesktopOrganizerTabType TabType { get; set; }

        public string Argument { get; set; }
    }
}
