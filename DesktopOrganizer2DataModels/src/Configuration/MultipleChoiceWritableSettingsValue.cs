/*
 * Abstract base for writable settings chosen from a set of values. Each choice pairs a value with
 * its display text in TranslatedValues, which starts empty and can be replaced only by derived
 * types. Derived types also define UnsetOption.
 */
using System.Collections.Generic;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Configuration
{
    public abstract class MultipleChoiceWritableSettingsValue<T> : WritableSettingValue<T>
    {
        protected readonly ILanguage TextProvider;

        public List<KeyValuePair<T, string>> TranslatedValues { get;protected set; }
        public abstract void UnsetOption();

        public MultipleChoiceWritableSettingsValue(OptionType optionType, ConfigurationSettings setting, string settingText, T value) : base(optionType, setting, settingText, value)
        {
            // Keeps the language that is current when the setting is built.
            TextProvider = LanguageProvider.CurrentLanguage;
            TranslatedValues = new List<KeyValuePair<T, string>>();
        }
    }
}
