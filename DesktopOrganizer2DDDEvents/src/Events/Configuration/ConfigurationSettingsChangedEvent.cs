/*
 * Domain event struct holding changed settings as a map from ConfigurationSettings to string, the
 * same shape SavedSettings returns.
 */
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Enum;
using System.Collections.Generic;

namespace DesktopOrganizer2.DDD.Events.Configuration
{
    public struct ConfigurationSettingsChangedEvent : IDomainEvent
    {
        public Dictionary<ConfigurationSettings, string> settingChanged { get; set; }
    }
}
