/*
 * Edits SFTP connection details held in an SFTPConnectionInfo data context. Hostname, Username and
 * Password are dependency properties whose CLR setters write the dependency value, copy it into
 * the data context and raise PropertyChanged. Their getters read the data context instead. Each
 * change callback sends a dependency-property change, for example from a binding, back through the
 * matching CLR setter. The Credentials button asks the task dialog for credentials for the current
 * host and copies them into the connection info.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Controls.SCPSFTP
{
    /// <summary>
    /// Interaction logic for SFTPConnectionConfiguration.xaml
    /// </summary>
    public partial class SFTPConnectionConfiguration : ControlBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Resolved only outside design mode, so in the designer it stays null.
        /// </summary>
        private readonly IDesktopOrganizerTaskDialog task;

        public SFTPConnectionConfiguration()
        {
            this.InitializeComponent();
            if (!IsInDesignModeStatic)
            {
                this.task = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
            }
        }

        /// <summary>
        /// With CallerMemberName, a call from a setter sends that property's name, for example
        /// "Username", without spelling it out.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property is registered under the name "Hostname", so bindings use that name, and its
        /// default value is an empty string.
        /// </summary>
        public static readonly DependencyProperty HostProperty = DependencyProperty.Register("Hostname", typeof (string),
            typeof (SFTPConnectionConfiguration),
            new PropertyMetadata("", HostChangeCallback));

        /// <summary>
        /// The setter writes back the same value the property already holds, so no further change
        /// callback fires and the round trip stops after one pass.
        /// </summary>
        public static void HostChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var control = source as SFTPConnectionConfiguration;
            control.Hostname = e.NewValue as string;
        }

        public string Hostname
        {
            get { return (this.DataContext as SFTPConnectionInfo).Hostname; }

            set
            {
                this.SetValue(HostProperty, value);
                (this.DataContext as SFTPConnectionInfo).Hostname = value;
                this.NotifyPropertyChanged();
            }
        }

        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username",
            typeof (string), typeof (SFTPConnectionConfiguration),
            new PropertyMetadata("", UsernameChangeCallback));

        public static void UsernameChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var control = source as SFTPConnectionConfiguration;
            control.Username = e.NewValue as string;
        }

        public string Username
        {
            get { return (this.DataContext as SFTPConnectionInfo).Username; }

            set
            {
                this.SetValue(UsernameProperty, value);
                (this.DataContext as SFTPConnectionInfo).Username = value;
                this.NotifyPropertyChanged();
            }
        }

        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password",
            typeof (string),
            typeof (SFTPConnectionConfiguration),
            new PropertyMetadata("", PasswordChangeCallback));

        public static void PasswordChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var control = source as SFTPConnectionConfiguration;
            control.Password = e.NewValue as string;
        }

        public string Password
        {
            get { return (this.DataContext as SFTPConnectionInfo).Password; }

            set
            {
                this.SetValue(PasswordProperty, value);
                (this.DataContext as SFTPConnectionInfo).Password = value;
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The details are written straight to the connection info, so PropertyChanged is raised by
        /// hand afterwards to make bindings re-read the getters. Hostname is not raised because it
        /// is not changed here.
        /// </summary>
        private void Credentials_Click(object sender, RoutedEventArgs e)
        {
            // SCP connections use this control too.
            ConnectionInfoAbstract sftpConnectionInfo = this.DataContext as ConnectionInfoAbstract;
            if (sftpConnectionInfo != null)
            {
                NetworkCredential cred =
                    this.task.GetCredentials(sftpConnectionInfo.Hostname);
                // The stored values are kept only when both fields are empty. If UserName is ""
                // but Password is "x", both are copied, which clears the stored user name.
                if (string.IsNullOrEmpty(cred.UserName) && string.IsNullOrEmpty(cred.Password))
                {
                    return;
                }
                sftpConnectionInfo.Username = cred.UserName;
                sftpConnectionInfo.Password = cred.Password;
                this.NotifyPropertyChanged(nameof(this.Username));
                this.NotifyPropertyChanged(nameof(this.Password));
            }
        }
    }
}
