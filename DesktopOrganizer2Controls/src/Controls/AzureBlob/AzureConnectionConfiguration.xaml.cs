/*
 * Edits the Azure Blob connection in the DataContext, an AzureConnectionInfo, through two
 * dependency properties, Username and Password. Each change callback hands the new value to the
 * CLR setter, which stores it, copies it to the view model when one is present and raises
 * PropertyChanged. The getters read the view model and return null without one. The credentials
 * button asks the task dialog service for a NetworkCredential and writes it to the view model
 * directly.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.Dto;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Controls.AzureBlob {
  public partial class AzureConnectionConfiguration : ControlBase, INotifyPropertyChanged {
    /// <summary>
    /// Default is the empty string; changes go through UsernameChangeCallback into the Username
    /// setter.
    /// </summary>
    public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register( "Username",
                                                                                              typeof( string ),
                                                                                              typeof( AzureConnectionConfiguration ),
                                                                                              new PropertyMetadata( "",
                                                                                                                    UsernameChangeCallback ) );

    public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register( "Password",
                                                                                              typeof( string ),
                                                                                              typeof( AzureConnectionConfiguration ),
                                                                                              new PropertyMetadata( "",
                                                                                                                    PasswordChangeCallback ) );

    private readonly IDesktopOrganizerTaskDialog task;

    public AzureConnectionConfiguration() {
      InitializeComponent();


      // The dialog service is resolved only outside the designer, so task stays null at design
      // time and Credentials_Click would fail there.
      if ( ! IsInDesignModeStatic ) {
        task = Infrastructure.Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
      }
    }

    private void NotifyPropertyChanged( [CallerMemberName]string propertyName = "" ) {
      PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public static void UsernameChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( AzureConnectionConfiguration ) source ).Username = ( string ) e.NewValue;
    }

    public string Username {
      get => ( DataContext as AzureConnectionInfo )?.Username;
      set {
        // SetValue inside the setter reruns the callback once with the same value, which then
        // causes no further change.
        SetValue( UsernameProperty, value );

        // Without an AzureConnectionInfo the value is still kept in the dependency property, but
        // the view model is not touched and no event is raised.
        if ( DataContext is AzureConnectionInfo vm ) {
          vm.Username = value;

          // nameof(vm.Username) yields "Username", the same name as this control's own property.
          NotifyPropertyChanged( nameof( vm.Username ) );
        }
      }
    }

    public static void PasswordChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( AzureConnectionConfiguration ) source ).Password = ( string ) e.NewValue;
    }

    public string Password {
      get => ( DataContext as AzureConnectionInfo )?.Password;
      set {
        SetValue( PasswordProperty, value );

        if ( DataContext is AzureConnectionInfo vm ) {
          vm.Password = value;

          NotifyPropertyChanged( nameof( vm.Password ) );
        }
      }
    }

    private void Credentials_Click( object sender, RoutedEventArgs e ) {
      if ( DataContext is AzureConnectionInfo vm ) {
        NetworkCredential output = task.GetCredentials( "Azure Blob" );

        // Both fields empty means nothing is copied; one non-empty field is enough to overwrite
        // both view model values.
        if ( string.IsNullOrEmpty( output.UserName ) && string.IsNullOrEmpty( output.Password ) ) {
          return;
        }

        vm.Username = output.UserName;
        vm.Password = output.Password;

        // The direct writes above skip the dependency properties, so these events let bindings
        // refresh.
        NotifyPropertyChanged( nameof( vm.Username ) );
        NotifyPropertyChanged( nameof( vm.Password ) );
      }
    }
  }
}
