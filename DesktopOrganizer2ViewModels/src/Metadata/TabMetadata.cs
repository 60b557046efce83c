/*
 * Builds one static map on first use and caches it; the map goes from tab view-model types to a
 * tuple of title, icon, a flag and tab type, and it is used to fill the Windows taskbar jump list.
 * GetMetaDataForTab fills _metadata on its first call, taking titles from
 * LanguageProvider.CurrentLanguage, and returns the same dictionary afterwards.
 * SetApplicationJumpList builds the map first if needed. It turns each type marked with
 * JumplistAttribute into a JumpTask that relaunches the executable with the tab type as argument,
 * then installs the list on the current WPF application.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.ViewModels.Metadata
{
    using System.IO;
    using System.Windows.Shell;
    using Attributes;
    using DataModels.UI.Tabs;
    using I18N.Provider;
    public static class TabMetadata
    {
        /// <summary>
        /// Null until the first GetMetaDataForTab call; afterwards the cached map is returned
        /// unchanged, so titles keep the language that was current when it was built.
        /// </summary>
        private static Dictionary<System.Type, System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>>
            _metadata;

        public static Dictionary<System.Type, System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>>
            GetMetaDataForTab(ILanguage language)
        {
            if (_metadata == null)
            {
                // Item1 is the display title, Item2 the icon, Item3 a flag that is false for every
                // entry here, and Item4 the tab type used for ordering and as the jump-list
                // argument. Each key type appears once; listing a type twice would make the
                // collection initializer throw.
                _metadata = new Dictionary<System.Type, System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>>
                {
                    {
                        typeof (StartPageTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.StartPageTabTitle, PackIconModernKind.PageEmpty, false,
                                   DesktopOrganizerTabType.virtualStartPageTab)
                    },
                    {
                        typeof (OptionsTab),
                        new
                            System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.OptionsTabTitle, PackIconModernKind.Cog, false,
                                   DesktopOrganizerTabType.virtualOptionsTab)
                    },
                    {
                        typeof (SearchAllFilesTab),
                        new
                            System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.SearchAllFilesTabTitle, PackIconModernKind.Magnify,
                                   false, DesktopOrganizerTabType.virtualSearchAllFilesTab)
                    },
                    {
                        typeof (NewWindowTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.NewWindow, PackIconModernKind.Add, false,
                                   DesktopOrganizerTabType.newWindowTab)
                    },
                    {
                        typeof (ApplicationsTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.ApplicationsTabTitle, PackIconModernKind.Application,
                                   false, DesktopOrganizerTabType.virtualApplicationsTab)
                    },
                    {
                        typeof (WindowsExplorerTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.WindowsExplorerTabTitle, PackIconModernKind.OpenFolder,
                                   false, DesktopOrganizerTabType.virtualWindowsExplorerTab)
                    },
                    {
                        typeof (LicenseInfoTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.LicenseInfoTitle, PackIconModernKind.InformationCircle,
                                   false, DesktopOrganizerTabType.virtualLicenseTab)
                    },
                    {
                        typeof (ShutdownApplicationTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.WindowExitMenu, PackIconModernKind.Power, false,
                                   DesktopOrganizerTabType.virtualExitTab)
                    },
                    {
                        typeof (ScpSftpTab),
                        new System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.DataTransferWithCloud, PackIconModernKind.Connect,
                                   false, DesktopOrganizerTabType.virtualSCPandSFTPTab)
                    },
                    {
                        typeof (UserAccountMgmtTab),
                        new
                            System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.UserAccounts, PackIconModernKind.User, false,
                                   DesktopOrganizerTabType.virtualAccountManagementTab)
                    },                    
                    {
                        typeof (DebugTab),
                        new
                            System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               ("[DEBUG INFO]", PackIconModernKind.Tools, false,DesktopOrganizerTabType.virtualDebugTab)
                    },
                    {
                        typeof (FeatureSuggestionTab),
                        new   System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.TellUsWhatYouThink, PackIconModernKind.Edit, false,DesktopOrganizerTabType.FeatureSuggestionTab)
                    } ,
                    {
                        typeof (HeaderTab),
                        new   System.Tuple<string, PackIconModernKind, bool, DesktopOrganizerTabType>
                               (LanguageProvider.CurrentLanguage.WindowTitle, PackIconModernKind.OfficeSuite, false,DesktopOrganizerTabType.HeaderTab)
                    }
                };
                // Rebuilds the dictionary, inserting entries in ascending order of their
                // DesktopOrganizerTabType values rather than in the order listed above.
                _metadata = _metadata.OrderBy(x => x.Value.Item4).ToDictionary(x => x.Key, x => x.Value);
            }
            return _metadata;
        }

        public static void SetApplicationJumpList()
        {
            // The jump list reads _metadata directly, so the map has to be built before the loop
            // below.
            if (_metadata == null)
               GetMetaDataForTab(LanguageProvider.CurrentLanguage);

            var jumpList = new JumpList();
            // A newly constructed JumpList starts with no items, so the tasks below are added on
            // every call.
            if (!jumpList.JumpItems.Any())
            {
                // Tasks point at Desktop.Tech.exe in the entry assembly's directory, not at the
                // entry assembly file itself; for an entry assembly in directory D the path is
                // D\Desktop.Tech.exe.
                string executableName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Desktop.Tech.exe";

                // NewWindowTab and ShutdownApplicationTab are excluded here whatever attributes
                // they carry; every other type still needs JumplistAttribute, so an unmarked type
                // never appears.
                foreach (var tab in _metadata.Where(x => x.Key != typeof(NewWindowTab) && x.Key != typeof(ShutdownApplicationTab)))
                {
                    // skip tabs that are not supposed to be in the jumplist
                    if (!tab.Key.CustomAttributes.Any(x => x.AttributeType == typeof(JumplistAttribute) ))
                        continue;

                    // Arguments holds the enum name from ToString, for example virtualOptionsTab
                    // for OptionsTab if that type is marked, and the launched process receives it
                    // on its command line. All tasks share the WindowTitle category, and each
                    // title is in the cached language.
                    var jumpTaskTab = new JumpTask()
                    {
                        CustomCategory = LanguageProvider.CurrentLanguage.WindowTitle, Title = tab.Value.Item1,
                        ApplicationPath = executableName, Arguments = tab.Value.Item4.ToString(),
                        WorkingDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)
                    };
                    jumpList.JumpItems.Add(jumpTaskTab);
                }
            }
            // Apply commits the items to the shell, and SetJumpList ties the list to
            // Application.Current, which must exist, so this has to run inside a running WPF
            // application.
            jumpList.Apply();
            JumpList.SetJumpList(System.Windows.Application.Current, jumpList);
        }
    }
}
