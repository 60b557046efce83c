/*
 * Holds configuration values as text keyed by ConfigurationSettings; the constructor starts the
 * dictionary empty rather than null.
 */
using DesktopOrganizer2.Enum;
using System.Collections.Generic;

namespace DesktopOrganizer2.DataModels.Dto
{
    public class ConfigationContainerDto
    {
        public Dictionary<ConfigurationSettings, string> ConfigurationItems;
        public ConfigationContainerDto()
        {
            ConfigurationItems = new Dictionary<ConfigurationSettings, string>();
        }
    }
}
