/*
 * Configuration control whose Hostname, Username and Password dependency properties mirror an
 * FTPConnectionInfo held in DataContext. A value set through binding or code runs SetValue, copies
 * the text into the DataContext object and raises PropertyChanged. The change callback then calls
 * the same setter, which stops there because SetValue with an unchanged value fires no further
 * callback. Getters read the DataContext object, not the dependency property. The credentials
 * button fills the user name and password from a task dialog prompt for any ConnectionInfoAbstract
 * context.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.FTP
{
    /// <summary>
    /// Interaction logic for FTPConnectionConfiguration.xaml
    /// </summary>
    public partial class FTPConnectionConfiguration : ControlBase, INotifyPropertyChanged
    {
        private readonly IDesktopOrganizerTaskDialog task;
        public FTPConnectionConfiguration()
        {
            InitializeComponent();
            if (!IsInDesignModeStatic)
            {
                // The service is resolved only outside the designer; there the field stays null.
                task = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
            }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty HostProperty =
            DependencyProperty.Register(
                "Hostname",
                typeof(string),
                typeof(FTPConnectionConfiguration),
                new PropertyMetadata(
                    "",
                    new PropertyChangedCallback(HostChangeCallback)
                )
            );

        public static void HostChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FTPConnectionConfiguration).Hostname = (e.NewValue as string);
        }

        public string Hostname
        {
            get
            {
                // Throws if DataContext is null or not an FTPConnectionInfo, because the as-cast
                // yields null.
                return (DataContext as FTPConnectionInfo).Hostname;
            }
            set
            {
                // When the value differs, SetValue calls HostChangeCallback, which runs this
                // setter once more with the same value. That inner run writes the model and
                // notifies, and then the outer run does both again.
                SetValue(HostProperty, value);
                (this.DataContext as FTPConnectionInfo).Hostname = value;
                NotifyPropertyChanged();
            }
        }

        public static readonly DependencyProperty UsernameProperty =
            DependencyProperty.Register(
                "Username",
                typeof(string),
                typeof(FTPConnectionConfiguration),
                new PropertyMetadata(
                    "",
                    new PropertyChangedCallback(UsernameChangeCallback)
                )
            );

        public static void UsernameChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FTPConnectionConfiguration).Username = (e.NewValue as string);
        }

        public string Username
        {
            get
            {
                return (DataContext as FTPConnectionInfo).Username;
            }
            set
            {
                SetValue(UsernameProperty, value);
                (this.DataContext as FTPConnectionInfo).Username = value;
                NotifyPropertyChanged();
            }
        }

        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(
                "Password",
                typeof(string),
                typeof(FTPConnectionConfiguration),
                new PropertyMetadata(
                    "",
                    new PropertyChangedCallback(PasswordChangeCallback)
                )
            );

        public static void PasswordChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FTPConnectionConfiguration).Password = (e.NewValue as string);
        }

        public string Password
        {
            get
            {
                return (DataContext as FTPConnectionInfo).Password;
            }
            set
            {
                SetValue(PasswordProperty, value);
                (this.DataContext as FTPConnectionInfo).Password = value;
                NotifyPropertyChanged();
            }
        }

        private void Credentials_Click(object sender, RoutedEventArgs e)
        {
            // WebDAV connections use this control too.
            if (DataContext is ConnectionInfoAbstract connectionInfo)
            {
                NetworkCredential credentials = task.GetCredentials(connectionInfo.Hostname);
                // A credential with neither a user name nor a password is treated as no input and
                // leaves the connection unchanged.
                if (string.IsNullOrEmpty(credentials.UserName) && string.IsNullOrEmpty(credentials.Password))
                {
                    return;
                }
                connectionInfo.Username = credentials.UserName;
                connectionInfo.Password = credentials.Password;
                // The values were written straight to the connection object, bypassing the
                // setters, so bindings to these names are notified here.
                NotifyPropertyChanged("Username");
                NotifyPropertyChanged("Password");
            }
        }
    }
}
