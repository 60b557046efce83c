/*
 * Test window that, once loaded, puts a MenuAdorner on its grid element.
 */
using System.Windows;
using System.Windows.Documents;
using DesktopOrganizer2.Adorners;

namespace DesktopOrganizer2.Controls.CloseableTab
{
    /// <summary>
    /// Interaction logic for TabControlBaseTestWindow.xaml
    /// </summary>
    public partial class TabControlBaseTestWindow : Window
    {
        public TabControlBaseTestWindow()
        {
            InitializeComponent();
            Loaded += TabControlBaseTestWindow_Loaded;
        }

        private void TabControlBaseTestWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceMenuToggleOn(grid);
        }

        protected void PlaceMenuToggleOn(UIElement element)
        {
            AdornerLayer layer = 
                AdornerLayer.GetAdornerLayer(element);
            // Running from Loaded lets the visual tree above the grid exist; if no adorner layer
            // is found, nothing is added.
            if (layer != null)
            {
                layer.Add(new MenuAdorner(element));
            }
        }
    }
}
