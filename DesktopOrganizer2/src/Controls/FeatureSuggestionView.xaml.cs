/*
 * Feature suggestion tab whose code-behind only loads its XAML and, once Loaded fires and the
 * visual tree exists, places the menu toggle on its grid.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.ViewModels.Model;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for FeatureSuggestionView.xaml
    /// </summary>
    public partial class FeatureSuggestionView : TabBase
    {
        public FeatureSuggestionView() 
        {
            InitializeComponent();

            Loaded += FeatureSuggestionView_Loaded;

        }

        void FeatureSuggestionView_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceMenuToggleOn(grid);
        }

    }
}
