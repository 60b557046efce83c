/*
 * Reads the user settings file on every get of SavedSettings and returns its configuration items,
 * deserialized from JSON. A named system semaphore serializes the read and the deserialization.
 * Other processes that open the same name wait on it too, as well as threads in this process.
 */
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using log4net;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DesktopOrganizer2.DDD.Actions
{
    public class ConfigurationContainer : IConfigurationContainer
    {
        /// <summary>
        /// Static and kept between calls. When a read throws an IOException, the text from the last
        /// good read, or empty on the first call, is deserialized instead.
        /// </summary>
        private static string ConfigurationJson = string.Empty;
        static readonly ILog logger = LogManager.GetLogger(typeof(ConfigurationContainer).FullName);

        /// <summary>
        /// Count 1 and maximum 1, so it works as a lock; WaitOne waits with no timeout.
        /// </summary>
        static Semaphore semaphoreObject = new Semaphore(1, 1, "SavedSettings");

        public Dictionary<ConfigurationSettings, string> SavedSettings
        {
            get
            {
                var configurationContainerDto = new ConfigationContainerDto();

                semaphoreObject.WaitOne();

                try
                {
                    var path = ApplicationStrings.GetApplicationUserSettingsPath();

                    if (File.Exists(path))
                    {
                        try
                        {
                            ConfigurationJson = File.ReadAllText(path);
                        }
                        catch (IOException ex)
                        {
                            logger.Error($"Config could not be read", ex);
                        }

                        // Empty text deserializes to null; the default DTO is kept then.
                        configurationContainerDto = JsonConvert.DeserializeObject<ConfigationContainerDto>(ConfigurationJson) ?? configurationContainerDto;
                    }
                }
                finally
                {
                    semaphoreObject.Release();
                }

                // When the file is missing, the items of a freshly constructed DTO are returned.
                return configurationContainerDto.ConfigurationItems;
            }
        }

    }
}
