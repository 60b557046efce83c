/*
 * Drives the main window. Outside the designer, it resolves its services from the container,
 * enforces a 30-day trial measured from the executable's creation time, builds the window title
 * and subscribes to domain events. Discovery events toggle the progress bar and keep a tally of
 * found applications, while update events prompt the user on the UI thread. The commands either
 * raise domain events, such as close-and-update, open-tab and clear-flyouts, or start background
 * indexing. HideBuyLinks reports the licence state and also republishes it as a settings change on
 * every read. The tab manager is resolved lazily by its property, and the options and feedback
 * actions rely on that having happened.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DataModels.UI.Tabs;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.DDD.Events.ApplicationUpdate;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.ViewModels.Metadata;
using DesktopOrganizer2.ViewModels.Utility;
using GalaSoft.MvvmLight.Command;
using log4net;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.ViewModels.Model
{
    /// <summary>
    /// Window state is exposed as flags that only this class changes, and each change is followed
    /// by RaisePropertyChanged with the property name as a string, so renaming a property means
    /// updating those strings too.
    /// </summary>
    public class MainWindowModel : DesktopOrganizerViewModelBase
    {
        /* The private fields. */
        private readonly IExplorePc _explorePc;

        /// <summary>
        /// These services are assigned only at run time and stay null in design mode, so members
        /// that use them only work outside the designer.
        /// </summary>
        private readonly IConfigurationContainer _config;
        private readonly ICustomApplicationRepository<WindowsFile> _fileSystemRepository;
        private readonly IDesktopOrganizerTaskDialog _taskDialog;
        private RelayCommand _loadInfoTab;
        private RelayCommand _closeAndUpdateApplication;
        private RelayCommand _loadOptionsTab;
        private RelayCommand _applicationExplorePc;
        private RelayCommand _windowLoaded;
        private String _applicationTitle;
        private bool _applicationShouldBeUpdated;
        private bool _searchIndexShouldBeUpdated;
        private bool _progressBarVisibility;
        /// <summary>
        /// Null while no discovery is running, zero when a discovery starts, then a running total.
        /// </summary>
        private int? _discoveredApplicationsCount;
        /// <summary>
        /// Stays null until the TabManager property is first read, yet LoadOptionsTab and
        /// LaunchFeedbackTab use this field directly.
        /// </summary>
        private TabManagerViewModel _tabManager;
        private static readonly ILog logger = LogManager.GetLogger(typeof(MainWindowModel).FullName);
        public MainWindowModel()
        {
            // In the designer no services are resolved, and the title only adds the three-letter
            // name of the installed UI culture, for example "eng".
            if (IsInDesignModeStatic)
            {
                var currentCultureInfo = System.Globalization.CultureInfo.InstalledUICulture;
                ApplicationTitle = TextProvider.WindowMainTitle + " DesignTime " + currentCultureInfo.ThreeLetterISOLanguageName;
            }
            else
            {
                /* The trial period lasts 30 days from the creation of the executable. */
                DateTime creation =
                    File.GetCreationTime(
                        Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Desktop.Tech.exe");
                // Age of the executable, for example one created 12 days ago gives timeDiff.Days =
                // 12.
                TimeSpan timeDiff = DateTime.UtcNow - creation;
                var currentCultureInfo = System.Globalization.CultureInfo.InstalledUICulture;
                // Services are resolved before the licence check because HideBuyLinks reads
                // _config and the container.
                _explorePc = Ioc.resolver.GetInstance<IExplorePc>();
                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
                _taskDialog = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
                _fileSystemRepository = Ioc.resolver.GetInstance<ICustomApplicationRepository<WindowsFile>>();
                // Past 30 days, with HideBuyLinks true (no stored flag, no key, or a stored flag
                // of false), the app shows the register message, opens the purchase page and ends
                // the process with exit code 1 before anything else is set up.
                if (timeDiff > TimeSpan.FromDays(30) && HideBuyLinks)
                {
                    MessageBox.Show(TextProvider.PleaseRegister);
                    Process.Start("https://shop.example/product/organizer/");
                    Environment.Exit(1);
                }
                else
                {
                    // Otherwise the title counts down the days left, so an executable 12 days old
                    // gives "<title> - 18 days".
                    ApplicationTitle = String.Format("{0} - {1} {2}",
                        TextProvider.WindowMainTitle,
                        30 - timeDiff.Days, TextProvider.Days.ToLower());
                }

                // When HideBuyLinks is false the plain title replaces the countdown, so such
                // installs never show it.
                if (!HideBuyLinks)
                {
                    ApplicationTitle = TextProvider.WindowMainTitle;
                }

                // Event handlers are registered only at run time, under this view model's Id.
                ViewModelInitialization();
            }
        }

        /// <summary>
        /// Sets SearchIndexShouldBeUpdated to whether the index is empty. It then starts a full
        /// exploration only when the user settings file exists and the repository reports the index
        /// too small; without that file nothing is indexed here, though the update prompt may still
        /// show.
        /// </summary>
        public async Task TestIndex()
        {
            if (!await _fileSystemRepository.SearchIndexIsEmpty())
            {
                _searchIndexShouldBeUpdated = false;
            }
            else
            {
                _searchIndexShouldBeUpdated = true;
            }
            RaisePropertyChanged("SearchIndexShouldBeUpdated");
            bool search = File.Exists(ApplicationStrings.GetApplicationUserSettingsPath());
            if (search)
            {
                search = await _fileSystemRepository.SearchIndexIsTooSmallToBeUsed();
            }

            if (search)
            {
                ApplicationExplorePc.Execute(null);
            }
        }

        private void ViewModelInitialization()
        {
            // Starting a discovery shows the progress bar, restarts the tally at zero and hides
            // the update-index prompt, because an index is now being built.
            Domain.Register<ApplicationStartDiscoveringEvent>(Id, (startedEvent) =>
            {
                _progressBarVisibility = true;
                _discoveredApplicationsCount = 0;
                RaisePropertyChanged("ProgressBarVisibility");
                _searchIndexShouldBeUpdated = false;
                RaisePropertyChanged("SearchIndexShouldBeUpdated");
            });
            Domain.Register<ApplicationIsDiscoveredEvent>(Id, (discovered) =>
            {
                // Nullable addition: if the tally is null because no discovery has started, it
                // stays null; after a start at 0, events of 3 and then 5 give 8.
                _discoveredApplicationsCount = _discoveredApplicationsCount + discovered.Number;
                RaisePropertyChanged("DiscoveredApplicationsCount");
            });
            // Stopping hides the bar and sets the tally back to null, so there is no count between
            // runs.
            Domain.Register<ApplicationStopDiscoveringEvent>(Id, (stoppedEvent) =>
            {
                _progressBarVisibility = false;
                _discoveredApplicationsCount = null;
                RaisePropertyChanged("ProgressBarVisibility");
            });
            Domain.Register<ApplicationLicenseStateChanged>(Id, (changeEvent) =>
            {
                // Reading HideBuyLinks raises ConfigurationSettingsChangedEvent with the current
                // licence validity when a key is stored, so this read republishes the state; the
                // returned value itself is discarded.
                bool currentValue = HideBuyLinks;
            });
            Domain.Register<ApplicationUpdateIsAvailableEvent>(Id, (availableUpdate) =>
            {
                // Dispatcher.Invoke runs the block synchronously on the UI thread, where the task
                // dialog is shown and the property notifications are raised.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        _applicationShouldBeUpdated = true;
                        UpdateIsRunning = true;
                        RaisePropertyChanged("ApplicationShouldBeUpdated");
                        RaisePropertyChanged("UpdateIsRunning");
                        // Yes closes and updates through the command; No only clears
                        // UpdateIsRunning and leaves ApplicationShouldBeUpdated true.
                        if (_taskDialog.ShowMessage(TextProvider.StartUpdatingApp, TextProvider.WindowTitle,
                            TaskDialogCommonButtons.YesNo, SystemTaskDialogIcon.Shield) ==
                            TaskDialogSimpleResult.Yes)
                        {
                            CloseAndUpdateApplication.Execute(null);
                        }
                        else
                        {
                            UpdateIsRunning = false;
                            RaisePropertyChanged("UpdateIsRunning");
                        }

                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and not rethrown, so the raiser of the event never
                        // sees them.
                        logger.Error(string.Empty, ex);
                    }
                });
            });
            // Marks an update as in progress without touching ApplicationShouldBeUpdated.
            Domain.Register<ApplicationIsUpdatingEvent>(Id, (updateStarting) =>
            {
                UpdateIsRunning = true;
                RaisePropertyChanged("UpdateIsRunning");
            });
        }

        /// <summary>
        /// Plain auto-property whose setter does not notify, so every assignment in this class is
        /// followed by RaisePropertyChanged.
        /// </summary>
        public bool UpdateIsRunning { get; set; }

        public ObservableCollection<MinimalTabInfo> Shells
        {
            get
            {
                // Built fresh on each read from the tab metadata, leaving out the start page;
                // Item1 becomes the header, Item2 the icon and Item4 the tab type, while Item3 is
                // not copied.
                var tabMetadata = TabMetadata.GetMetaDataForTab(TextProvider)
                    .Where(x => x.Key != typeof(StartPageTab)).ToList();
                var minimalTabInfos = new ObservableCollection<MinimalTabInfo>();
                foreach (var tuple in tabMetadata)
                {
                    MinimalTabInfo info = new MinimalTabInfo()
                    {
                        Icon = tuple.Value.Item2,
                        HeaderText = tuple.Value.Item1,
                        TabType = tuple.Value.Item4
                    };
                    minimalTabInfos.Add(info);
                }
                return minimalTabInfos;
            }
        }

        public RelayCommand LoadInfoTab
        {
            get
            {
                // Commands are created on first read and cached in their fields, so bindings
                // always receive the same instance.
                return _loadInfoTab
                       ?? (_loadInfoTab = new RelayCommand(
                           () =>
                           {
                               Domain.Raise<ClearWindowOfFlyoutsEvent>(new ClearWindowOfFlyoutsEvent());
                               // With no saved key the purchase page opens; with a key, a valid
                               // licence opens the shop's main page and an invalid one opens the
                               // purchase page again.
                               var pred = _config.SavedSettings.ContainsKey(ConfigurationSettings.Key);
                               IKeyCheck keyCheck = Ioc.resolver.GetInstance<IKeyCheck>();
                               IProcessStarter processStarter = Ioc.resolver.GetInstance<IProcessStarter>();
                               if (!pred)
                               {
                                   processStarter.Start(new Uri("https://shop.example/product/organizer/"));
                               }
                               else
                               {
                                   bool result = keyCheck.InstallationHasValidLicense(_config.SavedSettings[ConfigurationSettings.Key]);
                                   if (result)
                                   {
                                       processStarter.Start(new Uri("https://shop.example"));
                                   }
                                   else
                                   {
                                       processStarter.Start(new Uri("https://shop.example/product/organizer/"));
                                   }
                               }
                           }));
            }
        }

        public RelayCommand CloseAndUpdateApplication
        {
            get
            {
                return _closeAndUpdateApplication
                       ?? (_closeAndUpdateApplication = new RelayCommand(
                           () =>
                           {
                               // Only raises ApplicationCloseAndUpdateEvent; the closing and
                               // updating are done by whoever subscribes to it.
                               Domain.Raise<ApplicationCloseAndUpdateEvent>(new ApplicationCloseAndUpdateEvent());
                           }));
            }
        }

        public RelayCommand LoadOptionsTab
        {
            get
            {
                return _loadOptionsTab
                       ?? (_loadOptionsTab = new RelayCommand(
                           () =>
                           {
                               Domain.Raise<ClearWindowOfFlyoutsEvent>(new ClearWindowOfFlyoutsEvent());
                               // The options tab is tagged with the current tab manager's
                               // Identifier, and _tabManager must already have been set by a read
                               // of TabManager, otherwise this throws NullReferenceException.
                               var openTab = new OpenTabEvent();
                               openTab.Tab = new OptionsTab
                               {
                                   TabManagerId = _tabManager.Identifier
                               };
                               Domain.Raise<OpenTabEvent>(openTab);
                           }));
            }
        }

        public RelayCommand ApplicationExplorePc
        {
            get
            {
                return _applicationExplorePc
                       ?? (_applicationExplorePc = new RelayCommand(
                           () =>
                           {
                               // Hides the update prompt and shows the progress bar at once;
                               // ApplicationStopDiscoveringEvent hides the bar again later.
                               _searchIndexShouldBeUpdated = false;
                               RaisePropertyChanged("SearchIndexShouldBeUpdated");
                               _progressBarVisibility = true;
                               RaisePropertyChanged("ProgressBarVisibility");
                               // Indexing runs on the thread pool, and the command returns without
                               // waiting for it.
                               Task.Run(async () => { await _explorePc.IndexFilesOnPc(); });
                           }));
            }
        }

        public RelayCommand WindowLoaded
        {
            get
            {
                return _windowLoaded
                       ?? (_windowLoaded = new RelayCommand(
                           () =>
                           {
                               // Reapplies the saved accent colour after the window loads, and
                               // only if one was stored.
                               if (_config.SavedSettings.ContainsKey(ConfigurationSettings.AccentColor))
                               {
                                   AccentColorMenuData.DoChangeTheme(_config.SavedSettings[ConfigurationSettings.AccentColor]);
                               }
                           }));
            }
        }

        public string ApplicationTitle
        {
            get { return _applicationTitle; }
            set
            {
                _applicationTitle = value;
                // The expression form takes the notified name from the property itself rather than
                // from a string.
                RaisePropertyChanged(() => ApplicationTitle);
            }
        }
        /// <summary>
        /// This flag and the next two have no setters, so only this class changes their fields.
        /// </summary>
        public bool ApplicationShouldBeUpdated
        {
            get { return _applicationShouldBeUpdated; }

        }

        public bool SearchIndexShouldBeUpdated
        {
            get { return _searchIndexShouldBeUpdated; }
        }

        public bool ProgressBarVisibility
        {
            get { return _progressBarVisibility; }
        }

        public void LaunchFeedbackTab()
        {
            // Keeps at most one feedback tab: if none exists, a new one gets its header and icon
            // from the tab metadata and is focused; otherwise the existing one is focused. Because
            // this uses _tabManager, TabManager must have been read first.
            if (!_tabManager.Tabs.Any(x => x.GetType() == typeof(FeatureSuggestionTab)))
            {
                FeatureSuggestionTab feedbackTab = new FeatureSuggestionTab();
                feedbackTab.Icon = TabMetadata.GetMetaDataForTab(TextProvider)[typeof(FeatureSuggestionTab)].Item2;
                feedbackTab.HeaderText = TabMetadata.GetMetaDataForTab(TextProvider)[typeof(FeatureSuggestionTab)].Item1;
                _tabManager.AddTab(feedbackTab);
                _tabManager.FocusTab(feedbackTab.Id);
            }
            else
            {
                /* We use the first here because we can't have a proper equality method due to singetab tabs, thus we
                 only show the first tab type we find for the id we wanted to focus on*/
                ITab feedbackTab =
                    _tabManager.Tabs.First(x => x.GetType() == typeof(FeatureSuggestionTab));
                _tabManager.FocusTab(feedbackTab.Id);
            }
        }
        public bool HideBuyLinks
        {
            get
            {
                // True when the stored flag or the licence key is missing. Otherwise it checks the
                // key, raises its validity as the new HideLinkAndReload value, and returns the
                // negation of the stored flag, so a stored "True" gives false.
                if (!(_config.SavedSettings.ContainsKey(ConfigurationSettings.HideLinkAndReload)))
                {
                    return true;
                }
                if (!(_config.SavedSettings.ContainsKey(ConfigurationSettings.Key)))
                {
                    return true;
                }
                else
                {
                    var keyCheck = Ioc.resolver.GetInstance<IKeyCheck>();
                    Domain.Raise(new ConfigurationSettingsChangedEvent()
                    {
                        settingChanged = new System.Collections.Generic.Dictionary<ConfigurationSettings, string>()
                        {
                            {
                        ConfigurationSettings.HideLinkAndReload,
                        keyCheck.InstallationHasValidLicense(_config.SavedSettings[ConfigurationSettings.Key]).ToString()
                            }
                        }
                    });
                    // Boolean.Parse throws FormatException unless the stored text is "True" or
                    // "False", in any letter case.
                    return !Boolean.Parse(_config.SavedSettings[ConfigurationSettings.HideLinkAndReload]);
                }
            }
        }

        public int? DiscoveredApplicationsCount
        {
            get { return _discoveredApplicationsCount; }
        }

        public TabManagerViewModel TabManager
        {
            get
            {
                // Resolved on first read and cached, so later reads return the same instance.
                if (_tabManager == null)
                {
                    _tabManager = Ioc.resolver.GetInstance<TabManagerViewModel>();
                }
                return _tabManager;
            }
        }
    }
}
