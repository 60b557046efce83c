using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using System;

namespace DesktopOrganizer2.DataModels.Abstract
{
    /// <summary>
    /// Abstract ReadonlySettingValue class, can be inherited from to create a setting with a generic value
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ReadonlySettingValue<T> : ISettingValue
    {
        /// <summary>
        /// Every member is getter-only, so the setting cannot change after construction.
        /// </summary>
        public ReadonlySettingValue(OptionType optionType, ConfigurationSettings setting, string settingText, T value)
        {
            OptionType = optionType;
            Setting = setting;
            Value = value;
            SettingText = settingText;
        }

        /// <summary>
        /// Text of setting
        /// </summary>
        public string SettingText { get; }

        /// <summary>
        /// Section of setting
        /// </summary>
        public OptionType OptionType { get; }

        /// <summary>
        /// Value of setting
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Enum which can be used to select the setting after creation ( since the virtual machines are fetching this option )
        /// </summary>
        public ConfigurationSettings Setting { get; }
    }
}
