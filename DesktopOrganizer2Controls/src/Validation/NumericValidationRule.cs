/*
 * Validation rule that accepts a value only if its text parses as a 32-bit int.
 */
using System.Globalization;
using System.Windows.Controls;
using DesktopOrganizer2.Base;
using DesktopOrganizer2.I18N.Provider;

namespace DesktopOrganizer2.Validation
{
    public class NumericValidationRule : ValidationBase
    {
        
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Decimals, empty text and out-of-range numbers such as 3000000000 all fail here.
            if (!int.TryParse(value.ToString(), out _))
                return new ValidationResult(false, TextProvider.ValueMustBeANumber);
            return ValidationResult.ValidResult;
        }
    }
}
