/*
 * A tile for one accent color that reports clicks through OnClick, passing the Name read from its
 * data context in a ChangeAccentColorEventArgs.
 */
using System.Windows.Controls;
using System.Windows.Input;
using DesktopOrganizer2.Events;

namespace DesktopOrganizer2.Controls.Grid
{
    /// <summary>
    /// Interaction logic for AccentTile.xaml
    /// </summary>
    public partial class AccentTile : UserControl
    {
        public delegate void OnClickHandler(object sender, ChangeAccentColorEventArgs e);

        public event OnClickHandler OnClick;

        public AccentTile()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.OnClick != null)
            {
                // With dynamic, Name is looked up at run time, so any data context object with a
                // Name convertible to string works. Nothing is raised when there are no
                // subscribers or no data context.
                dynamic accent = this.DataContext;
                if (accent != null)
                {
                    this.OnClick(this, new ChangeAccentColorEventArgs
                    {
                        Name = (string)accent.Name
                    });
                }
            }
        }
    }
}
