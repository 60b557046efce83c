// Stand-in for MahApps.Metro.IconPacks: an icon control with its Kind; the icon itself is a blank placeholder.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.IconPacks
{
    /// <summary>
    /// Only eighteen kinds exist here, unlike the library's much longer list, so their numeric
    /// values differ from the library's.
    /// </summary>
    public enum PackIconModernKind
    {
        Add,
        Application,
        CalendarAlt,
        Chat,
        Close,
        Cog,
        CompareFlat,
        Connect,
        Cursor,
        Edit,
        InformationCircle,
        Magnify,
        OfficeSuite,
        OpenFolder,
        PageEmpty,
        Power,
        Tools,
        User
    }

    public class PackIconModern : Control
    {
        static PackIconModern()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIconModern), new FrameworkPropertyMetadata(typeof(PackIconModern)));
        }

        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconModernKind), typeof(PackIconModern), new PropertyMetadata(default(PackIconModernKind)));

        public PackIconModernKind Kind
        {
            get => (PackIconModernKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }
}
