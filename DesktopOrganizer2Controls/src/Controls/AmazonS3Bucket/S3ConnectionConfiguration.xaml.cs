/*
 * Edits the S3 connection held in the DataContext, an S3ConnectionInfo whose Username, Password
 * and DisplayName serve as access key, secret and display name. Each of the three dependency
 * properties has a change callback that feeds the CLR setter. That setter stores the value, copies
 * it to the view model and raises PropertyChanged, while the getters read the view model, not the
 * dependency property. When the control loads, it asks IAM for the user name behind the stored key
 * and shows it. The credentials button and the region combo box write to the view model directly
 * and then raise change notifications themselves.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using Amazon;
using Amazon.IdentityManagement;
using Amazon.IdentityManagement.Model;

using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.Dto;
using DesktopOrganizer2.Interfaces;

using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.Controls.AmazonS3Bucket {
  public partial class S3ConnectionConfiguration : ControlBase, INotifyPropertyChanged {
    /// <summary>
    /// Default is the empty string; a change runs AccessKeyIdChangeCallback, which passes the new
    /// value through the AccessKeyId setter.
    /// </summary>
    public static readonly DependencyProperty AccessKeyIdProperty = DependencyProperty.Register( "AccessKeyId",
                                                                                                 typeof( string ),
                                                                                                 typeof( S3ConnectionConfiguration ),
                                                                                                 new PropertyMetadata( "",
                                                                                                                       AccessKeyIdChangeCallback ) );

    public static readonly DependencyProperty SecretProperty = DependencyProperty.Register( "Secret",
                                                                                            typeof( string ),
                                                                                            typeof( S3ConnectionConfiguration ),
                                                                                            new PropertyMetadata( "", SecretChangeCallback ) );

    public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register( "DisplayName",
                                                                                                 typeof( string ),
                                                                                                 typeof( S3ConnectionConfiguration ),
                                                                                                 new PropertyMetadata( "",
                                                                                                                       DisplayNameChangeCallback ) );

    /// <summary>
    /// Stays null in the designer, where the constructor skips resolving it from the IoC container.
    /// </summary>
    private readonly IDesktopOrganizerTaskDialog task;

    public S3ConnectionConfiguration() {
      InitializeComponent();

      if ( ! IsInDesignModeStatic ) {
        task = Infrastructure.Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
      }

      Loaded += S3ConnectionConfiguration_Loaded;
    }

    private async void S3ConnectionConfiguration_Loaded( object sender, RoutedEventArgs e ) {
      S3ConnectionInfo vm = DataContext as S3ConnectionInfo;

      try {
        // The IAM client uses the stored Username as access key, Password as secret and Endpoint
        // as region, and is disposed when the block ends.
        using ( AmazonIdentityManagementServiceClient iamClient = new AmazonIdentityManagementServiceClient( vm.Username, vm.Password, vm.Endpoint ) ) {
          GetUserResponse response = await iamClient.GetUserAsync();
          vm.DisplayName = response.User.UserName;
        }
      } // ReSharper disable once EmptyGeneralCatchClause
      catch { }

      // Runs whether or not the lookup succeeded; any exception is swallowed, so a failed call
      // leaves DisplayName at its previous value.
      vm.RaisePropertyChanged( nameof( vm.DisplayName ) );
      UpdateChanged();
    }

    /// <summary>
    /// CallerMemberName fills in the caller's name when no name is passed, as in
    /// ComboBox_SelectionChanged, where it becomes "ComboBox_SelectionChanged".
    /// </summary>
    private void NotifyPropertyChanged( [CallerMemberName]string propertyName = "" ) {
      PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void Credentials_Click( object sender, RoutedEventArgs e ) {
      if ( DataContext is S3ConnectionInfo vm ) {
        S3VerifyUserResponse output = task.GetCredentials( vm.Endpoint );

        // Only both empty counts as no result: an empty key with a non-empty secret still
        // overwrites all three view model values.
        if ( string.IsNullOrEmpty( output.AccessKeyId ) && string.IsNullOrEmpty( output.Secret ) ) {
          return;
        }

        // These writes bypass the dependency properties, so UpdateChanged is what tells bindings
        // on this control to read the new values.
        vm.DisplayName = output.DisplayName;
        vm.Username = output.AccessKeyId;
        vm.Password = output.Secret;

        UpdateChanged();
      }
    }

    private void UpdateChanged() {
      NotifyPropertyChanged( nameof( DisplayName ) );
      NotifyPropertyChanged( nameof( AccessKeyId ) );
      NotifyPropertyChanged( nameof( Secret ) );
    }

    public static void AccessKeyIdChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( S3ConnectionConfiguration ) source ).AccessKeyId = ( string ) e.NewValue;
    }

    public string AccessKeyId {
      get => ( DataContext as S3ConnectionInfo )?.Username;
      set {
        // SetValue here runs the change callback, which calls this setter again with the same
        // value; the second SetValue finds no change, so the loop stops after one pass.
        SetValue( AccessKeyIdProperty, value );

        ( DataContext as S3ConnectionInfo ).Username = value;

        NotifyPropertyChanged( nameof( AccessKeyId ) );
      }
    }

    public static void SecretChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( S3ConnectionConfiguration ) source ).Secret = ( string ) e.NewValue;
    }

    public string Secret {
      get => ( DataContext as S3ConnectionInfo )?.Password;
      set {
        SetValue( SecretProperty, value );

        ( DataContext as S3ConnectionInfo ).Password = value;

        NotifyPropertyChanged( nameof( Secret ) );
      }
    }

    public static void DisplayNameChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( S3ConnectionConfiguration ) source ).DisplayName = ( string ) e.NewValue;
    }

    public string DisplayName {
      get => ( DataContext as S3ConnectionInfo )?.DisplayName;
      set {
        SetValue( DisplayNameProperty, value );

        ( DataContext as S3ConnectionInfo ).DisplayName = value;

        NotifyPropertyChanged( nameof( DisplayName ) );
      }
    }

    private void ComboBox_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
      S3ConnectionInfo vm = DataContext as S3ConnectionInfo;

      // A null selection leaves Endpoint as it was; PropertyChanged is raised either way.
      if ( ComboRegion.SelectedItem != null ) {
        vm.Endpoint = ComboRegion.SelectedItem as RegionEndpoint;
      }

      NotifyPropertyChanged();
    }
  }
}
