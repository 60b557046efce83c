/*
 * Holds a public client identity application and a lazily built Graph client whose every request
 * gets a bearer token from GetTokenForUserAsync. Tokens come silently from the first cached
 * account, falling back to an interactive sign-in; SignOutAsync removes the cached accounts and
 * clears the client and token so the next use starts over.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using System.Linq;
namespace DesktopOrganizer2.DataModels.Util
{
    public class MicrosoftGraphAuthenticationHelper
    {
        private const string _appId = "YOUR_CLIENT_ID";
        public string[] Scopes = { "Files.ReadWrite" };
        public IPublicClientApplication IdentityClientApp = PublicClientApplicationBuilder.Create(_appId).Build();
        public string TokenForUser;
        public DateTimeOffset Expiration;
        private GraphServiceClient graphClient;
        public GraphServiceClient GetAuthenticatedClient()
        {
            // One client is built and reused; if construction throws, the exception is swallowed
            // and null is returned.
            if (graphClient == null)
            {
                // Create Microsoft Graph client.
                try
                {
                    graphClient = new GraphServiceClient("https://graph.microsoft.com/v1.0",
                        new DelegateAuthenticationProvider(
                                async (requestMessage) =>
                                {
                                    // The token is fetched on every request, not once when the
                                    // client is built.
                                    var token = await GetTokenForUserAsync();
                                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("bearer", token);
                                }));
                    return graphClient;
                }
                catch (Exception)
                {
                }
            }
            return graphClient;
        }
        public async Task<string> GetTokenForUserAsync()
        {

            AuthenticationResult authResult;
            try
            {
                var accounts = await IdentityClientApp.GetAccountsAsync();
                // With no cached account First throws, which lands in the catch like any silent
                // failure.
                authResult = await IdentityClientApp.AcquireTokenSilent(Scopes, accounts.First()).ExecuteAsync();
                TokenForUser = authResult.AccessToken;
            }
            catch (Exception)
            {
                // Interactive sign-in runs only when no token is held or Expiration is within five
                // minutes of now; otherwise the earlier token is returned.
                if (TokenForUser == null || Expiration <= DateTimeOffset.UtcNow.AddMinutes(5))
                {
                    authResult = await IdentityClientApp.AcquireTokenInteractive(Scopes).ExecuteAsync();

                    TokenForUser = authResult.AccessToken;
                    Expiration = authResult.ExpiresOn;
                }
            }
            return TokenForUser;
        }
        public async Task<bool> HasValidConnectionAsync()
        {
            var accounts = await IdentityClientApp.GetAccountsAsync();
            // True when any account is cached; no token is requested or checked.
            return accounts.Any();
        }
        public async Task SignOutAsync()
        {
            await System.Threading.Tasks.Task.Run(async () =>
            {
                var accounts = await IdentityClientApp.GetAccountsAsync();
                foreach (var acc in accounts)
                {
                    await IdentityClientApp.RemoveAsync(acc);
                }
                // Clearing the client makes the next GetAuthenticatedClient build a new one.
                graphClient = null;
                TokenForUser = null;
            });
        }
    }
}
