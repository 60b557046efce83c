/*
 * Code-behind of the transfer tab, which only places the menu toggle on its grid once loaded.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;
using System.Windows;

namespace DesktopOrganizer2.Controls {
    public partial class TransferTabView {
        public TransferTabView() {
            InitializeComponent();
            Loaded += TransferTabView_Loaded;
        }

        private void TransferTabView_Loaded(object sender, RoutedEventArgs e) {
            PlaceMenuToggleOn(grid);
        }


      }
}
