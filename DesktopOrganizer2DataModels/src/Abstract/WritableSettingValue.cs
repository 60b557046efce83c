using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.DataModels.Abstract
{
    /// <summary>
    /// Abstract WritableSettingValue class, can be inherited from to create a setting with a generic value
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class WritableSettingValue<T> : ViewModelBase, ISettingValue
    {
        /// <summary>
        /// Value is set through the abstract setter, so an override runs before its derived
        /// constructor body.
        /// </summary>
        public WritableSettingValue(OptionType optionType, ConfigurationSettings setting, string settingText, T value)
        {
            OptionType = optionType;
            Setting = setting;
            // Derived setters must not rely on derived fields, which are not yet set here.
            Value = value;
            SettingText = settingText;
        }

        public string SettingText { get; protected set; }

        public OptionType OptionType { get; }

        public abstract T Value { get; set; }

        public ConfigurationSettings Setting { get; }
    }
}
