/*
 * Domain event struct naming one ConfigurationSettings value to delete.
 */
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DDD.Events.Configuration
{
    public struct ConfigurationSettingsDeleteEvent : IDomainEvent
    {
        public ConfigurationSettings Setting { get; set; }
    }
}
