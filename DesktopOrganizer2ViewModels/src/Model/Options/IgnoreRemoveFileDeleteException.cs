/*
 * Boolean option tied to the DeleteExceptionConfirmation setting. The constructor reads the saved
 * string from the resolved IConfigurationContainer and sets Value while loading is true, so
 * startup raises no change event. Later sets raise a settings-changed event through Domain.
 * UnsetOption raises a delete event only after the user answers Yes.
 */
using DesktopOrganizer2.DataModels.Configuration;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.Infrastructure;

namespace DesktopOrganizer2.ViewModels.Model.Options
{
    /// <summary>
    /// Option view model for ignoring failed remote file deletions; edits raise a settings-changed
    /// event and unsetting raises a delete event, both keyed on DeleteExceptionConfirmation, the key
    /// the transfer view's "don't show again" writes.
    /// </summary>
    public class IgnoreRemoveFileDeleteException : MultipleChoiceWritableSettingsValue<bool>, IUnsetOption
    {
        private readonly IConfigurationContainer _config;
        private bool _value;
        /// <summary>
        /// True only until the end of the constructor; being readonly, it can change only there.
        /// </summary>
        readonly bool loading = true;
 

        public IgnoreRemoveFileDeleteException(OptionType optionType, ConfigurationSettings setting, string settingText, bool value) : base(optionType, setting, settingText, value)
        {
            _config = Ioc.resolver.GetInstance<IConfigurationContainer>();            
            // Sets SettingText after the base constructor has run, using the localized text
            // regardless of the settingText argument.
            this.SettingText = TextProvider.IngoreMessageWhenRemoteFileDeletionFailed;
            var ignorefileException = false;
            // TryParse leaves false for text it cannot parse, so "True" gives true and "yes" gives
            // false.
            bool.TryParse(_config.SavedSettings[ConfigurationSettings.DeleteExceptionConfirmation], out ignorefileException);                                                           
            Value = ignorefileException;

            loading = false;
        }

        public override bool Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (!loading)
                {
                    // bool.ToString writes "True" or "False", which the constructor's TryParse
                    // reads back.
                    var raiseMessage = new System.Collections.Generic.Dictionary<ConfigurationSettings, string> { { ConfigurationSettings.DeleteExceptionConfirmation, value.ToString() } };
                    Domain.Raise(new ConfigurationSettingsChangedEvent() { settingChanged = raiseMessage });
                }
                RaisePropertyChanged();

            }
        }

        public override void UnsetOption()
        {
            var result = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>()
                .ShowMessage(TextProvider.AreYouSureYouWantToDeleteThisOption, TextProvider.WindowTitle, TaskDialogCommonButtons.YesNo,
                    SystemTaskDialogIcon.Information);
            if (result == TaskDialogSimpleResult.Yes)
            {
                Domain.Raise(new ConfigurationSettingsDeleteEvent() { Setting = ConfigurationSettings.DeleteExceptionConfirmation });
            }
        }
    }
}
