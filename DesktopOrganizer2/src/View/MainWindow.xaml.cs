/*
 * Main shell window that starts hidden. On Loaded it raises an update event, awaits the index test
 * and moves focus off the update check tab before it becomes visible. Tabs from startup arguments
 * or shell buttons are built by CreateTab from the current language's tab metadata, while the
 * category view supplies ready-made tabs. Each tab gets the model's TabManager identifier and is
 * opened by raising OpenTabEvent on Domain. A window hook turns device arrival and removal into
 * drive mutation events, and closing announces the window's id and disposes the model.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.ViewModels.Metadata;
using DesktopOrganizer2.ViewModels.Model;
using log4net;
using MahApps.Metro.Controls;
using DesktopOrganizer2.DataModels.UI.Tabs;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.DDD.Events.ApplicationUpdate;
using DesktopOrganizer2.DDD.Events.StartUp;

namespace DesktopOrganizer2.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MainWindow).FullName);

        /// <summary>
        /// LaunchTab returns early when this value is in either the tab or the argument slot, so it
        /// is never parsed as a tab type.
        /// </summary>
        private const string _sqFirstRun = "--squirrel-firstrun";
        private Guid _id;
        public MainWindow()
        {
            InitializeComponent();
            _id = Guid.NewGuid();
            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            TabMetadata.SetApplicationJumpList();
            
            // A window taller than the primary screen's full-screen client area is shrunk to the
            // screen height minus 80: on a 1080-pixel screen, a 1200-high window becomes 1000.
            if (SystemParameters.FullPrimaryScreenHeight < Height)
            {
                Height = System.Windows.SystemParameters.PrimaryScreenHeight - 80;
            }
            Visibility = Visibility.Hidden;
        }

        void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dispose must run before DataContext is cleared, because the model is reached through
            // DataContext.
            Domain.AnnounceDeath(_id);
            (DataContext as MainWindowModel).Dispose();
            DataContext = null;
        }
        public void LaunchTab(StartupWithArgumentsEvent arguments)
        {
            var model = DataContext as MainWindowModel;

            if (arguments.Tab == _sqFirstRun || arguments.Argument == _sqFirstRun)
                return;

            // Enum.Parse is case-sensitive here and throws for a name that is not a
            // DesktopOrganizerTabType member.
            var tabInfo = new MinimalTabInfo
            {
                Argument = arguments.Argument,
                TabType = (DesktopOrganizerTabType)System.Enum.Parse(typeof(DesktopOrganizerTabType), arguments.Tab),
            };

            // First throws when the current language's metadata has no entry for the type. Item1
            // gives the header text and Item2 the icon.
            var pair = TabMetadata.GetMetaDataForTab(LanguageProvider.CurrentLanguage).First(x => x.Value.Item4 == tabInfo.TabType);
            // Set info supplied when creating a menu tab
            tabInfo.Icon = pair.Value.Item2;
            tabInfo.HeaderText = pair.Value.Item1;

            // Create tab
            var tab = CreateTab(tabInfo);

            // Set what managerId this tab should live in
            tab.TabManagerId = model.TabManager.Identifier;
            tab.StartUpArgument = tabInfo.Argument;


            // Clear window and launch tab
            Domain.Raise(new ClearWindowOfFlyoutsEvent());
            Domain.Raise(new OpenTabEvent() { Tab = tab });
        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as MainWindowModel;
                       

            Domain.Raise(new ApplicationUpdateEvent());

            // The index test is awaited before the selected tab is checked and before the window
            // is shown.
            await vm.TestIndex();

            if (vm.TabManager.SelectedTab.TabType == DesktopOrganizerTabType.CheckForUpdatesTab)
            {               

                // When the update check tab is selected, focus moves to the first StartPageTab.
                // First throws if the manager holds none.
                vm.TabManager
                    .FocusTab(vm.TabManager.Tabs
                        .Where(x => x is StartPageTab)
                        .First()
                        .Id);
            }                      
            Visibility = Visibility.Visible;
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The HwndSource exists only after source initialization, so the hook cannot be added
            // in the constructor.
            var source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        const int WM_DEVICECHANGE = 0x219;
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only device change messages whose wParam is arrival (0x8000) or removal complete
            // (0x8004) raise the event. Other device change codes are ignored.
            if ((msg == WM_DEVICECHANGE && wParam.ToInt32() == DBT_DEVICEARRIVAL)
                || (msg == WM_DEVICECHANGE && wParam.ToInt32() == DBT_DEVICEREMOVECOMPLETE))
            {
                Domain.Raise(new ApplicationWindowsDriveMutationEvent());                
            }
            
            // Returning zero without setting handled leaves every message to WPF's usual
            // processing.
            return IntPtr.Zero;
        }

        private void ShowAllCategories_OnOpenTab(object sender, Controls.Events.TabOpenEventArgs e)
        {
            var tab = e.Tab;
            tab.TabManagerId = (DataContext as MainWindowModel).TabManager.Identifier;

            Domain.Raise(new OpenTabEvent() { Tab = tab });
        }
        private void BuyLicense_Click(object sender, RoutedEventArgs e)
        {

            (DataContext as MainWindowModel).LoadInfoTab.Execute(null);
        }

        private void OpenShellTab_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                var button = sender as FrameworkElement;
                // The clicked element's DataContext must be a MinimalTabInfo, or the direct cast
                // throws.
                var tabInfo = (MinimalTabInfo)button.DataContext;
                var model = DataContext as MainWindowModel;

                var tab = CreateTab(tabInfo);

                tab.TabManagerId = model.TabManager.Identifier;

                Domain.Raise(new ClearWindowOfFlyoutsEvent());
                Domain.Raise(new OpenTabEvent() { Tab = tab });
            }
        }

        /// <summary>
        /// The metadata entry whose Item4 matches the tab type supplies the type to instantiate
        /// through its parameterless constructor. That type must implement ITab, because icon,
        /// header, type and argument are then copied onto it from tabInfo.
        /// </summary>
        private ITab CreateTab(MinimalTabInfo tabInfo)
        {
            var pair = TabMetadata.GetMetaDataForTab(LanguageProvider.CurrentLanguage).First(x => x.Value.Item4 == tabInfo.TabType);
            var actualTab = Activator.CreateInstance(pair.Key) as ITab;
            actualTab.Icon = tabInfo.Icon;
            actualTab.HeaderText = tabInfo.HeaderText;
            actualTab.TabType = tabInfo.TabType;
            actualTab.StartUpArgument = tabInfo.Argument;
            
            return actualTab;
        }

        private void StartIndexing_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as MainWindowModel).ApplicationExplorePc.Execute(null);
        }

        private void CheckLicense_Click(object sender, RoutedEventArgs e)
        {
            var window = Ioc.resolver.GetInstance<FirstTimeStartUpWindow>();
            window.Show();
        }


        private void CloseAndUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindowModel)DataContext).CloseAndUpdateApplication.Execute(null);
        }
        private void ShareThoughts_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as MainWindowModel).LaunchFeedbackTab();
        }

        private void MenuCloseButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var model = DataContext as MainWindowModel;
            // Does nothing when the DataContext is not a MainWindowModel, for example after
            // Closing has cleared it.
            if (model != null)
            {
                model.TabManager.SetTabButtonVisible(false);
            }
        }
    }
}
