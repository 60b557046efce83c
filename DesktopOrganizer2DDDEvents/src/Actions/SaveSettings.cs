/*
 * Writes the settings dictionary as indented JSON to the per-user settings file, either replacing
 * the stored contents or merging into them. Each write runs under a named single-slot semaphore,
 * so saves through that name run one at a time. Deleting a setting removes it from the container's
 * dictionary, then rewrites the file in replace mode.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using Newtonsoft.Json;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DataModels.Dto;


namespace DesktopOrganizer2.DDD.Actions
{
    public class SaveSettings : ISaveSettings
    {
        /// <summary>
        /// Initial and maximum count are both one, so it acts as a lock; being named, it is shared
        /// with anything opening the same name.
        /// </summary>
        private static readonly Semaphore semaphoreObject = new Semaphore(1, 1, "SavedSettings");

        private readonly IConfigurationContainer _config;

        public SaveSettings(IConfigurationContainer config)

        {
            _config = config;

        }

        public void DeleteSetting(ConfigurationSettings setting)

        {
            var settings = _config.SavedSettings;

            settings.Remove(setting);
            // Replace mode is needed here, because a merge would reload the stored file and the
            // removed key would survive from it.
            SaveMySettings(settings, true);
        }

        public void SaveMySettings(Dictionary<ConfigurationSettings,string> settings)
        {
            SaveMySettings(settings,false);
        }

        public void SaveMySettings(Dictionary<ConfigurationSettings, string> settings, bool overrideSettings)
        {
            semaphoreObject.WaitOne();
            try
            {
                // WriteAllText does not create folders, so the directory must exist before the
                // write.
                if (!Directory.Exists(ApplicationStrings.GetApplicationUserSettingsDirectory()))
                {
                    Directory.CreateDirectory(ApplicationStrings.GetApplicationUserSettingsDirectory());
                }

                ConfigationContainerDto item = new ConfigationContainerDto();
                // Replace mode: the file will hold exactly the given entries and none of those
                // stored before.
                if (overrideSettings)
                {
                    foreach (var setting in settings)
                    {
                        item.ConfigurationItems.Add(setting.Key,setting.Value);
                    }
                }
                else
                {

                    // With no file yet, or an empty one, the merge starts from an empty container.
                    if (File.Exists(ApplicationStrings.GetApplicationUserSettingsPath()))
                    {
                        item = JsonConvert.DeserializeObject(File.ReadAllText(ApplicationStrings.GetApplicationUserSettingsPath()), typeof(ConfigationContainerDto)) as ConfigationContainerDto ?? item;
                    }

                    // Given values win over stored ones, and stored keys absent from the
                    // dictionary are kept; e.g. stored {A:1, B:2} plus given {B:3, C:4} is written
                    // as {A:1, B:3, C:4}.
                    foreach (var setting in settings)
                    {
                        if (item.ConfigurationItems.ContainsKey(setting.Key))
                        {
                            item.ConfigurationItems[setting.Key] = setting.Value;
                        }
                        else
                        {
                            item.ConfigurationItems.Add(setting.Key, setting.Value);
                        }
                    }
                }

                File.WriteAllText(ApplicationStrings.GetApplicationUserSettingsPath(),JsonConvert.SerializeObject(item,Formatting.Indented));
            }
            finally
            {
                // Released in finally so a failed read, parse or write does not leave the
                // semaphore held and block every later save.
                semaphoreObject.Release();
            }
        }
        
    }

}
