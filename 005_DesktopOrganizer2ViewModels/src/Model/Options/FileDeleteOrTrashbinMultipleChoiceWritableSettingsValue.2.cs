using DesktopOrganizer2.DataModels.Configuration;
using DesktopOrganizer2.Interfaces;
using System;

namespace DesktopOrganizer2.ViewModels.Model.Options
{
    using DDD;
    using DDD.Events.Configuration;
    using Enum;
    using global::DesktopOrganizer2.Infrastructure;
    using Microsoft.VisualBasic.FileIO;
    using I18N.Provider;

/// <summary>
/// Option view model choosing between recycle bin and permanent deletion, stored under
/// DeleteFileOrRecycle as the enum name.
/// </summary>
public class FileDeleteOrTrashbinMultipleChoiceWritableSettingsValue : MultipleChoiceWritableSettingsValue<RecycleOption>, IUnsetOption
    {
        private readonly IConfigurationContainer _config;
        private RecycleOption _value;
        readonly bool loading = true;

        public FileDeleteOrTrashbinMultipleChoiceWritableSettingsValue(OptionType optionType , ConfigurationSettings setting, string settingText, RecycleOption value) : base(optionType, setting, settingText, value)
        {            
            _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            // Localized captions for each RecycleOption value, used by the multiple-choice list.
            this.TranslatedValues = LanguageProvider.Table<RecycleOption>().Text();            
            SettingText = TextProvider.WindowsTrashOrPermanentDelete;
            RecycleOption RecycleOptionValue;
            // If the saved text is not a valid enum name, TryParse leaves RecycleOptionValue at
            // default(RecycleOption), the enum's zero value.
            System.Enum.TryParse(_config.SavedSettings[ConfigurationSettings.DeleteFileOrRecycle], out RecycleOptionValue);
            // Set before loading is cleared so the value read from configuration is not written
            // back as a change.
            Value = RecycleOptionValue;
            loading = false;
        }
       


        public override void UnsetOption()
        {
            var result = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>().ShowMessage(TextProvider.AreYouSureYouWantToDeleteThisOption, TextProvider.WindowTitle, TaskDialogCommonButtons.YesNo, SystemTaskDialogIcon.Information);
            // The setting is removed only on an explicit Yes; No or dismissing does nothing.
            if (result == TaskDialogSimpleResult.Yes)
            {
                Domain.Raise(new ConfigurationSettingsDeleteEvent() { Setting = ConfigurationSettings.DeleteFileOrRecycle });

            }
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
                // During construction no ConfigurationSettingsChangedEvent is raised; afterwards
                // every assignment raises one, even if the value is unchanged.
                if (!loading)
                {
                    // Stored as value.ToString(), the enum name, which the constructor parses back
                    // with Enum.TryParse.
                    var tempDictionary = new System.Collections.Generic.Dictionary<ConfigurationSettings, string> { { ConfigurationSettings.DeleteFileOrRecycle, value.ToString() } };
                    Domain.Raise(new ConfigurationSettingsChangedEvent() { settingChanged = tempDictionary });
                }
                RaisePropertyChanged();

            }
        }       
    }

}
