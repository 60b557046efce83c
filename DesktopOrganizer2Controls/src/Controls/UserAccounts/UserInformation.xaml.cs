/*
 * Handles the events of a connection-settings view and forwards them to the
 * UserInformationViewModel found in DataContext. Each Add handler builds a default connection info
 * of one type and passes it to AddConfiguration. Selection changes, Escape and Cancel call
 * SelectConfiguration, and the delete handlers call RemoveConfiguration. Save and Test both act on
 * the first entry of ActiveConfiguration. Save stores it and raises
 * RemoteFileTransferConfigurationChangedEvent. Test connects, disconnects again on success, and
 * reports the result through a task dialog taken from the IoC container. Every handler
 * dereferences the cast view model, so DataContext must be that type.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Transfer;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model.Tabs;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DesktopOrganizer2.Controls.UserAccounts
{
    /// <summary>
    /// Interaktionslogik für UserInformation.xaml
    /// </summary>
    public partial class UserInformation : ControlBase
    {
        /// <summary>
        /// This is resolved only outside design mode, so it stays null in the designer. Test_Click
        /// is the only member that uses it.
        /// </summary>
        private readonly IDesktopOrganizerTaskDialog _task;

        public UserInformation()
        {
            InitializeComponent();

            if ( !IsInDesignModeStatic )
            {
                _task = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
            }
        }

        private void Save_Click( object sender , RoutedEventArgs e )
        {
            var vm = this.DataContext as UserInformationViewModel;

            // Only the first active entry is saved. When none is active, nothing is saved, but the
            // change event below is still raised.
            if ( vm.ActiveConfiguration.Any() )
            {
                vm.SaveConfiguration( vm.ActiveConfiguration.First() );
            }

            Domain.Raise( new RemoteFileTransferConfigurationChangedEvent() );
        }

        private async void Test_Click( object sender , RoutedEventArgs e )
        {
            var vm = this.DataContext as UserInformationViewModel;

            // The busy flag spans the whole test and is reset after success, failure, or no active
            // configuration alike.
            vm.SetBusy( true );

            if ( vm.ActiveConfiguration.Any() )
            {
                // The result of ConnectAsync chooses the message. A successful connection is
                // closed with DisconnectAsync before the success dialog appears.
                if ( await vm.ActiveConfiguration.First().ConnectAsync() )
                {
                    await vm.ActiveConfiguration.First().DisconnectAsync();
                    _task.ShowMessage( TextProvider.TheConnectionWasTestedSuccessfully , TextProvider.WindowTitle , TaskDialogCommonButtons.OK , SystemTaskDialogIcon.Information );
                }
                else
                {
                    _task.ShowMessage( TextProvider.SettingUpConnectionFailed , TextProvider.WindowTitle , TaskDialogCommonButtons.OK , SystemTaskDialogIcon.Warning );
                }
            }

            vm.SetBusy( false );
        }

        /// <summary>
        /// Each Add handler passes a new default-constructed connection info of a single type.
        /// </summary>
        private void AddSftp_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new SFTPConnectionInfo() );

        private void AddSSHSCP_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new SCPConnectionInfo() );

        private void AddS3_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new S3ConnectionInfo() );

        private void AddFTP_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new FTPConnectionInfo() );

        private void DeleteConfig_Click( object sender , RoutedEventArgs e )
        {
            var vm = this.DataContext as UserInformationViewModel;

            var item = e.Source as FrameworkElement;
            // The clicked element's DataContext gives the row's connection. The entry is then
            // looked up by Id in AvailableConfiguration, so the view model's own instance is
            // removed; if no Id matches, null is passed.
            var clickedConnection = item.DataContext as IConnectionInfo;

            var connection = vm.AvailableConfiguration.FirstOrDefault( x => x.Id == clickedConnection.Id );
            vm.RemoveConfiguration( connection );
        }

        /// <summary>
        /// A cleared selection, or an item that is not an IConnectionInfo, reaches
        /// SelectConfiguration as null.
        /// </summary>
        private void ListView_SelectionChanged( object sender , System.Windows.Controls.SelectionChangedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).SelectConfiguration( ConfigItems.SelectedItem as IConnectionInfo );

        private void ControlBase_KeyDown( object sender , KeyEventArgs e )
        {
            var vm = this.DataContext as UserInformationViewModel;

            if ( e.Key == Key.Escape )
            {
                // Escape resets the selection in both the list and the view model. Clearing
                // SelectedItem can itself fire SelectionChanged, so SelectConfiguration(null) may
                // run twice.
                ConfigItems.SelectedItem = null;
                vm.SelectConfiguration( null );
            }
        }

        private void Cancel_Click( object sender , RoutedEventArgs e )
        {
            var vm = this.DataContext as UserInformationViewModel;

            // This is the same reset as Escape in ControlBase_KeyDown.
            ConfigItems.SelectedItem = null;
            vm.SelectConfiguration( null );
        }

        private void AddOneDrive_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new OneDriveConnectionInfo() );

        private void AddDropBox_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new DropBoxConnectionInfo() );

        private void AddGoogleDrive_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new GoogleDriveConnectionInfo() );

        private void Delete_Click( object sender , RoutedEventArgs e )
        {
            var vm = this.DataContext as UserInformationViewModel;
            // Removes the first active configuration, or passes null when none is active.
            vm.RemoveConfiguration( vm.ActiveConfiguration.FirstOrDefault() );
        }

        private void AzureBlob_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new AzureConnectionInfo() );

        private void WebDav_Click( object sender , RoutedEventArgs e ) => ( this.DataContext as UserInformationViewModel ).AddConfiguration( new WebDavConnectionInfo() );
    }
}
