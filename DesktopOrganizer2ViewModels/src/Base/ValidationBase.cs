using System.Windows.Controls;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Base
{
    /// <summary>
    /// Base of the validation rules: gives each rule the current language for its messages.
    /// </summary>
    public abstract class ValidationBase : ValidationRule
    {
        protected readonly ILanguage TextProvider = LanguageProvider.CurrentLanguage;
    }
}
