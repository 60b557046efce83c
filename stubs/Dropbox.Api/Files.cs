// Stand-in for Dropbox.Api (not served): the files routes of Dropbox API v2 that the Dropbox connection calls, and their arguments and metadata.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api.Files
{
    /// <summary>
    /// The /2/files routes. RPC routes post JSON to the API host; upload and download carry their
    /// argument in the Dropbox-API-Arg header and the file in the body, on the content host.
    /// </summary>
    public class FilesUserRoutes
    {
        private const string ApiHost = "https://api.dropboxapi.com/2/files/";
        private const string ContentHost = "https://content.dropboxapi.com/2/files/";
        private readonly string _accessToken;
        private readonly string _userAgent;
        private readonly HttpClient _httpClient;

        internal FilesUserRoutes(string accessToken, string userAgent, HttpClient httpClient)
        {
            _accessToken = accessToken;
            _userAgent = userAgent;
            _httpClient = httpClient;
        }

        /// <summary>
        /// These three routes return a plain Task here, unlike the library, whose
        /// CreateFolderV2Async, DeleteV2Async and MoveV2Async give a CreateFolderResult,
        /// DeleteResult and RelocationResult.
        /// </summary>
        public async Task CreateFolderV2Async(CreateFolderArg arg)
            => await RpcAsync("create_folder_v2", new JObject { ["path"] = arg.Path });

        public async Task DeleteV2Async(DeleteArg arg)
            => await RpcAsync("delete_v2", new JObject { ["path"] = arg.Path });

        public async Task MoveV2Async(RelocationArg arg)
            => await RpcAsync("move_v2", new JObject { ["from_path"] = arg.FromPath, ["to_path"] = arg.ToPath });

        public async Task<Metadata> GetMetadataAsync(GetMetadataArg arg)
            => Metadata.FromJson(await RpcAsync("get_metadata", new JObject { ["path"] = arg.Path }));

        public async Task<ListFolderResult> ListFolderAsync(string path)
            => new ListFolderResult(await RpcAsync("list_folder", new JObject { ["path"] = path }));

        public async Task<ListFolderResult> ListFolderContinueAsync(string cursor)
            => new ListFolderResult(await RpcAsync("list_folder/continue", new JObject { ["cursor"] = cursor }));

        /// <summary>
        /// No metadata comes back here, unlike the library's UploadAsync, which returns the
        /// FileMetadata of the stored file; this stub reads the response and drops it.
        /// </summary>
        public async Task UploadAsync(CommitInfo commitInfo, Stream body)
        {
            var request = NewRequest(ContentHost + "upload", new JObject { ["path"] = commitInfo.Path, ["mode"] = "add" });
            request.Content = new StreamContent(body);
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            using (var response = await SendAsync(request, HttpCompletionOption.ResponseContentRead))
            {
            }
        }

        /// <summary>
        /// The body is left open for the caller to read until the response is disposed.
        /// </summary>
        public async Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            var request = NewRequest(ContentHost + "download", new JObject { ["path"] = path });
            return new DownloadResponse<FileMetadata>(await SendAsync(request, HttpCompletionOption.ResponseHeadersRead));
        }

        private async Task<JObject> RpcAsync(string route, JObject arg)
        {
            var request = NewRequest(ApiHost + route, null);
            request.Content = new StringContent(arg.ToString(Formatting.None), Encoding.UTF8);
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            using (var response = await SendAsync(request, HttpCompletionOption.ResponseContentRead))
            {
                return JObject.Parse(await response.Content.ReadAsStringAsync());
            }
        }

        private HttpRequestMessage NewRequest(string uri, JObject headerArg)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, uri);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            request.Headers.TryAddWithoutValidation("User-Agent", _userAgent);
            if (headerArg != null)
            {
                // A header holds ASCII only, so other characters go as \u escapes.
                request.Headers.Add("Dropbox-API-Arg", JsonConvert.SerializeObject(headerArg,
                    new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii }));
            }
            return request;
        }

        /// <summary>
        /// Any answer other than success throws with the status and the error text Dropbox sent.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completion)
        {
            var response = await _httpClient.SendAsync(request, completion);
            // A failed answer becomes an HttpRequestException with the status, route and Dropbox's
            // text, where the library throws its own types such as ApiException and AuthException.
            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadAsStringAsync();
                response.Dispose();
                throw new HttpRequestException((int)response.StatusCode + " " + request.RequestUri.AbsolutePath + ": " + error);
            }
            return response;
        }
    }

    public class CreateFolderArg
    {
        public CreateFolderArg(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class DeleteArg
    {
        public DeleteArg(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class GetMetadataArg
    {
        public GetMetadataArg(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class CommitInfo
    {
        public CommitInfo(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class RelocationArg
    {
        public RelocationArg(string fromPath, string toPath)
        {
            FromPath = fromPath;
            ToPath = toPath;
        }

        public string FromPath { get; }

        public string ToPath { get; }
    }

    public class ListFolderResult
    {
        internal ListFolderResult(JObject json)
        {
            Entries = json["entries"].Select(e => Metadata.FromJson((JObject)e)).ToList();
            Cursor = (string)json["cursor"];
            HasMore = (bool)json["has_more"];
        }

        public IList<Metadata> Entries { get; }

        public string Cursor { get; }

        public bool HasMore { get; }
    }

    /// <summary>
    /// An entry of a folder: a file, a folder or a deleted entry, told apart by its ".tag".
    /// </summary>
    public class Metadata
    {
        public string PathDisplay { get; private set; }

        public bool IsFile => this is FileMetadata;

        public FileMetadata AsFile => this as FileMetadata;

        public bool IsFolder => this is FolderMetadata;

        public FolderMetadata AsFolder => this as FolderMetadata;

        public bool IsDeleted => this is DeletedMetadata;

        internal static Metadata FromJson(JObject json)
        {
            Metadata metadata;
            switch ((string)json[".tag"])
            {
                case "file":
                    metadata = new FileMetadata
                    {
                        Id = (string)json["id"],
                        Size = (ulong)json["size"],
                        ServerModified = (DateTime)json["server_modified"]
                    };
                    break;
                case "folder":
                    metadata = new FolderMetadata { Id = (string)json["id"] };
                    break;
                default:
                    metadata = new DeletedMetadata();
                    break;
            }
            metadata.PathDisplay = (string)json["path_display"];
            return metadata;
        }
    }

    /// <summary>
    /// Only Id, Size, ServerModified and PathDisplay are filled in here, unlike the library's
    /// FileMetadata, which also carries Name, Rev, ClientModified and more.
    /// </summary>
    public class FileMetadata : Metadata
    {
        public string Id { get; internal set; }

        public ulong Size { get; internal set; }

        public DateTime ServerModified { get; internal set; }
    }

    public class FolderMetadata : Metadata
    {
        public string Id { get; internal set; }
    }

    public class DeletedMetadata : Metadata
    {
    }

    public interface IDownloadResponse<T> : IDisposable
    {
        Task<Stream> GetContentAsStreamAsync();
    }

    internal class DownloadResponse<T> : IDownloadResponse<T>
    {
        private readonly HttpResponseMessage _httpResponse;

        internal DownloadResponse(HttpResponseMessage httpResponse)
        {
            _httpResponse = httpResponse;
        }

        public Task<Stream> GetContentAsStreamAsync() => _httpResponse.Content.ReadAsStreamAsync();

        public void Dispose() => _httpResponse.Dispose();
    }
}
