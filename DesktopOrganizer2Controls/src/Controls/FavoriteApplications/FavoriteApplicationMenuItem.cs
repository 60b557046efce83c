/*
 * Builds a menu whose header is the current language's applications-tab title and whose items come
 * from a new FavoriteApplicationMenuItemViewModel's MyFavoriteItems. When that list is empty, the
 * menu instead shows a single disabled entry labelled with the language's "None" text.
 */
using System.Linq;
using System.Windows.Controls;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;

namespace DesktopOrganizer2.Controls.FavoriteApplications
{
    public class FavoriteApplicationMenuItem : MenuItem
    {
        /// <summary>
        /// The language is captured once in the constructor, so later language switches do not
        /// change this item's texts.
        /// </summary>
        protected readonly ILanguage TextProvider;

        public FavoriteApplicationMenuItem()
        {
            this.TextProvider = LanguageProvider.CurrentLanguage;
            this.Header = this.TextProvider.ApplicationsTabTitle;
            this.DataContext = new FavoriteApplicationMenuItemViewModel();
            FavoriteApplicationMenuItemViewModel viewModel = this.DataContext as FavoriteApplicationMenuItemViewModel;
            if (viewModel != null)
            {
                this.ItemsSource = viewModel.MyFavoriteItems;
            }
            // WPF does not allow Items to be changed while ItemsSource is in use, so ItemsSource
            // is cleared before the placeholder entry is added.
            if (!this.Items.Cast<DataModels.Business.Application>().Any())
            {
                this.ItemsSource = null;
                this.Items.Add(new MenuItem
                {
                    Header = this.TextProvider.None,
                    IsEnabled = false
                });
            }
        }
    }
}
