// Stand-in for MahApps.Metro.IconPacks: an icon control with its Kind; the icon itself is a blank placeholder.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.IconPacks
{
    /// <summary>
    /// Only seven kinds exist here, unlike the library's list of thousands, so their numeric values
    /// differ from the library's.
    /// </summary>
    public enum PackIconMaterialKind
    {
        AccountMultiple,
        ArrowUp,
        Close,
        Delete,
        Download,
        Home,
        Upload
    }

    public class PackIconMaterial : Control
    {
        static PackIconMaterial()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIconMaterial), new FrameworkPropertyMetadata(typeof(PackIconMaterial)));
        }

        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconMaterialKind), typeof(PackIconMaterial), new PropertyMetadata(default(PackIconMaterialKind)));

        public PackIconMaterialKind Kind
        {
            get => (PackIconMaterialKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }
}
