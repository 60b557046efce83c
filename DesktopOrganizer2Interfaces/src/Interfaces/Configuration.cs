/*
 * Contracts for reading and saving the user settings keyed by ConfigurationSettings, and for a
 * table that pairs values of T with text.
 */
using System.Collections.Generic;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>The settings the user saved, read fresh on each get.</summary>
    public interface IConfigurationContainer
    {
        Dictionary<ConfigurationSettings, string> SavedSettings { get; }
    }

    public interface ISaveSettings
    {
        void DeleteSetting(ConfigurationSettings setting);

        void SaveMySettings(Dictionary<ConfigurationSettings, string> settings);

        void SaveMySettings(Dictionary<ConfigurationSettings, string> settings, bool overrideSettings);
    }

    public interface ITranslationTable<T>
    {
        /// <summary>
        /// It returns a list of pairs rather than a dictionary, so order is kept and one key may
        /// appear twice.
        /// </summary>
        List<KeyValuePair<T, string>> Text();
    }
}
