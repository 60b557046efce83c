/*
 * Code-behind for a tab header that hands its input to the CloseableTabItem it is placed in: close
 * clicks go to that item's close handler, and header presses go to its focus method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DesktopOrganizer2.Adorners;
using DesktopOrganizer2.ViewModels;
using log4net;
using System.Windows.Media.Animation;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Controls.Base;

namespace DesktopOrganizer2.Controls.CloseableTab
{
    /// <summary>
    /// Interaction logic for CloseableHeader.xaml
    /// </summary>
    public partial class CloseableHeader : ControlBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CloseableHeader).FullName);

        public CloseableHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parent must be the CloseableTabItem itself; under any other parent the as-cast yields
        /// null and the call throws.
        /// </summary>
        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            (Parent as CloseableTabItem).button_close_Click(sender, e);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (Parent as CloseableTabItem).FocusOnMe();
        }
    }
}
