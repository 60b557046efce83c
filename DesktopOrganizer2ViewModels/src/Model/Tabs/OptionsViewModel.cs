/*
 * Builds the options tab: the registration and application setting rows, one tile per language
 * found by reflection, and the accent color list. InitSettings reads the saved configuration,
 * raises change events for missing defaults and rebuilds the collections from scratch. The
 * constructor runs it once, and again whenever ConfigurationSettingsChangedCompleted is raised. It
 * then notifies the three setting properties, because InitSettings replaces the fields without
 * going through their setters. Accent colors are built once and are not refreshed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DataModels.Configuration;
using DesktopOrganizer2.DataModels.UI.Tiles;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.ViewModels.Model.Options;
using DesktopOrganizer2.ViewModels.Utility;
using GalaSoft.MvvmLight;
using log4net;
using MahApps.Metro.IconPacks;
using NSubstitute;

namespace DesktopOrganizer2.ViewModels.Model.Tabs
{
    public class OptionsViewModel : DesktopOrganizerViewModelBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(OptionsViewModel).FullName);

        private readonly IKeyCheck _keyCheck;
        private readonly IConfigurationContainer _config;

        private ObservableCollection<ITileWithType> _languageCollection;
        private ObservableCollection<ISettingValue> _registrationSettings;
        private ObservableCollection<ISettingValue> _appSettings;
        private ObservableCollection<AccentColorMenuData> _accentColors;

        public OptionsViewModel()
        {
            // _config must be set before InitSettings runs below, because outside design mode
            // InitSettings reads its SavedSettings.
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                _keyCheck = Ioc.resolver.GetInstance<IKeyCheck>();

                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            }
            else
            {
                _keyCheck = Substitute.For<IKeyCheck>();
                _config = Substitute.For<IConfigurationContainer>();
            }
            InitSettings();

            _accentColors = new ObservableCollection<AccentColorMenuData>();
            // Each MahApps accent supplies its brushes from its resource dictionary. The as cast
            // leaves a brush null if that resource is not a Brush.
            foreach (var item in MahApps.Metro.ThemeManager.Accents)
            {
                _accentColors.Add(new AccentColorMenuData
                {
                    Name = item.Name,
                    ColorBrush = item.Resources["AccentColorBrush"] as Brush,
                    BorderColorBrush = item.Resources["AccentBorderColorBrush"] as Brush
                });
            }

            // Subscribed under this view model's Id. Each completed settings change rebuilds the
            // setting and language collections and tells bindings that the three properties
            // changed.
            DesktopOrganizer2.DDD.Domain.Register<DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsChangedCompleted>(Id,
                settings =>
                {
                    InitSettings();
                    RaisePropertyChanged("RegistrationSettings");
                    RaisePropertyChanged("LanguageSettings");
                    RaisePropertyChanged("ApplicationSettings");
                });
        }

        /// <summary>
        /// Assigns new collections to _registrationSettings, _appSettings and _languageCollection.
        /// Holders of the old instances see the rebuild only through a property change
        /// notification.
        /// </summary>
        private void InitSettings()
        {
            var settings = new Dictionary<ConfigurationSettings, string>();
            _registrationSettings = new ObservableCollection<ISettingValue>();
            _appSettings = new ObservableCollection<ISettingValue>();

            // In the designer, settings stays an empty dictionary, so both language-default
            // branches further down run as well.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                _registrationSettings.Add(new BooleanReadonlySettingValue(OptionType.Registration, ConfigurationSettings.IsRegistered, "[ISREGISTERD]", true));
                _registrationSettings.Add(new StringReadonlySettingValue(OptionType.Account, ConfigurationSettings.UserEmail, "[USEREMAIL]", "jane.doe@mail.example"));
            }
            else
            {
                settings = _config.SavedSettings;

                // Boolean.Parse below indexes IsRegistered unconditionally. A missing entry is
                // therefore added locally as False and also raised as a configuration change.
                if (!settings.ContainsKey(ConfigurationSettings.IsRegistered))
                {
                    Dictionary<ConfigurationSettings, string> raiseMessage = new Dictionary<ConfigurationSettings, string>();
                    raiseMessage.Add(ConfigurationSettings.IsRegistered, false.ToString());
                    settings.Add(ConfigurationSettings.IsRegistered, false.ToString());

                    DesktopOrganizer2.DDD.Domain.Raise<DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsChangedEvent>(new DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsChangedEvent() { settingChanged = raiseMessage });
                }

                // The writable email row is always added, with an empty value when no email is
                // stored.
                string value = string.Empty;
                if (settings.ContainsKey(ConfigurationSettings.UserEmail))
                {
                    value = settings[ConfigurationSettings.UserEmail];
                }

                _registrationSettings.Add(new StringWriteableSettingValue(OptionType.Account, ConfigurationSettings.UserEmail, TextProvider.UserEmail, value));
                _registrationSettings.Add(new BooleanReadonlySettingValue(OptionType.Registration, ConfigurationSettings.IsRegistered, TextProvider.UserIsRegistered, Boolean.Parse(settings[ConfigurationSettings.IsRegistered])));
                // When registered, a read-only email row is added as well. This indexes UserEmail
                // directly, so a registered configuration needs a stored email or the indexer
                // throws.
                if (Boolean.Parse(settings[ConfigurationSettings.IsRegistered]))
                    _registrationSettings.Add(new StringReadonlySettingValue(OptionType.Account, ConfigurationSettings.UserEmail, TextProvider.UserEmail, settings[ConfigurationSettings.UserEmail].ToString()));


                // Each application setting row appears only when its key is stored.
                // RememberThisAnswer holds a RecycleOption name, which Enum.Parse turns back into
                // the enum; Enum.Parse throws on text that is not a member name.
                if (settings.ContainsKey(ConfigurationSettings.RememberThisAnswer))
                    _appSettings.Add(new FileDeleteOrTrashbinMultipleChoiceWritableSettingsValue(OptionType.FileProcessing, ConfigurationSettings.RememberThisAnswer, TextProvider.WindowsTrashOrPermanentDelete, (Microsoft.VisualBasic.FileIO.RecycleOption)System.Enum.Parse(typeof(Microsoft.VisualBasic.FileIO.RecycleOption), settings[ConfigurationSettings.RememberThisAnswer].ToString())));


                if (settings.ContainsKey(ConfigurationSettings.DeleteExceptionConfirmation))
                    _appSettings.Add(new IgnoreRemoveFileDeleteException(OptionType.Registration, ConfigurationSettings.DeleteExceptionConfirmation, TextProvider.IngoreMessageWhenRemoteFileDeletionFailed, bool.Parse(settings[ConfigurationSettings.DeleteExceptionConfirmation].ToString())));


                if (settings.ContainsKey(ConfigurationSettings.IgnoreRemoteFileUploadError))
                    _appSettings.Add(new IgnoreUploadFileException(OptionType.Registration, ConfigurationSettings.IgnoreRemoteFileUploadError, TextProvider.IngoreMessageWhenRemoteFileUploadFailed, bool.Parse(settings[ConfigurationSettings.IgnoreRemoteFileUploadError].ToString())));

            }

            _languageCollection = new ObservableCollection<ITileWithType>();
            // Every non-abstract type in the Desktop.Tech.I18N assembly that implements ILanguage
            // becomes a language tile. Assembly.Load throws if that assembly cannot be found.
            var availableLanguages = Assembly.Load("Desktop.Tech.I18N").GetTypes().Where(x => !x.IsAbstract && typeof(ILanguage).IsAssignableFrom(x));

            // A missing persisted language is raised as English by its iso3Code, but the local
            // settings dictionary is left unchanged.
            if (!settings.ContainsKey(ConfigurationSettings.PersistedLanguage))
            {
                Dictionary<ConfigurationSettings, string> raiseMessage = new Dictionary<ConfigurationSettings, string>
                {
                    {ConfigurationSettings.PersistedLanguage, new DesktopOrganizer2.I18N.Languages.English().iso3Code}
                };
                DesktopOrganizer2.DDD.Domain.Raise<DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsChangedEvent>(new DesktopOrganizer2.DDD.Events.Configuration.ConfigurationSettingsChangedEvent() { settingChanged = raiseMessage });
            }

            // A missing Language entry is filled only in the local dictionary and is not raised.
            // It is taken from the current culture's three-letter name, lowercased before the
            // case-sensitive comparison with iso3Code below.
            if (!settings.ContainsKey(ConfigurationSettings.Language))
            {
                // Example: a German culture gives "deu", so the German tile, if present, is shown
                // as selected until a language tile is chosen.
                settings.Add(ConfigurationSettings.Language, Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToLower());
            }

            foreach (var item in availableLanguages)
            {
                // Activator.CreateInstance needs a public parameterless constructor on each
                // language type. The string comparison is ordinal and case-sensitive; only the
                // matching language's tile gets Visible, and every other tile gets Hidden.
                var language = Activator.CreateInstance(item) as ILanguage;
                var visibility = settings[ConfigurationSettings.Language].ToString() == language.iso3Code ? Visibility.Visible : Visibility.Hidden;

                // Tiles get a new Guid on every rebuild, so their ids do not stay the same across
                // settings changes.
                _languageCollection.Add(new TypeTile(Guid.NewGuid(), language.LanguageLocalName, string.Empty, visibility, PackIconModernKind.Chat, PackIconModernKind.CompareFlat, item));
            }
        }

        /// <summary>
        /// The setters replace the whole collection and notify, while InitSettings bypasses them
        /// and assigns the fields directly.
        /// </summary>
        public ObservableCollection<ITileWithType> LanguageSettings
        {
            get
            {
                return _languageCollection;
            }
            set
            {
                _languageCollection = value;
                RaisePropertyChanged("LanguageSettings");
            }
        }

        public ObservableCollection<ISettingValue> RegistrationSettings
        {
            get
            {
                return _registrationSettings;
            }
            set
            {
                _registrationSettings = value;
                RaisePropertyChanged("RegistrationSettings");
            }
        }


        public ObservableCollection<ISettingValue> ApplicationSettings
        {
            get
            {
                return _appSettings;
            }
            set
            {
                _appSettings = value;
                RaisePropertyChanged("ApplicationSettings");
            }
        }

        public ObservableCollection<AccentColorMenuData> AccentColors
        {
            get { return _accentColors; }
        }

    }
}
