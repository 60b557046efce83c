using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.OptionalExpander
{

    /// <summary>
    /// Derives from the WPF Expander control and adds an ExpanderVisible property.
    /// Use as a drop-in replacement for Expander with the added functionality of an ExpanderVisible property.
    /// </summary>
    public class OptionalExpander : Expander, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to true, so the expander counts as visible until set otherwise.
        /// </summary>
        public static readonly DependencyProperty ExpanderVisibleProperty =
            DependencyProperty.Register("ExpanderVisible", typeof(bool), typeof(OptionalExpander),
                new PropertyMetadata(true, ExpanderVisibleCallback));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs only on an actual change; it raises PropertyChanged without setting a local value,
        /// so a binding or style that supplies ExpanderVisible stays in place.
        /// </summary>
        public static void ExpanderVisibleCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as OptionalExpander).NotifyPropertyChanged(nameof(ExpanderVisible));
        }

        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool ExpanderVisible
        {
            get { return (bool)GetValue(ExpanderVisibleProperty); }
            set
            {
                SetValue(ExpanderVisibleProperty, value);
                // Raised as "ExpanderVisible" on every set, even an unchanged one.
                NotifyPropertyChanged();
            }
        }
    }
}
