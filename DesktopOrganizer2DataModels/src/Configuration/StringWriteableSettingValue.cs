/*
 * Writable string setting whose Value is redeclared as an auto-property, so reads and writes go to
 * this class's own storage instead of the base member.
 */
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DataModels.Configuration
{
    public class StringWriteableSettingValue : WritableSettingValue<string>
    {
        public StringWriteableSettingValue(OptionType optionType, ConfigurationSettings setting, string settingText, string value) : base(optionType, setting, settingText, value)
        {
        }

        public override string Value { get; set; }
    }
}
