using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.ViewModels.Model;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for LicenseInfoView.xaml
    /// </summary>
    public partial class LicenseInfoView : TabBase
    {        
        /// <summary>
        /// Licence information tab view; the menu toggle is added only after loading.
        /// </summary>
        public LicenseInfoView()
        {
            InitializeComponent();

            Loaded += LicenseInfoView_Loaded;
        }

        /// <summary>
        /// Done on Loaded because the grid must be part of the live visual tree.
        /// </summary>
        void LicenseInfoView_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceMenuTroggleOn(grid);
        }
        
    }
}
