using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart
{
    /// <summary>
    /// The last part of the breadcrumb, the directory shown.
    /// </summary>
    public class EndPart : IDropdownTextboxPart
    {
        public string Name { get; set; }

        public string FullPath { get; set; }
    }
}
