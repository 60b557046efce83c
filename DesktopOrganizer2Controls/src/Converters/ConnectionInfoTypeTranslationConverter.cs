/*
 * Converts a ConnectionOperationType value to its display text. It builds a new translation table
 * on every call and takes the first pair whose key matches. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Table;

namespace DesktopOrganizer2.Converters
{
    [ValueConversion(typeof (ConnectionOperationType), typeof (string))]
    public class ConnectionInfoTypeTranslationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var transcriptionTable = new ConnectionOperationTypeTranslationTable();
            // A null value makes this unboxing cast throw.
            var typeNeedle = (ConnectionOperationType) value;
            return transcriptionTable.Text().FirstOrDefault(x => x.Key == typeNeedle).Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
