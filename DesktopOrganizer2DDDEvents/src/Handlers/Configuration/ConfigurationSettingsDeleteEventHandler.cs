/*
 * Runs on each delete event, passing its Setting to ISaveSettings.DeleteSetting and then raising
 * ConfigurationSettingsChangedCompleted.
 */
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Configuration
{
    /// <summary>
    /// Drops one saved setting, then announces that the settings are saved.
    /// </summary>
    public class ConfigurationSettingsDeleteEventHandler : IHandler<ConfigurationSettingsDeleteEvent>
    {
        private readonly ISaveSettings _saveSettings;

        public ConfigurationSettingsDeleteEventHandler(ISaveSettings saveSettings)
        {
            _saveSettings = saveSettings;
        }

        public void Handle(ConfigurationSettingsDeleteEvent raisedEvent)
        {
            _saveSettings.DeleteSetting(raisedEvent.Setting);

            // This is the same event that the change handler raises, so one subscriber sees both
            // edits and deletions.
            Domain.Raise(new ConfigurationSettingsChangedCompleted());
        }
    }
}
