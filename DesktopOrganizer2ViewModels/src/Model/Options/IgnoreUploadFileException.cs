/*
 * Presents whether the message for a failed remote file upload is ignored as a boolean option,
 * using the same load-then-raise pattern as the recycle setting. The constructor reads
 * IgnoreRemoteFileUploadError from the saved settings while loading is set, and later assignments
 * raise a ConfigurationSettingsChangedEvent with the new value. UnsetOption asks Yes or No and
 * raises a delete event for the key only on Yes.
 */
using System.Collections.Generic;
using DesktopOrganizer2.DataModels.Configuration;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.ViewModels.Model.Options
{
    /// <summary>
    /// Boolean option bound to IgnoreRemoteFileUploadError. The settingText and value arguments go
    /// to the base, but the constructor then replaces the displayed text with TextProvider's and
    /// the value with the saved one.
    /// </summary>
    public class IgnoreUploadFileException : MultipleChoiceWritableSettingsValue<bool>, IUnsetOption
    {
        private readonly IConfigurationContainer _config;
        private bool _value;
        private readonly bool loading = true;

        public IgnoreUploadFileException(OptionType optionType, ConfigurationSettings setting, string settingText, bool value)
            : base(optionType, setting, settingText, value)
        {
            _config = Ioc.resolver.GetInstance<IConfigurationContainer>();

            base.SettingText = TextProvider.IngoreMessageWhenRemoteFileUploadFailed;

            bool state;
            // Text that bool.TryParse cannot read leaves state false. The key must exist, or the
            // indexer throws.
            bool.TryParse(_config.SavedSettings[ConfigurationSettings.IgnoreRemoteFileUploadError], out state);
            Value = state;
            loading = false;
        }

        public override bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                if (!loading)
                {
                    // bool.ToString writes True or False, which bool.TryParse reads back the next
                    // time the constructor runs.
                    Dictionary<ConfigurationSettings, string> raiseMessage = new Dictionary<ConfigurationSettings, string>
                {
                    {ConfigurationSettings.IgnoreRemoteFileUploadError, value.ToString()}
                };

                    DesktopOrganizer2.DDD.Domain.Raise<ConfigurationSettingsChangedEvent>(new ConfigurationSettingsChangedEvent() { settingChanged = raiseMessage });
                }
                RaisePropertyChanged("Value");
            }
        }

        public override void UnsetOption()
        {
            // As for the recycle-option setting, the question is answered Yes or No, and the title
            // is the window title.
            var result = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>().ShowMessage(TextProvider.AreYouSureYouWantToDeleteThisOption, TextProvider.WindowTitle, TaskDialogCommonButtons.YesNo, SystemTaskDialogIcon.Information);
            if (result == DesktopOrganizer2.Enum.TaskDialogSimpleResult.Yes)
                DesktopOrganizer2.DDD.Domain.Raise<DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsDeleteEvent>(new DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsDeleteEvent() { Setting = ConfigurationSettings.IgnoreRemoteFileUploadError });
        }
    }
}
