using System;
using System.IO;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DataModels.Registry
{
    /// <summary>
    /// Fixed names and places of the program: the user settings file, the update feed and the tab
    /// names passed as start-up arguments.
    /// </summary>
    public static class ApplicationStrings
    {
        /// <summary>
        /// The release feed of the updater; it ends with a slash because the RELEASES file name is
        /// appended to it.
        /// </summary>
        public static string UpdateMirror = "https://vendor.example/product/organizer/releases/";

        /// <summary>
        /// Parsed back to DesktopOrganizerTabType when the tab is launched.
        /// </summary>
        public const string WindowsExplorerTab = nameof(DesktopOrganizerTabType.virtualWindowsExplorerTab);

        /// <summary>
        /// The program's folder under the roaming application data, next to its search index.
        /// </summary>
        public static string GetApplicationUserSettingsDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DesktopOrganizer");
        }

        public static string GetApplicationUserSettingsPath()
        {
            return Path.Combine(GetApplicationUserSettingsDirectory(), "settings.json");
        }
    }
}
