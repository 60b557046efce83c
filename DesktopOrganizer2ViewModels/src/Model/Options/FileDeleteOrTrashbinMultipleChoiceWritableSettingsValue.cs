/*
 * Presents the choice between deleting a file for good and sending it to the recycle bin as a
 * multiple-choice option, and writes changes back as configuration events. The constructor loads
 * the current answer from the saved settings while loading is still set, so that first assignment
 * only notifies the view. Every later assignment to Value also raises a
 * ConfigurationSettingsChangedEvent carrying the enum name. UnsetOption asks for confirmation and,
 * on Yes, raises a delete event for the same key.
 */
using DesktopOrganizer2.DataModels.Configuration;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using Microsoft.VisualBasic.FileIO;
using System.Collections.Generic;

namespace DesktopOrganizer2.ViewModels.Model.Options
{
    /// <summary>
    /// Setting for whether deleting a file sends it to the recycle bin or removes it for good.
    /// Changes are raised as configuration events, stored under RememberThisAnswer as the enum
    /// name, the answer the explorer's delete dialog remembers.
    /// </summary>
    public class FileDeleteOrTrashbinMultipleChoiceWritableSettingsValue : MultipleChoiceWritableSettingsValue<RecycleOption>, IUnsetOption
    {
        private readonly IConfigurationContainer _config;
        private RecycleOption _value;
        /// <summary>
        /// True only while the constructor runs. A readonly field can still be assigned in the
        /// constructor, which clears it after the initial load so the setter can tell loading apart
        /// from later changes.
        /// </summary>
        private readonly bool loading = true;

        public FileDeleteOrTrashbinMultipleChoiceWritableSettingsValue(OptionType optionType, ConfigurationSettings setting, string settingText, RecycleOption value)
            : base(optionType, setting, settingText, value)
        {
            _config = Ioc.resolver.GetInstance<IConfigurationContainer>();

            this.TranslatedValues = LanguageProvider.Table<RecycleOption>().Text();
            base.SettingText = TextProvider.WindowsTrashOrPermanentDelete;

            RecycleOption option;
            // The saved answer overrides the value argument. If the stored text is not a
            // RecycleOption name, TryParse leaves option at the enum's default, and a missing key
            // makes the dictionary indexer throw.
            RecycleOption.TryParse(_config.SavedSettings[ConfigurationSettings.RememberThisAnswer], out option);
            Value = option;
            loading = false;
        }

        public override RecycleOption Value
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
                    // The name written here, such as SendToRecycleBin, is the same text the
                    // constructor parses back with TryParse.
                    Dictionary<ConfigurationSettings, string> raiseMessage = new Dictionary<ConfigurationSettings, string>
                {
                    {ConfigurationSettings.RememberThisAnswer, value.ToString()}
                };

                    DesktopOrganizer2.DDD.Domain.Raise<ConfigurationSettingsChangedEvent>(new ConfigurationSettingsChangedEvent() { settingChanged = raiseMessage });
                }
                RaisePropertyChanged("Value");
            }
        }

        public override void UnsetOption()
        {
            var result = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>().ShowMessage(TextProvider.AreYouSureYouWantToDeleteThisOption, TextProvider.WindowTitle, TaskDialogCommonButtons.YesNo, SystemTaskDialogIcon.Information);
            if (result == TaskDialogSimpleResult.Yes)
            {
                Domain.Raise(new ConfigurationSettingsDeleteEvent() { Setting = ConfigurationSettings.RememberThisAnswer });
            }
        }
    }
}
