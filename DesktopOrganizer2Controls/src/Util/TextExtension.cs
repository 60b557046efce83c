using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using System;
using System.Reflection;
using System.Windows.Markup;

namespace DesktopOrganizer2.Util
{
    /// <summary>
    /// Markup extension that looks up a localized string by the name of an ILanguage property given
    /// in t.
    /// </summary>
    public class TextExtension : MarkupExtension
    {
        /// <summary>
        /// The language is captured when the extension is constructed, so a later language change
        /// does not affect values already provided.
        /// </summary>
        private readonly ILanguage TextProvider = LanguageProvider.CurrentLanguage;

        public TextExtension()
        {
        }

        public TextExtension(string t)
        {
            this.t = t;
        }

        public string t { get; set; }

        /// <summary>
        ///     This has been done as a reflection magic because localized/regionalized languages are now splitted into different classes.
        ///     It would be the best to use dynamic, however XAML markup extension doesn't support dynamic
        /// </summary>
        private string ReflectorMagic(string property)
        {
            // Only properties declared on ILanguage itself are found; a misspelled key throws at
            // XAML load time rather than showing blank text.
            if (typeof(ILanguage).GetProperty(property) == null)
                throw new ArgumentException("Translation not found! Did you rebuild the project?");

            return typeof(ILanguage).GetProperty(property).GetValue(TextProvider) as string;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Both a blank key and a key whose translation is null or empty throw, so missing text
            // always fails loudly.
            if (!String.IsNullOrEmpty(t))
            {
                string result = ReflectorMagic(t);
                if (String.IsNullOrEmpty(result))
                    throw new ArgumentException("No text available!");
                return result;
            }
            else
                throw new InvalidOperationException("Argument cannot be blank");
        }
    }
}
