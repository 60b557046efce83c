/*
 * Keeps the tab control's selection and the PersistTabBehavior SelectedItem value in step in both
 * directions. A selection made in the UI is mapped back to the source element that is the selected
 * tab's DataContext and written to SelectedItem. ChangeSelectionFromProperty goes the other way
 * and selects the tab whose DataContext is that value.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.PersistTab
{
    public class PersistTabSelectedItemHandler
    {
        public TabControl Tab { get; private set; }

        public PersistTabSelectedItemHandler(TabControl tab)
        {
            Tab = tab;

            Tab.SelectionChanged += ChangeSelectionFromUi;
        }

        public void Dispose()
        {
            Tab.SelectionChanged -= ChangeSelectionFromUi;
            Tab = null;
        }

        public void ChangeSelectionFromProperty()
        {
            var selectedItem = Tab.GetValue(PersistTabBehavior.SelectedItemProperty);
            // A null value clears the UI selection instead of searching.
            if (selectedItem == null)
            {
                Tab.SelectedItem = null;
                return;
            }

            // If no tab's DataContext equals the value, the current selection stays unchanged.
            foreach (TabItem item in Tab.Items)
            {
                if (item.DataContext == selectedItem)
                {
                    if (item.IsSelected) break;
                    item.IsSelected = true;
                    break;
                }
            }
        }

        private void ChangeSelectionFromUi(object sender, SelectionChangedEventArgs e)
        {
            // Events that only deselect carry no added item and leave SelectedItem unchanged.
            if (e.AddedItems.Count < 1) return;

            if (e.AddedItems[0] is TabItem selectedTabItem)
            {
                SetSelectedItemFromTab(selectedTabItem);
            }
        }

        private void SetSelectedItemFromTab(TabItem selectedTabItem)
        {
            var sourceItems = Tab.GetValue(PersistTabBehavior.ItemsSourceProperty) as IEnumerable;
            if (sourceItems == null) return;

            foreach (var sourceItem in sourceItems)
            {
                // Writes only when the DataContext is found in ItemsSource by reference, so a tab
                // bound to anything else leaves SelectedItem unchanged.
                if (sourceItem == selectedTabItem.DataContext)
                {
                    PersistTabBehavior.SetSelectedItem(Tab, sourceItem);
                    break;
                }
            }
        }
    }
}
