/*
 * Lets the user send a feature suggestion with their email and a message to a remote service. The
 * constructor sets Email from the saved UserEmail when the configuration reports the user as
 * registered, and otherwise to TextProvider.Buy. Send wraps Email and Message in a DTO and
 * serialises it to JSON. It passes the JSON through ExecuteAsync, which turns RestSharp's callback
 * into an awaitable task. The outcome is reported as an OK or Error toaster event. IsSending is
 * true, with change notifications, for the length of the request.
 */
using RestSharp;
using System;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DDD;
using Newtonsoft.Json;
using NSubstitute;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class FeatureSuggestionViewModel: DesktopOrganizerViewModelBase
    {
        private readonly IConfigurationContainer _config;

        /// <summary>
        /// In design mode the substitute's settings hold only IsRegistered set to "false", so
        /// IsRegistered is false and UserEmail is never looked up.
        /// </summary>
        public FeatureSuggestionViewModel()
        {
            
            if (!IsInDesignModeStatic)
            {
                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            }
            else
            {
                _config = Substitute.For<IConfigurationContainer>();
                _config.SavedSettings.Returns(new System.Collections.Generic.Dictionary<ConfigurationSettings, string>{{ConfigurationSettings.IsRegistered, "false"}});

            }

            // When registered, SavedSettings must hold UserEmail, or the dictionary indexer throws
            // KeyNotFoundException.
            if (IsRegistered)
                Email = _config.SavedSettings[ConfigurationSettings.UserEmail];
            else
                Email = TextProvider.Buy;
        }

        public async Task Send()
        {
            IsSending = true;
            RaisePropertyChanged(() => IsSending);
            var toSend = new MessageFromCustomerDto
            {
                Email = Email,
                Message = Message
            };
            
            // The whole DTO travels as one JSON string in the "message" parameter; ExecuteAsync
            // sets the resource and base address.
            var request = new RestRequest(Method.GET);
            request.AddParameter("message", JsonConvert.SerializeObject(toSend));
            try
            {
                await ExecuteAsync(request);
                Domain.Raise(new ToasterNotificationEvent { Text = TextProvider.OK });
            }
            catch (ApplicationException)
            {
                // A request that could not reach the service is reported in place of the OK.
                Domain.Raise(new ToasterNotificationEvent { Text = TextProvider.Error });
            }
            finally
            {
                // Runs on success, on ApplicationException and on any other exception, which still
                // propagates after the flag is cleared.
                IsSending = false;
                RaisePropertyChanged(() => IsSending);
            }
        }

        public string Email { get; private set; }
        public string Message { get; set; }
        /// <summary>
        /// False when the key is absent; otherwise bool.Parse of the stored text, so "True" or
        /// "false" parse, while other text throws FormatException.
        /// </summary>
        public bool IsRegistered => _config.SavedSettings.ContainsKey(ConfigurationSettings.IsRegistered) && bool.Parse(_config.SavedSettings[ConfigurationSettings.IsRegistered]);
        public bool IsSending { get; private set; }

        /// <summary>
        /// Overwrites the request's Resource, completes a TaskCompletionSource from RestClient's
        /// callback, and awaits it.
        /// </summary>
        public async Task<IRestResponse> ExecuteAsync(IRestRequest request)
        {
            var restClient = new RestClient();
            request.Resource = "dot/exception";
            restClient.BaseUrl = new Uri("https://service.example");


            var tcs = new TaskCompletionSource<IRestResponse>();
            restClient.ExecuteAsync(request, restResponse =>
            {
                // Only a response carrying ErrorException faults the task, wrapped in
                // ApplicationException; any other response, whatever its status code, is returned
                // as a result.
                if (restResponse.ErrorException != null)
                {
                    const string message = "Error retrieving response.";
                    tcs.SetException(new ApplicationException(message, restResponse.ErrorException));
                    return;
                }
                tcs.SetResult(restResponse);
            });
            return await tcs.Task;
        }
    }
}
