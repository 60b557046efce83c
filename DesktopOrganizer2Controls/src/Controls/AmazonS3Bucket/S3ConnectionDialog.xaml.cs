/*
 * A window that checks an S3 access key and secret, held in an S3VerifyUserResponse DataContext,
 * against IAM for the region given to the constructor. Enter in the password box runs Verify,
 * which sets DisplayName and Valid from the result; Save closes with DialogResult true and Cancel
 * with false.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Amazon;
using Amazon.IdentityManagement;
using Amazon.IdentityManagement.Model;

using DesktopOrganizer2.Dto;

using MahApps.Metro.Controls;

namespace DesktopOrganizer2.Controls.AmazonS3Bucket {
  public partial class S3ConnectionDialog : MetroWindow {
    private RegionEndpoint _endpoint;

    public S3ConnectionDialog() {
      InitializeComponent();
    }

    /// <summary>
    /// Sets the data the bindings edit and the region Verify uses; the parameterless constructor
    /// leaves _endpoint null.
    /// </summary>
    public S3ConnectionDialog( S3VerifyUserResponse data, RegionEndpoint endpoint ) : this() {
      DataContext = data;
      _endpoint = endpoint;
    }

    private void Cancel_Click( object sender, RoutedEventArgs e ) {
      DialogResult = false;
    }

    /// <summary>
    /// The secret is taken whole here: KeyDown runs before the key's character is added, and a
    /// paste raises no KeyDown.
    /// </summary>
    private void Save_Click( object sender, RoutedEventArgs e ) {
      ( DataContext as S3VerifyUserResponse ).Secret = passwordBox.Password;
      DialogResult = true;
    }

    private async void PasswordBox_KeyDown( object sender, KeyEventArgs e ) {
      ( DataContext as S3VerifyUserResponse ).Secret = passwordBox.Password;

      // Enter adds no character, so when it is pressed the secret copied just above is already
      // complete for Verify.
      if ( e.Key == Key.Enter || e.Key == Key.Return ) {
        await Verify();
      }
    }

    private async Task Verify() {
      S3VerifyUserResponse vm = DataContext as S3VerifyUserResponse;

      // Cleared first so a failed check shows no name left over from an earlier check.
      vm.DisplayName = string.Empty;

      try {
        using ( AmazonIdentityManagementServiceClient iamClient = new AmazonIdentityManagementServiceClient( vm.AccessKeyId, vm.Secret, _endpoint ) ) {
          GetUserResponse response = await iamClient.GetUserAsync();
          vm.DisplayName = response.User.UserName;
        }

        vm.Valid = true;
      }
      // ReSharper disable once EmptyGeneralCatchClause
      catch {
        vm.Valid = false;
      }

      // All four are raised because the view model's properties were set directly above.
      vm.RaisePropertyChanged( nameof( vm.DisplayName ) );
      vm.RaisePropertyChanged( nameof( vm.AccessKeyId ) );
      vm.RaisePropertyChanged( nameof( vm.Secret ) );
      vm.RaisePropertyChanged( nameof( vm.Valid ) );
    }
  }
}
