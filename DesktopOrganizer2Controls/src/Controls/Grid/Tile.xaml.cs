/*
 * A generic clickable tile that forwards its grid's left mouse-down to OnClick subscribers,
 * passing the mouse event arguments as the EventArgs.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace DesktopOrganizer2.Controls.Grid
{
    /// <summary>
    /// Interaction logic for Tile.xaml
    /// </summary>
    public partial class Tile : UserControl
    {
        public delegate void OnClickHandler(object sender, EventArgs e);

        public event OnClickHandler OnClick;

        public Tile()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event is null when nobody has subscribed, so the check avoids calling a null
            // delegate.
            if (this.OnClick != null)
            {
                this.OnClick(this, e);
            }
        }
    }
}
