using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart
{
    /// <summary>
    /// The first part of the breadcrumb: a click lists the drives.
    /// </summary>
    public class StartPart : IDropdownTextboxPart
    {
        public string Name { get; set; }

        public string FullPath { get; set; }
    }
}
