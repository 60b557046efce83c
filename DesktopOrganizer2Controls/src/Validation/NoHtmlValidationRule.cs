/*
 * Checks text against a fixed list of forbidden substrings using ordinal string.Contains, and
 * reports a failure with an empty error message.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using DesktopOrganizer2.Base;
using DesktopOrganizer2.I18N.Provider;

namespace DesktopOrganizer2.Validation
{
    /// <summary>
    /// Rejects any string containing an angle bracket; non-string values, null included, are always
    /// invalid.
    /// </summary>
    public class NoHtmlValidationRule : ValidationBase
    {
        /// <summary>
        /// Entries are matched as substrings, so a multi-character entry added here would also
        /// work.
        /// </summary>
        private static readonly List<string> _forbidden = new List<string>
        {
            ">",
            "<"
        };

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string stringValue)
            {
                foreach (var element in _forbidden)
                {
                    // Stops at the first match; for example "a<b" passes the ">" check, then fails
                    // on "<".
                    if (stringValue.Contains(element))
                        return new ValidationResult(false, string.Empty);
                }
                return ValidationResult.ValidResult;
            }
            // Values are not converted with ToString, so a boxed number fails as well.
            return new ValidationResult(false, string.Empty);
        }
    }
}
