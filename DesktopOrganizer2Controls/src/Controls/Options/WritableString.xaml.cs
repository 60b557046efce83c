/*
 * An options editor for one string setting. Save reads the StringWriteableSettingValue from the
 * data context and raises a ConfigurationSettingsChangedEvent through Domain.
 */
using System.Collections.Generic;
using System.Windows;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.DataModels.Configuration;

namespace DesktopOrganizer2.Controls.Options
{
    /// <summary>
    /// Interaction logic for WritableString.xaml
    /// </summary>
    public partial class WritableString : ControlBase
    {
        public WritableString()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The event's dictionary holds exactly one entry, mapping this control's Setting to its
        /// current Value. Handlers therefore see only this setting as changed, and this control
        /// does no persisting itself.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            StringWriteableSettingValue writableString =
                this.DataContext as StringWriteableSettingValue;
            Domain.Raise(new ConfigurationSettingsChangedEvent
            {
                settingChanged = new Dictionary<ConfigurationSettings, string>
                {
                    {
                        writableString.Setting,
                        writableString.Value
                    }
                }
            });
        }
    }
}
