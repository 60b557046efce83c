/*
 * Binding validation rule that accepts any value whose text contains both a dot and an at sign.
 */
using System.Globalization;
using System.Windows.Controls;
using DesktopOrganizer2.Base;

namespace DesktopOrganizer2.Validation
{
    public class EmailValidationRule : ValidationBase
    {        
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
                return new ValidationResult(false, TextProvider.InvalidEmailAddress);
            if (!(value.ToString().Contains(".") && value.ToString().Contains("@")))
                return new ValidationResult(false, TextProvider.InvalidEmailAddress);
            return ValidationResult.ValidResult;
        }
    }
}
