/*
 * Binds each tab strip to its window's tab manager view model and drives it through domain events.
 * Loaded resolves the view model, from the enclosing Window's MainWindowModel or a fresh one in
 * the designer, and only then registers close, open and focus handlers keyed by this control's Id.
 * It then opens a header tab and a start page. The open handler ignores tabs addressed to another
 * manager and turns shutdown and new-window tabs into application events instead of tabs. It
 * focuses an existing tab for singular tab types and labels every other tab from metadata before
 * adding it.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.UI.Tabs;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Metadata;
using DesktopOrganizer2.ViewModels.Model;
using log4net;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.Shutdown;
using DesktopOrganizer2.Controls.CloseableTab;

namespace DesktopOrganizer2.Controls
{
    public partial class MainTabManager : ControlBase {
        
        private static readonly ILog logger = LogManager.GetLogger(typeof (MainTabManager).FullName);
        /// <summary>
        /// Copied from the view model's Identifier on load, outside design mode only.
        /// </summary>
        private Guid _tabManagerId;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainTabManager"/> class.
        /// </summary>
        public MainTabManager() {
            InitializeComponent();
            // The window lookup waits for Loaded because a control being constructed has no parent
            // yet.
            Loaded += MainTabManager_Loaded;
        }

        private void MainTabManager_Loaded(object sender, RoutedEventArgs e) {
            if (!DesignerProperties.GetIsInDesignMode(this)) {
                DependencyObject parent = Parent;
                // Requires the control to sit under a Window whose DataContext is a
                // MainWindowModel.
                while (!(parent is Window)) {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                DataContext = (((Window) parent).DataContext as MainWindowModel).TabManager;
                var model = DataContext as TabManagerViewModel;
                _tabManagerId = model.Identifier;
            }
            else {
                DataContext = new TabManagerViewModel();
                var model = DataContext as TabManagerViewModel;

                new OpenTabEvent {
                    Tab = new HeaderTab {
                        TabManagerId = model.Identifier
                    }
                }.Raise();
                new OpenTabEvent {
                    Tab = new StartPageTab {
                        TabManagerId = model.Identifier
                    }
                }.Raise();
            }

            // Removes the first model tab whose Id matches, after closing every visual
            // CloseableTabItem bound to it, then focuses the last remaining tab; closing Options
            // in [Header, Start, Options] focuses Start.
            Domain.Register<CloseTabEvent>(Id, closeTab => {
                var tabModel = DataContext as TabManagerViewModel;
                foreach (ITab itab in tabModel.Tabs) {
                    if (itab != null && itab.Id == closeTab.TabId) {
                        foreach (CloseableTabItem tabItem in DeskTabs.FindVisualChildren<CloseableTabItem>()) {
                            if (tabItem.DataContext as ITab != null && (tabItem.DataContext as ITab).Id == closeTab.TabId) {
                                tabItem.Close();
                            }
                        }
                        tabModel.RemoveTab(itab);
                        // Stops enumerating Tabs right after RemoveTab has changed it.
                        break;
                    }
                }
                if (tabModel.Tabs.Any()) {
                    tabModel.FocusTab(tabModel.Tabs.Last().Id);
                }
            });
            Domain.Register<OpenTabEvent>(Id, openTab => {
                var model = DataContext as TabManagerViewModel;
                // Each manager only handles tabs addressed to its own Identifier.
                if (model.Identifier != openTab.Tab.TabManagerId) {
                    return;
                }
                if (openTab.Tab.GetType() == typeof(ShutdownApplicationTab)) {
                    // A ShutdownEvent is raised only when this is the sole open MainWindow; the
                    // own window is closed either way.
                    if (Application.Current.Windows.Cast<Window>().Where(x => x.GetType() == typeof(View.MainWindow)).Count() == 1) {
                        new ShutdownEvent().Raise();
                    }
                    
                    this.FindParentOfType<Window>().Close();
                    return;
                }
                if (openTab.Tab.GetType() == typeof(NewWindowTab)) {
                    new ApplicationNewMainWindowEvent().Raise();
                    return;
                }
                // Only attributes declared on the tab's exact type count, and the match is by
                // exact type, so subclasses are treated as different tabs.
                if (openTab.Tab.GetType().CustomAttributes.Any(x => x.AttributeType == typeof(SingularTabAttribute))) {
                    var existingTab = model.Tabs.FirstOrDefault(x => x.GetType() == openTab.Tab.GetType());
                    if (existingTab != null) {
                        new FocusTabEvent() {
                            Tab = existingTab
                        }.Raise();
                        return;
                    }
                }

                if (model != null && model.Identifier == openTab.Tab.TabManagerId) {
                    // Throws before AddTab when the type has no metadata, leaving the model
                    // unchanged.
                    SetTranslatedTabMetadata(openTab.Tab);
                    model.AddTab(openTab.Tab);
                    model.FocusTab(openTab.Tab.Id);
                }
            });
            
            Domain.Register<FocusTabEvent>(Id, focusTab => {
                var model = DataContext as TabManagerViewModel;
                if (model != null && model.Identifier == focusTab.Tab.TabManagerId) {
                    // Already focused tabs are skipped, so the tab button is hidden only on an
                    // actual focus change.
                    if (!focusTab.Tab.Focused) {
                        model.FocusTab(focusTab.Tab.Id);
                        model.SetTabButtonVisible(false);
                    }
                }
            });
            var tabManagerModel = DataContext as TabManagerViewModel;
            
            // These go through the open handler registered above, so they get metadata and focus
            // like any other tab.
            new OpenTabEvent {
                Tab = new HeaderTab {
                    TabManagerId = tabManagerModel.Identifier
                }
            }.Raise();
            new OpenTabEvent {
                Tab = new StartPageTab {
                    TabManagerId = tabManagerModel.Identifier
                }
            }.Raise();

            // Focuses the first tab after the header (the start page) once the defaults are
            // opened, overriding the focus given to the last added tab.
            if (tabManagerModel.Tabs.Any(x => !(x is HeaderTab))) {
                tabManagerModel.FocusTab(tabManagerModel.Tabs.First(x => !(x is HeaderTab)).Id);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void CloseableTabItem_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void SetTranslatedTabMetadata(ITab tab) {
            // Metadata pairs are keyed by exact tab type; Item1 is the translated header text and
            // Item2 the icon.
            var tabMetaData = TabMetadata.GetMetaDataForTab(TextProvider);
            if (tabMetaData.Any(x => x.Key == tab.GetType())) {
                tab.HeaderText = tabMetaData.Where(x => x.Key == tab.GetType()).Select(x => x.Value.Item1).First();
                tab.Icon = tabMetaData.Where(x => x.Key == tab.GetType()).Select(x => x.Value.Item2).First();
            } else {
                throw new ArgumentException(" The metadata of the tab is not added ");
            }
        }
    }
}
