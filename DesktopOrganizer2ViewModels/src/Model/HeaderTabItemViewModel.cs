/*
 * Supplies the header's user email and Gravatar avatar URL. Email comes from saved settings when
 * UserEmail is present; design mode uses fixed sample values. On each AdornerUpdateEvent
 * registered under Id, a background task runs only while Gravatar is still empty and Email is
 * known. It requests the Gravatar profile JSON named by the email's MD5 hex hash. It then sets
 * Gravatar from the first profile entry and raises a change notification.
 */
using DesktopOrganizer2.DDD.Events.State;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.ViewModels.Base;
using NSubstitute;
using RestSharp;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class HeaderTabItemViewModel:DesktopOrganizerViewModelBase
    {
        private readonly IConfigurationContainer _configurationContainer;

        public HeaderTabItemViewModel()
        {
            if (IsInDesignModeStatic)
            {
                _configurationContainer = Substitute.For<IConfigurationContainer>();
                Email = "user@mail.example";
                Gravatar = "https://secure.gravatar.com/avatar/00000000000000000000000000000000?s=500";

            }
            else
            {
                _configurationContainer = Ioc.resolver.GetInstance<IConfigurationContainer>();
                if (_configurationContainer.SavedSettings.ContainsKey(ConfigurationSettings.UserEmail))
                    Email = _configurationContainer.SavedSettings[ConfigurationSettings.UserEmail];
            }


            Domain.Register<AdornerUpdateEvent>(Id, adornerUpdate =>
            {
                Task.Run(async () =>
                {
                    // A not-found reply or a failed request leaves Gravatar empty, so the next
                    // event retries; once set, later events do nothing.
                    if (string.IsNullOrEmpty(Gravatar) && !string.IsNullOrEmpty(Email))
                    {
                        var client = new RestClient("https://gravatar.com");
                        var request = new RestRequest(Method.GET);
                        using (var md5 = MD5.Create())
                        {
                            // The 16 MD5 bytes of the email's ASCII encoding become 32 lowercase
                            // hex characters through "x2" (byte 0x0A gives "0a"), and the resource
                            // becomes that hash plus ".json".
                            byte[] data = Encoding.ASCII.GetBytes(Email);
                            byte[] hashBytes = md5.ComputeHash(data);
                            StringBuilder result = new StringBuilder();
                            for (int i = 0; i < hashBytes.Length; i++)
                            {
                                result.Append(hashBytes[i].ToString("x2"));
                            }
                            request.Resource = string.Format("{0}.json", result);
                        }
                        var response = client.Execute(request);
                        // Any status other than Completed, such as a network failure, is dropped
                        // without a change to Gravatar.
                        if (response.ResponseStatus == ResponseStatus.Completed)
                        {
                            // A not-found reply is a bare JSON string rather than an object, so it
                            // is spotted by its leading quote and compared in lower case before
                            // any parse as GravatarResponse.
                            if (response.Content.StartsWith("\"") && JsonConvert.DeserializeObject<string>(response.Content).ToLower() == "user not found")
                                return;

                            var gravatar = JsonConvert.DeserializeObject<GravatarResponse>(response.Content);
                            // Only the first entry's thumbnail is used; s=500 asks for a 500-pixel
                            // image and d=blank for a blank default image.
                            Gravatar = gravatar.entry.First().thumbnailUrl + "?s=500&d=blank";
                            RaisePropertyChanged(() => Gravatar);
                        }
                    }
                });
            });
        }

        public string Email { get; private set; }
        public string Gravatar { get; private set; }
    }
}
