// Stand-in for Dropbox.Api (not served): the client, its configuration and the sign-in helpers the Dropbox connection calls.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public enum OAuthResponseType
    {
        Token
    }

    /// <summary>
    /// Settings of a client: the user agent sent with each request and the HttpClient that carries
    /// them.
    /// </summary>
    public class DropboxClientConfig
    {
        public DropboxClientConfig(string userAgent)
        {
            UserAgent = userAgent;
        }

        public string UserAgent { get; }

        public HttpClient HttpClient { get; set; }
    }

    /// <summary>
    /// Client for one user's Dropbox, authorised by the access token the sign-in returned.
    /// </summary>
    public class DropboxClient
    {
        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            Files = new FilesUserRoutes(oauth2AccessToken, config.UserAgent, config.HttpClient ?? new HttpClient());
        }

        public FilesUserRoutes Files { get; }
    }

    public class OAuth2Response
    {
        public OAuth2Response(string accessToken, string uid, string state)
        {
            AccessToken = accessToken;
            Uid = uid;
            State = state;
        }

        public string AccessToken { get; }

        public string Uid { get; }

        public string State { get; }
    }

    public static class DropboxOAuth2Helper
    {
        private const string AuthorizeEndpoint = "https://www.dropbox.com/oauth2/authorize";

        /// <summary>
        /// The browser address that asks the user to allow the app; Dropbox then redirects to
        /// redirectUri with the token in the fragment.
        /// </summary>
        public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, Uri redirectUri, string state)
        {
            var query = "response_type=token"
                        + "&client_id=" + Uri.EscapeDataString(clientId)
                        + "&redirect_uri=" + Uri.EscapeDataString(redirectUri.ToString())
                        + "&state=" + Uri.EscapeDataString(state ?? string.Empty);
            return new Uri(AuthorizeEndpoint + "?" + query);
        }

        /// <summary>
        /// Reads access_token, uid and state from the fragment of the token-flow redirect. An
        /// error answer, or one without a token, throws.
        /// </summary>
        public static OAuth2Response ParseTokenFragment(Uri redirectedUri)
        {
            var values = redirectedUri.Fragment.TrimStart('#')
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Split(new[] { '=' }, 2))
                .ToDictionary(kv => Uri.UnescapeDataString(kv[0]),
                    kv => kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : string.Empty);
            if (values.TryGetValue("error", out var error))
            {
                throw new ArgumentException(error, nameof(redirectedUri));
            }
            if (!values.TryGetValue("access_token", out var token))
            {
                throw new ArgumentException("The fragment holds no access_token", nameof(redirectedUri));
            }
            values.TryGetValue("uid", out var uid);
            values.TryGetValue("state", out var state);
            return new OAuth2Response(token, uid, state);
        }
    }

    public static class DropboxCertHelper
    {
        /// <summary>
        /// Makes TLS 1.2 available to the process; the server certificates are checked by the
        /// framework's usual chain validation.
        /// </summary>
        public static void InitializeCertPinning()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }
    }
}
