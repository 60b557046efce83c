/*
 * Wraps an inner button in a user control and forwards Click subscriptions to it. When the control
 * loads, it focuses that button if its DataContext is a TaskDialogButtonData marked IsDefault.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.TaskDialog
{
    /// <summary>
    /// Interaktionslogik für CommandLink.xaml
    /// </summary>
    public partial class CommandLink : UserControl
    {
        [Category( "Behavior" )]
        public event RoutedEventHandler Click
        {
            // Handlers are attached to the inner button, so the sender they receive is that
            // button, not this control.
            add
            {
                this.CommandLinkButton.Click += value;
            }
            remove
            {
                this.CommandLinkButton.Click -= value;
            }
        }

        public CommandLink()
        {
            this.InitializeComponent();
            this.Loaded += CommandLink_Loaded;
        }

        private void CommandLink_Loaded( object sender , RoutedEventArgs e )
        {
            if ( this.DataContext != null && this.DataContext is TaskDialogButtonData && ( this.DataContext as TaskDialogButtonData ).IsDefault )
            {
                this.CommandLinkButton.Focus();
            }
        }
    }
}
