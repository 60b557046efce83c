/*
 * Runs on each settings change event and passes the event's settingChanged to
 * ISaveSettings.SaveMySettings.
 */
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.Configuration
{
    /// <summary>
    /// Merges the changed settings into the saved ones, then announces that they are saved.
    /// </summary>
    public class ConfigurationSettingsChangedEventHandler : IHandler<ConfigurationSettingsChangedEvent>
    {
        private readonly ISaveSettings _saveSettings;

        public ConfigurationSettingsChangedEventHandler(ISaveSettings saveSettings)
        {
            _saveSettings = saveSettings;
        }

        public void Handle(ConfigurationSettingsChangedEvent raisedEvent)
        {
            // A null settingChanged skips the save, but the completion event below is still
            // raised, so listeners are told even when nothing was written.
            if (raisedEvent.settingChanged != null)
                _saveSettings.SaveMySettings(raisedEvent.settingChanged);

            Domain.Raise(new ConfigurationSettingsChangedCompleted());
        }
    }
}
