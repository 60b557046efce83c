using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Controls.Events;
using DesktopOrganizer2.DataModels.UI.Tabs;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for ShowAllCategories.xaml: the application categories; a click on one asks
    /// for the applications tab.
    /// </summary>
    public partial class ShowAllCategories : ControlBase
    {
        public delegate void OpenTabEventHandler(object sender, TabOpenEventArgs e);

        /// <summary>
        /// The window hosting this control sets the tab's manager and opens it.
        /// </summary>
        public event OpenTabEventHandler OnOpenTab;

        public ShowAllCategories()
        {
            InitializeComponent();
        }

        private void Category_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnOpenTab?.Invoke(this, new TabOpenEventArgs(new ApplicationsTab()));
        }
    }
}
