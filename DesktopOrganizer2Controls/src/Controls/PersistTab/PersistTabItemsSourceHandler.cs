/*
 * Mirrors the collection held in the tab control's PersistTabBehavior ItemsSource value into the
 * control's Items, one tab item per source element. On each Loaded event it subscribes to the
 * collection's change notifications and rebuilds every item, then selects the tab whose
 * DataContext is the SelectedItem value. Add and Remove notifications add or drop single tabs.
 * HeaderTab entries become HeaderTabItem; every other element becomes a CloseableTabItem whose
 * close and focus requests are passed on as domain events. Dispose unsubscribes and clears Tab.
 */
using DesktopOrganizer2.Controls.CloseableTab;
using DesktopOrganizer2.Controls.Events;
using DesktopOrganizer2.DataModels.UI.Tabs;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.Interfaces;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DesktopOrganizer2.Controls.PersistTab
{
    public class PersistTabItemsSourceHandler
    {
        public TabControl Tab { get; private set; }

        public PersistTabItemsSourceHandler(TabControl tab)
        {
            Tab = tab;
            // Setup waits for Loaded, and every later Loaded event repeats the
            // subscribe-and-rebuild.
            Tab.Loaded += TabLoaded;
        }

        private void TabLoaded(object sender, RoutedEventArgs e)
        {
            AttachCollectionChangedEvent();
            LoadItemsSource();
        }

        private void LoadItemsSource()
        {
            var sourceItems = Tab.GetValue(PersistTabBehavior.ItemsSourceProperty) as IEnumerable;
            if (sourceItems == null) return;

            Load(sourceItems);
        }

        private void AttachCollectionChangedEvent()
        {
            var collection = Tab.GetValue(PersistTabBehavior.ItemsSourceProperty) as INotifyCollectionChanged;
            if (collection == null) return;

            // Taken off first, so loading the tab control again does not subscribe twice.
            collection.CollectionChanged -= SourceCollectionChanged;
            collection.CollectionChanged += SourceCollectionChanged;
        }

        /// <summary>
        /// Public form of the full rebuild; unlike TabLoaded it does not touch the change
        /// subscription.
        /// </summary>
        public void Load()
        {
            var sourceItems = Tab.GetValue(PersistTabBehavior.ItemsSourceProperty) as IEnumerable;
            if (sourceItems == null) return;

            Load(sourceItems);
        }

        private void Load(IEnumerable sourceItems)
        {
            // Clearing first means a repeated rebuild yields one tab per source element, not
            // duplicates.
            Tab.Items.Clear();

            foreach (var item in sourceItems)
            {
                AddTabItem(item as ITab);
            }

            // Runs after every item exists, because SelectItem searches the finished Items list.
            SelectItem();
        }

        private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored, so Reset, Replace and Move leave the tabs as they
            // are. Add always appends, whatever e.NewStartingIndex says, so an element inserted at
            // index 0 still becomes the last tab.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        AddTabItem(item as ITab);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        // Matches by reference on DataContext and removes only the first matching
                        // tab.
                        RemoveTabItem(item);
                    }
                    break;
            }
        }

        private void SelectItem()
        {
            var selectedItem = Tab.GetValue(PersistTabBehavior.SelectedItemProperty);
            if (selectedItem == null) return;

            // Only closeable tabs are candidates, so a header entry is never selected here. If no
            // DataContext matches, the selection is left as it is.
            foreach (var item in Tab.Items.Cast<TabItem>().Where(x => x is CloseableTabItem).ToList())
            {
                if (item.DataContext == selectedItem)
                {
                    item.IsSelected = true;
                    break;
                }
            }
        }

        private void RemoveTabItem(object view)
        {
            var tab = Tab.Items.Cast<TabItem>().FirstOrDefault(t => t.DataContext == view);

            if (tab != null)
            {
                Tab.Items.Remove(tab);
            }
        }

        private void AddTabItem(ITab view)
        {
            ContentControl content = new ContentControl();
            // An empty Binding binds Content to the inherited DataContext, so the ContentControl
            // shows the view model itself through whatever template applies.
            content.SetBinding(ContentControl.ContentProperty, new Binding());

            if (!(view is HeaderTab))
            {
                CloseableTabItem tabItem = new CloseableTabItem
                {
                    DataContext = view,
                    Content = content,
                    TabManagerId = view.TabManagerId,
                    TabIcon = view.Icon,
                    TabType = view.TabType,
                    Title = view.HeaderText
                };

                // The handler never removes the tab itself; it raises CloseTabEvent with the tab's
                // Id. Here a tab goes away only through a Remove notification or a rebuild.
                tabItem.OnCloseTab += (object sender, TabCloseEventArgs e) =>
                {
                    if (sender is CloseableTabItem targetTabItem)
                    {
                        if (targetTabItem.DataContext is ITab targetTabDataContext)
                        {
                            Domain.Raise(new CloseTabEvent { TabId = targetTabDataContext.Id });
                        }
                    }
                };

                tabItem.OnFocusTab += (_, e) =>
                {
                    Domain.Raise(new FocusTabEvent { Tab = e.Tab });
                };

                Tab.Items.Add(tabItem);

                // The first tab added to an unselected control becomes selected; in a rebuild,
                // SelectItem may move the selection afterwards.
                if (Tab.SelectedItem == null) 
                {
                    tabItem.IsSelected = true;
                }
            }
            else
            {
                // Header entries get no DataContext of their own and no close or focus handlers.
                Tab.Items.Add(new HeaderTabItem());
            }
        }

        public void Dispose()
        {
            var collection = Tab.GetValue(PersistTabBehavior.ItemsSourceProperty) as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged -= SourceCollectionChanged;
            }

            // After this, any call that reads Tab throws NullReferenceException.
            Tab = null;
        }
    }
}
