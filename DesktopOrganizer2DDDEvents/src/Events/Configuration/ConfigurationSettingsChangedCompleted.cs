using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD.Events.Configuration
{
    /// <summary>
    /// Announces that changed settings have been saved.
    /// </summary>
    public class ConfigurationSettingsChangedCompleted : IDomainEvent
    {
    }
}
