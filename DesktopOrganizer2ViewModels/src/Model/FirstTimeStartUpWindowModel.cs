/*
 * Backs the first-run window, where the user enters an email address and registers a license. The
 * constructor fills Email from saved settings when the settings hold one. The data-error indexer
 * recomputes IsValid each time the view validates Email. Register posts the email to a licensing
 * service and raises a settings-changed event. When the service answers true, Register makes a
 * second call to download the license, saves it through IKeyCheck, and raises license-state and
 * toaster events. IsRegistering and RegisterSuccesful are set and announced by hand around these
 * asynchronous calls.
 */
using System.ComponentModel;
using System.Net;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using RestSharp;

namespace DesktopOrganizer2.ViewModels.Model {
    public class FirstTimeStartUpWindowModel : DesktopOrganizerViewModelBase, IDataErrorInfo {

        /// <summary>
        /// Settings store resolved from the IoC container; it is read only in the constructor, to
        /// fill Email.
        /// </summary>
        private readonly IConfigurationContainer _config;
        public FirstTimeStartUpWindowModel()
        {
            IsRegistering = false;
            IsValid = false;
            ApplicationTitle = TextProvider.WindowTitle;
            // Email starts as an empty string rather than null, so the validation indexer can call
            // Contains on it before the user types.
            Email = string.Empty;
            _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            RegisterSuccesful = false;

            // The saved email is used only when the UserEmail key exists; otherwise Email stays
            // empty.
            if (_config.SavedSettings.ContainsKey(ConfigurationSettings.UserEmail))
            {
                Email = _config.SavedSettings[ConfigurationSettings.UserEmail];
            }
        }

        private readonly RelayCommand _register;
        /// <summary>
        /// Command behind the register action. It sets IsRegistering, then POSTs to
        /// UserHasBoughtLicense with the email as a parameter. The answer is handled in the
        /// callback, which runs when the response arrives rather than while this lambda runs.
        /// </summary>
        public RelayCommand Register => _register ?? new RelayCommand(() =>
                                            {
                                                IsRegistering = true;
                                                RaisePropertyChanged("IsRegistering");
                                                var rest = new RestClient("https://licensing.example/dot");
                                                var x2 = new RestRequest("UserHasBoughtLicense", Method.POST);
                                                x2.AddParameter("email", Email);
                                                // Empty response object; the callback overwrites it
                                                // with the real response, and only the callback
                                                // reads it.
                                                IRestResponse resp = new RestResponse();
                                                rest.ExecuteAsync(x2,
                                                               response =>
                                                               {
                                                                   resp = response;
                                                                   // Only an HTTP 200 answer is processed; any other
                                                                   // status ends the callback with no further changes.
                                                                   if (resp.StatusCode == HttpStatusCode.OK)
                                                                   {
                                                                       // The body must be a boolean literal such as true or
                                                                       // False, because bool.Parse accepts only those words
                                                                       // (in any letter case) and throws on any other text.
                                                                       var result = bool.Parse(response.Content);
                                                                       IKeyCheck key = Ioc.resolver.GetInstance<IKeyCheck>();
                                                                       // This event is raised whether or not the license
                                                                       // was bought. It stores the email, plus the local
                                                                       // license check result as the text True or False.
                                                                       // That check runs before any new license is
                                                                       // downloaded.
                                                                       Domain.Raise<ConfigurationSettingsChangedEvent>(new ConfigurationSettingsChangedEvent()
                                                                       {
                                                                           settingChanged = new global::System.Collections.Generic.Dictionary<ConfigurationSettings, string>()
                                                                           {
                                                                               {ConfigurationSettings.UserEmail, Email },
                                                                               {ConfigurationSettings.EmailMarkedAsPaid, key.InstallationHasValidLicense(Email).ToString() }
                                                                           }
                                                                       });
                                                                       // Only a true answer starts the download; a false
                                                                       // answer just clears the busy flag.
                                                                       if (result)
                                                                       {
                                                                           // Second request on the same client, again
                                                                           // identified by the email.
                                                                           var req = new RestRequest("DownloadLicense", Method.POST);
                                                                           req.AddParameter("email", Email);
                                                                           rest.ExecuteAsync(req,
                                                                               responseDownload =>
                                                                               {
                                                                                   // The body is deserialized as JSON and cast with as.
                                                                                   // A JSON string therefore yields the license text,
                                                                                   // while any other JSON value yields null, and that
                                                                                   // null is still passed to SaveLicenseOnComputer.
                                                                                   var resultHash = JsonConvert.DeserializeObject(responseDownload.Content) as string;
                                                                                   key.SaveLicenseOnComputer(resultHash);
                                                                                   // Raised only after SaveLicenseOnComputer returns,
                                                                                   // so the order is: save, then notify.
                                                                                   Domain.Raise(new ApplicationLicenseStateChanged());

                                                                                   // Success is flagged before the busy flag is
                                                                                   // cleared, and each change gets its own
                                                                                   // notification.
                                                                                   RegisterSuccesful = true;
                                                                                   RaisePropertyChanged("RegisterSuccesful");

                                                                                   IsRegistering = false;
                                                                                   RaisePropertyChanged("IsRegistering");
                                                                                   Domain.Raise<ToasterNotificationEvent>(new ToasterNotificationEvent()
                                                                                   {
                                                                                        Text = TextProvider.RegistrationSuccessful
                                                                                   });
                                                                                   
                                                                               });
                                                                       }
                                                                       else
                                                                       {
                                                                           IsRegistering = false;
                                                                           RaisePropertyChanged("IsRegistering");
                                                                       }
                                                                   }
                                                               });
                                            });
        /// <summary>
        /// Plain auto-property; code that sets it must raise the change notification itself, as
        /// Register does.
        /// </summary>
        public bool RegisterSuccesful { get; set; }

        public string Email { get; set; }

        public string ApplicationTitle { get; }

        public bool IsRegistering { get; set; }

        /// <summary>
        /// Recomputed by the Email branch of the indexer, not by the Email setter.
        /// </summary>
        public bool IsValid { get; private set; }


        /// <summary>
        /// No object-level error is reported; validation state reaches the view through IsValid.
        /// </summary>
        public string Error => string.Empty;
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Email")
                {
                    IsValid = Email.ToString().Contains(".") && Email.ToString().Contains("@");
                    RaisePropertyChanged("IsValid");
                }
                return string.Empty;

            }
        }
    }
}
