/*
 * Converts a RecycleOption into the whole key/text pair from the language table, not just its
 * text. ConvertBack turns such a pair back into its key, and values of any other type give null in
 * both directions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using DesktopOrganizer2.I18N.Provider;
using Microsoft.VisualBasic.FileIO;

namespace DesktopOrganizer2.Converters
{
    /// <summary>
    /// This converter converts values (presumably enum because of naming convention) to keypair text value (set in Language.cs)
    /// </summary>
    public class KeyValueToEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is an exact type check; a null value throws here instead of returning null.
            if (value.GetType() == typeof(RecycleOption))
            {
                return LanguageProvider.Table<RecycleOption>().Text().FirstOrDefault(x => x.Key == (RecycleOption)value);
            }
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value.GetType() == typeof(System.Collections.Generic.KeyValuePair<RecycleOption,string>))
            {
                return ((System.Collections.Generic.KeyValuePair<RecycleOption,string>)value).Key;
            }
            return null;
        }
    }
}
