/*
 * Supplies one fixed imageres.dll icon to WPF bindings through the base ImageConverter's icon
 * lookup and ImageSource conversion.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DesktopOrganizer2.Converters
{
    /// <summary>
    /// ConvertBack is inherited from the base and throws NotSupportedException, so only one-way
    /// bindings work.
    /// </summary>
    [ValueConversion(typeof (string), typeof (ImageSource))]
    public class GenericImageConverter : ImageConverter
    {
        public override object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Ignores the bound value and always shows the same imageres.dll icon.
            return ToImageSource(TryResolveIcon("%windir%\\system32\\imageres.dll", "-2"));
        }
    }
}
