/*
 * Read-only string setting; the parameterless constructor yields a placeholder with option type
 * String, the settings enum value cast from -1, and empty text and value.
 */
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DataModels.Configuration
{
    public class StringReadonlySettingValue : ReadonlySettingValue<string>
    {
        public StringReadonlySettingValue() : this(OptionType.String, (ConfigurationSettings) (-1), string.Empty, string.Empty)
        { }

        public StringReadonlySettingValue(OptionType optionType, ConfigurationSettings setting, string settingText, string value) : base(optionType, setting, settingText, value)
        { }
    }
}
