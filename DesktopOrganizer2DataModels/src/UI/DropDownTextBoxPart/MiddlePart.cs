using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart
{
    /// <summary>
    /// A directory between the first and the last part of the breadcrumb.
    /// </summary>
    public class MiddlePart : IDropdownTextboxPart
    {
        public string Name { get; set; }

        public string FullPath { get; set; }
    }
}
