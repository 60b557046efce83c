using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.PersistTab
{
    /// <summary>
    /// Attached to a TabControl: ItemsSource holds the tab models, one tab item each, and
    /// SelectedItem the model of the selected tab. The tab items are kept, not regenerated, so a
    /// tab keeps its view when another tab is selected.
    /// </summary>
    public static class PersistTabBehavior
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.RegisterAttached("ItemsSource", typeof(IEnumerable), typeof(PersistTabBehavior),
                new PropertyMetadata(null, ItemsSourceChangeCallback));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(PersistTabBehavior),
                new PropertyMetadata(null, SelectedItemChangeCallback));

        private static readonly ConditionalWeakTable<TabControl, PersistTabItemsSourceHandler> ItemsSourceHandlers =
            new ConditionalWeakTable<TabControl, PersistTabItemsSourceHandler>();

        private static readonly ConditionalWeakTable<TabControl, PersistTabSelectedItemHandler> SelectedItemHandlers =
            new ConditionalWeakTable<TabControl, PersistTabSelectedItemHandler>();

        public static IEnumerable GetItemsSource(DependencyObject element)
        {
            return (IEnumerable)element.GetValue(ItemsSourceProperty);
        }

        public static void SetItemsSource(DependencyObject element, IEnumerable value)
        {
            element.SetValue(ItemsSourceProperty, value);
        }

        public static object GetSelectedItem(DependencyObject element)
        {
            return element.GetValue(SelectedItemProperty);
        }

        /// <summary>
        /// Keeps a binding on the property in place, so the model can still move the selection.
        /// </summary>
        public static void SetSelectedItem(DependencyObject element, object value)
        {
            element.SetCurrentValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// One handler per TabControl. It fills the tabs and follows the collection from the
        /// control's Loaded event on. A control that has already loaded when its first source
        /// arrives (the source is bound inside a parent's Loaded handler) gets no Loaded event of
        /// its own any more, so it is raised here for the new handler; a later source is filled
        /// at once.
        /// </summary>
        private static void ItemsSourceChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is TabControl tab))
            {
                return;
            }

            if (!ItemsSourceHandlers.TryGetValue(tab, out PersistTabItemsSourceHandler handler))
            {
                ItemsSourceHandlers.Add(tab, new PersistTabItemsSourceHandler(tab));
                if (tab.IsLoaded)
                {
                    tab.RaiseEvent(new RoutedEventArgs(FrameworkElement.LoadedEvent, tab));
                }
            }
            else if (tab.IsLoaded)
            {
                handler.Load();
            }
        }

        private static void SelectedItemChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is TabControl tab))
            {
                return;
            }

            SelectedItemHandlers.GetValue(tab, x => new PersistTabSelectedItemHandler(x)).ChangeSelectionFromProperty();
        }
    }
}
