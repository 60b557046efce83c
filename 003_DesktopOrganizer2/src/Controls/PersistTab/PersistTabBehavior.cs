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
        /// One handler per TabControl. It fills the tabs when the control loads and follows the
        /// collection from then on; a source set after loading is filled at once.
        /// </summary>
        private static void ItemsSourceChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is TabControl tab))
            {
                return;
            }

            if (!ItemsSourceHandlers.TryGetValue(tab, out PersistTabItemsSourceHandler handler))
            {
                handler = new PersistTabItemsSourceHandler(tab);
                ItemsSourceHandlers.Add(tab, handler);
            }

            if (tab.IsLoaded)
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
