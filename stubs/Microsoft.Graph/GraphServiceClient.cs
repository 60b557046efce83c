// Stand-in for Microsoft.Graph 4.x (not restorable here): the client, its authentication provider and the request builders the OneDrive connection calls, over Graph v1.0.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Microsoft.Graph
{
    /// <summary>
    /// Lets the caller's delegate set the authorization of each request before it is sent.
    /// </summary>
    public class DelegateAuthenticationProvider
    {
        private readonly Func<HttpRequestMessage, Task> _authenticateRequestAsync;

        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequestAsync)
        {
            _authenticateRequestAsync = authenticateRequestAsync;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request) => _authenticateRequestAsync(request);
    }

    /// <summary>
    /// Thrown when Graph answers with an error status, the message holding the status and Graph's
    /// error body, or when the request can't be sent.
    /// </summary>
    public class ServiceException : Exception
    {
        /// <summary>
        /// Unlike the SDK's ServiceException, which also carries the status code and Graph's parsed
        /// error, this one has only a message, so callers can tell errors apart only by its text,
        /// which starts with the status number.
        /// </summary>
        public ServiceException(string message) : base(message)
        {
        }
    }

    public class GraphServiceClient
    {
        /// <summary>
        /// Every request goes out on this one shared HttpClient with no retry handler, so a
        /// throttled 429 or 503 answer fails at once as a ServiceException; the SDK's default
        /// pipeline retries such answers, honouring Retry-After.
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient();

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.DateTimeOffset
        };

        private readonly string _baseUrl;
        private readonly DelegateAuthenticationProvider _authenticationProvider;

        /// <summary>
        /// The SDK's constructor takes any IAuthenticationProvider and an optional HTTP provider;
        /// this one accepts only a DelegateAuthenticationProvider and always sends on the shared
        /// HttpClient.
        /// </summary>
        public GraphServiceClient(string baseUrl, DelegateAuthenticationProvider authenticationProvider)
        {
            _baseUrl = baseUrl.TrimEnd('/');
            _authenticationProvider = authenticationProvider;
        }

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public UserRequestBuilder Me => new UserRequestBuilder(this, _baseUrl + "/me");

        /// <summary>
        /// The signed-in user's OneDrive.
        /// </summary>
        public DriveRequestBuilder Drive => new DriveRequestBuilder(this, _baseUrl + "/me/drive");

        internal Task<T> SendAsync<T>(HttpMethod method, string url, object body = null)
            => SendAsync<T>(method, url, body == null ? null
                : new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json"));

        internal async Task<T> SendAsync<T>(HttpMethod method, string url, HttpContent content)
        {
            using (var response = await SendAsync(method, url, content, HttpCompletionOption.ResponseContentRead))
            {
                var json = await response.Content.ReadAsStringAsync();
                return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, JsonSettings);
            }
        }

        internal async Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, HttpContent content, HttpCompletionOption completion)
        {
            var request = new HttpRequestMessage(method, url) { Content = content };
            await _authenticationProvider.AuthenticateRequestAsync(request);
            HttpResponseMessage response;
            try
            {
                response = await HttpClient.SendAsync(request, completion);
            }
            catch (Exception e)
            {
                // As in the SDK, a request that can't be sent (network, timeout) is a ServiceException too.
                throw new ServiceException("An error occurred sending the request. " + e.Message);
            }
            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadAsStringAsync();
                response.Dispose();
                throw new ServiceException((int)response.StatusCode + " " + method + " " + url + ": " + error);
            }
            return response;
        }
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal UserRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public UserRequest Request() => new UserRequest(_client, _url);
    }

    public class UserRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal UserRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public Task<User> GetAsync() => _client.SendAsync<User>(HttpMethod.Get, _url);
    }

    public class DriveRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public DriveItemRequestBuilder Root => new DriveItemRequestBuilder(_client, _url + "/root");

        public DriveItemsIndexer Items => new DriveItemsIndexer(_client, _url + "/items/");
    }

    public class DriveItemsIndexer
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemsIndexer(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public DriveItemRequestBuilder this[string id] => new DriveItemRequestBuilder(_client, _url + Uri.EscapeDataString(id));
    }

    /// <summary>
    /// One drive item, addressed by id or by a path below another item ("item:/a/b:").
    /// </summary>
    public class DriveItemRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public DriveItemRequestBuilder ItemWithPath(string path)
            => new DriveItemRequestBuilder(_client, _url + ":/" + Uri.EscapeUriString(path.TrimStart('/')).Replace("#", "%23") + ":");

        public DriveItemChildrenRequestBuilder Children => new DriveItemChildrenRequestBuilder(_client, _url + "/children");

        public DriveItemContentRequestBuilder Content => new DriveItemContentRequestBuilder(_client, _url + "/content");

        public DriveItemRequest Request() => new DriveItemRequest(_client, _url);
    }

    public class DriveItemRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;
        private string _query = string.Empty;

        internal DriveItemRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public DriveItemRequest Expand(string value)
        {
            _query = "?$expand=" + Uri.EscapeDataString(value);
            return this;
        }

        /// <summary>
        /// As in the SDK, expanded children that Graph hands out in pages get the request for
        /// their next page.
        /// </summary>
        public async Task<DriveItem> GetAsync()
        {
            var item = await _client.SendAsync<DriveItem>(HttpMethod.Get, _url + _query);
            if (item?.Children != null && !string.IsNullOrEmpty(item.ChildrenNextLink))
            {
                item.Children.NextPageRequest = new DriveItemChildrenCollectionRequest(_client, item.ChildrenNextLink);
            }
            return item;
        }

        public Task DeleteAsync() => _client.SendAsync<object>(HttpMethod.Delete, _url);

        /// <summary>
        /// Only the properties set on the item are sent.
        /// </summary>
        public Task<DriveItem> UpdateAsync(DriveItem driveItem) => _client.SendAsync<DriveItem>(new HttpMethod("PATCH"), _url, driveItem);
    }

    public class DriveItemChildrenRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemChildrenRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public DriveItemChildrenRequest Request() => new DriveItemChildrenRequest(_client, _url);
    }

    public class DriveItemChildrenRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemChildrenRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public Task<DriveItem> AddAsync(DriveItem driveItem) => _client.SendAsync<DriveItem>(HttpMethod.Post, _url, driveItem);
    }

    /// <summary>
    /// The next page of an item's children, at the address Graph gave with the previous page.
    /// </summary>
    public class DriveItemChildrenCollectionRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemChildrenCollectionRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public async Task<DriveItemChildrenCollectionPage> GetAsync()
        {
            var response = await _client.SendAsync<DriveItemChildrenCollectionResponse>(HttpMethod.Get, _url);
            var page = new DriveItemChildrenCollectionPage();
            page.AddRange(response.Value);
            if (!string.IsNullOrEmpty(response.NextLink))
            {
                page.NextPageRequest = new DriveItemChildrenCollectionRequest(_client, response.NextLink);
            }
            return page;
        }
    }

    public class DriveItemContentRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemContentRequestBuilder(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        public DriveItemContentRequest Request() => new DriveItemContentRequest(_client, _url);
    }

    public class DriveItemContentRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _url;

        internal DriveItemContentRequest(GraphServiceClient client, string url)
        {
            _client = client;
            _url = url;
        }

        /// <summary>
        /// The file's bytes; Graph redirects to a pre-authenticated download address, which the
        /// HttpClient follows.
        /// </summary>
        public async Task<Stream> GetAsync()
        {
            var response = await _client.SendAsync(HttpMethod.Get, _url, null, HttpCompletionOption.ResponseHeadersRead);
            return await response.Content.ReadAsStreamAsync();
        }

        /// <summary>
        /// Writes the stream as the item's content, creating or replacing the file.
        /// </summary>
        public Task<T> PutAsync<T>(Stream content)
        {
            var body = new StreamContent(content);
            body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            return _client.SendAsync<T>(HttpMethod.Put, _url, body);
        }
    }
}
