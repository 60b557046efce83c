/*
 * Code-behind of the computer search tab. It focuses the search box on load and copies its text
 * into the results view model on every key press. Return runs the search and Escape clears the
 * box. On unload it disposes a disposable data context. It exposes the TabBase Id through IHasId.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;

namespace DesktopOrganizer2.Controls {
    /// <summary>
    /// Interaktionslogik für SearchComputerView.xaml
    /// </summary>
    public partial class SearchComputerView : TabBase, IHasId
    {

        Guid IHasId.Id { get { return Id; } set { Id = value; } }

        public SearchComputerView() {
            InitializeComponent();
            Loaded += SearchComputerView_Loaded;
            Unloaded += SearchComputerView_Unloaded;
        }

        void SearchComputerView_Loaded(object sender, RoutedEventArgs e) {
            PlaceMenuToggleOn(grid);
        }

        void SearchComputerView_Unloaded(object sender, RoutedEventArgs e) {
            if (DataContext as IDisposable != null) {
                ((IDisposable) DataContext).Dispose();
            }
        }

        async void SearchBox_KeyDown(object sender, KeyEventArgs e) {
            (SearchResults.DataContext as SearchResultsViewModel).SearchQuery = SearchBox.Text;
            if (e.Key == Key.Return) {
                await SearchResults.DoSearch();
            }
            if (e.Key == Key.Escape) {
                // Clearing the box does not reset SearchQuery until the next key press.
                SearchBox.Text = string.Empty;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            SearchBox.Focus();
        }


    }
}
