/*
 * Code-behind for TabControlBase that only loads its XAML markup.
 */
using System.Windows;

namespace DesktopOrganizer2.Controls.CloseableTab
{
    public partial class TabControlBaseImpl : TabControlBase
    {
        public TabControlBaseImpl()
        {
            InitializeComponent();
        }
    }
}
