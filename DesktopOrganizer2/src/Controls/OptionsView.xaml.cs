/*
 * Code-behind of the options page. On load it shows the menu toggle on the grid, and on unload it
 * disposes a disposable data context. Clicking a language tile raises a configuration change for
 * the language code and tells the user it applies after restart. Clicking an accent tile applies
 * the theme at once and raises the matching configuration change.
 */
using System.Collections.Generic;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Controls.Grid;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Events.State;

namespace DesktopOrganizer2.Controls {
    public partial class OptionsView {
       
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsView"/> class.
        /// </summary>
        public OptionsView() {
            InitializeComponent();
            Loaded += OptionsView_Loaded;
            Unloaded += OptionsView_Unloaded;
        }

        private void OptionsView_Loaded(object sender, RoutedEventArgs e) {
            PlaceMenuToggleOn(grid);
        }

        private void OptionsView_Unloaded(object sender, RoutedEventArgs e) {
            // The view treats its data context as owned, so it is released whenever the view
            // unloads.
            if (DataContext as IDisposable != null) {
                ((IDisposable) DataContext).Dispose();
            }
        }
        private void Tile_OnClick(object sender, EventArgs e) {
            var source = sender as FrameworkElement;
            if (source != null) {
                // Each language tile's Tag is expected to be an ILanguage type with a
                // parameterless constructor; a null Tag does nothing.
                var type = (Type) source.Tag;
                if (type != null) {
                    // An instance is created only to read its iso3Code.
                    var language = (ILanguage) Activator.CreateInstance(type);
                    var @event = new ConfigurationSettingsChangedEvent()
                    {
                        settingChanged = new Dictionary<ConfigurationSettings, string>() {
                            {ConfigurationSettings.Language, language.iso3Code}
                        }
                    };
                    @event.Raise();
                    // Only the setting change is announced here; the text shown is not switched,
                    // hence the restart message.
                    new MessageBoxEvent {Title = TextProvider.WindowTitle, Message = TextProvider.TheChangesWillTakeEffectAfterRestart}.Raise();

                }
            }
        }

        /// <summary>
        /// The delete button of an option that can be unset asks its option to unset itself.
        /// </summary>
        private void UnsetOption_Click(object sender, RoutedEventArgs e) {
            ((sender as FrameworkElement)?.DataContext as IUnsetOption)?.UnsetOption();
        }

        private void AccentTile_OnClick(object sender, ChangeAccentColorEventArgs e) {
            // Unlike the language, the accent colour is applied immediately, before the setting
            // change is raised.
            AccentColorMenuData.DoChangeTheme(e.Name);
            Domain.Raise(new ConfigurationSettingsChangedEvent { settingChanged = new Dictionary<ConfigurationSettings, string> { { ConfigurationSettings.AccentColor, e.Name } } });
        }
    }
}
