using DesktopOrganizer2.ViewModels;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.CloseableTab
{
    /// <summary>
    /// Represents a closeable tab item.
    /// </summary>
    public class HeaderTabItem : TabItem
    {
        /// <summary>
        /// The initializes tab instance.
        /// </summary>
        public HeaderTabItem()
        {
        }
    }
}
