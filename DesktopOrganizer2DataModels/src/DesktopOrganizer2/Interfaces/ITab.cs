using System;
using DesktopOrganizer2.Enum;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>
    /// A tab of a main window's tab manager. The tab classes are created by reflection and then
    /// given their header, icon, type and start-up argument through this interface.
    /// </summary>
    public interface ITab
    {
        Guid Id { get; set; }

        Guid TabManagerId { get; set; }

        bool Focused { get; set; }

        DesktopOrganizerTabType TabType { get; set; }

        string HeaderText { get; set; }

        PackIconModernKind Icon { get; set; }

        string StartUpArgument { get; set; }
    }
}
