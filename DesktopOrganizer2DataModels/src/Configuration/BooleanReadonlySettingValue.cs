using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DataModels.Configuration
{
    public class BooleanReadonlySettingValue : ReadonlySettingValue<bool>
    {
        /// <summary>
        /// Placeholder instance: option type String, setting cast from -1, empty text, and false as its
        /// value.
        /// </summary>
        public BooleanReadonlySettingValue() : this(OptionType.String, (ConfigurationSettings)(-1), string.Empty, false)
        { }

        public BooleanReadonlySettingValue(OptionType optionType, ConfigurationSettings setting, string settingText, bool value) : base(optionType, setting, settingText, value)
        { }
    }
}
