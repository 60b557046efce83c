using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Abstract
{
    /// <summary>
    /// Class holding the properties for various setting values. Using this casses allows for easier handling on the object.
    /// </summary>
    public abstract class SettingValue<T> : ISettingValue
    {
        public SettingValue(OptionType optionType, ConfigurationSettings setting, string settingText, T value)
        {
            OptionType = optionType;
            Setting = setting;
            this._value = value;
            SettingText = settingText;
        }

        public OptionType OptionType { get; }

        /// <summary>
        /// Private auto-property holding the value; Value is read-only and SetValue is the only way
        /// to change it.
        /// </summary>
        private T _value { get; set; }

        public string SettingText { get; }

        public T Value { get => _value; }

        public ConfigurationSettings Setting { get; }

        public void SetValue(T value)
        {
            _value = value;
        }

    }
}
