/*
 * Connects to a WebDAV server over HttpClient and maps file operations onto HTTP methods: PROPFIND
 * for listing and existence, plus MKCOL, PUT, DELETE, GET and MOVE. ConnectAsync must run first,
 * because it sets the server URL and the client that every request goes through. A non-null client
 * marks the connection active. Paths become request URLs through ToUri, and PROPFIND answers
 * become directory and file objects through ParseMultistatus. Create, delete, list, download and
 * upload record success or failure as operation entries instead of throwing; rename and setting
 * the working directory let errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Exceptions;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Connection
{
    public class WebDavConnectionInfo : ConnectionInfoAbstract, IConnectionInfo, IDisposable
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WebDavConnectionInfo).FullName);

        /// <summary>
        /// The WebDAV XML namespace; every element looked up in a multistatus answer is qualified
        /// with it.
        /// </summary>
        private static readonly XNamespace Dav = "DAV:";

        /// <summary>
        /// Asks only for the three properties ParseMultistatus reads: resource type, content length
        /// and last-modified date.
        /// </summary>
        private const string PropfindBody = "<?xml version=\"1.0\" encoding=\"utf-8\"?><d:propfind xmlns:d=\"DAV:\"><d:prop><d:resourcetype/><d:getcontentlength/><d:getlastmodified/></d:prop></d:propfind>";

        /// <summary>
        /// Resolved once in the constructor; it builds the root working directory and every parsed
        /// entry.
        /// </summary>
        private PosixFilesystemFactory _factory;

        /// <summary>
        /// Null while not connected. ConnectionIsActive tests it, and a failed connect attempt or
        /// DisconnectAsync sets it back to null.
        /// </summary>
        private HttpClient _httpClient;

        /// <summary>
        /// The server URL from Hostname, ending in "/"; the path "/" of this connection is this
        /// URL.
        /// </summary>
        private Uri _server;

        /// <summary>
        /// Set to the root on connect; after that it changes only through SetWorkingDirectoryAsync.
        /// </summary>
        private IPosixSystemObject _workingDirectory;

        /// <summary>
        /// Gives a new connection a fresh random id.
        /// </summary>
        public WebDavConnectionInfo() : this(Guid.NewGuid())
        {

        }

        public WebDavConnectionInfo(Guid id) : base(id)
        {
            _factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
        }

        public override async Task<bool> ConnectAsync()
        {
            logger.Info($"WebDAV Connection {Hostname} {Username}");
            // User name, host and password must all be filled in; otherwise a message is shown and
            // no request is sent.
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Hostname) || string.IsNullOrEmpty(Password))
            {
                task.ShowMessage(TextProvider.NameHostAndOrPasswordAreNotFilledIn,
                    TextProvider.WindowTitle, TaskDialogCommonButtons.Cancel,
                    SystemTaskDialogIcon.None);
                return false;
            }

            // HTTP keeps no session: the connection is live once the server answers a PROPFIND on
            // its URL with these credentials.
            while (true)
            {
                try
                {
                    _server = new Uri(Hostname.EndsWith("/") ? Hostname : Hostname + "/");
                    // PreAuthenticate sends the credentials up front on later requests once the
                    // server has asked for them. The infinite timeout keeps long transfers from
                    // being cut off by the client's default limit.
                    _httpClient = new HttpClient(new HttpClientHandler { Credentials = new NetworkCredential(Username, Password), PreAuthenticate = true })
                    {
                        Timeout = Timeout.InfiniteTimeSpan
                    };
                    // A 404 on the root counts as a failed attempt, and any other error status
                    // throws into the catch below. In both cases a true result from ActOnFail
                    // starts another attempt with a freshly built client.
                    if (await PropfindAsync("/", "0") == null)
                    {
                        _httpClient = null;
                        if (ActOnFail()) continue;
                        return false;
                    }
                    break;
                }
                catch (Exception exception)
                {
                    logger.Error($"WebDAV Connection error {Hostname} {Username} ", exception);
                    _httpClient = null;
                    if (ActOnFail()) continue;
                    return false;
                }
            }

            // The root stands for the server URL itself, with size 0 and the local current time.
            _workingDirectory = _factory.Produce<PosixDirectory>("/", 0, DateTime.Now, "", "");
            HomeDirectory = _workingDirectory;
            // True here, since the client is kept only after a successful probe.
            return ConnectionIsActive;
        }

        public async Task CreateDirectoryAsync(string path)
        {
            // Example: "docs/a/" becomes "/docs/a".
            path = ToPosixPath(path);
            try
            {
                // MKCOL needs the parent to exist, so a missing parent is created first. The
                // parent is asked for by its collection URL: without the trailing slash a server
                // answers with a redirect, which is followed without the credentials.
                var upperDirectory = ToPosixPath(PathHelper.GetPosixUpperDirectory(path));
                if (upperDirectory != "/" && !await ExistsAsync(upperDirectory + "/"))
                {
                    // Recurses upward until it meets an existing directory or the root. For
                    // "/a/b/c" with only "/a" present, "/a/b" is created before "/a/b/c", and each
                    // gets its own operation record.
                    await CreateDirectoryAsync(upperDirectory);
                }
                // The trailing slash addresses the new folder by its collection URL.
                using (await SendAsync("MKCOL", path + "/"))
                {
                }
                AddOperation(new ConnectionOperation(ConnectionOperationType.CreateDirectory, path));
            }
            catch (Exception e)
            {
                AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
            }
        }

        /// <summary>
        /// The path is used as given, without normalizing; ToUri drops any leading slash.
        /// </summary>
        public async Task CreateFileAsync(string path)
        {
            try
            {
                // An empty PUT creates an empty file.
                using (await SendAsync("PUT", path, new ByteArrayContent(new byte[0])))
                {
                }
                AddOperation(new ConnectionOperation(ConnectionOperationType.CreateFile, path));
            }
            catch (Exception e)
            {
                AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
            }
        }

        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            try
            {
                // Folders get their trailing slash from RequestPath, while the record keeps the
                // object's own FullPath.
                using (await SendAsync("DELETE", RequestPath(posixSystemObject)))
                {
                }
                AddOperation(new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath));
            }
            catch (Exception e)
            {
                AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
            }
        }

        /// <summary>
        /// DELETE on a collection removes it with everything inside.
        /// </summary>
        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            await DeleteAsync(posixSystemObject);
        }

        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            var ret = new List<IPosixSystemObject>();
            // When not connected, this yields an empty list without recording anything.
            if (!ConnectionIsActive)
            {
                return ret;
            }
            try
            {
                var path = ToPosixPath(posixSystemObject.FullPath);
                // Depth 1 returns the folder and its direct children; the root keeps its single
                // slash instead of becoming "//".
                var items = await PropfindAsync(path == "/" ? path : path + "/", "1");
                if (items == null)
                {
                    // Caught below: a missing folder is recorded as an error, and the caller gets
                    // the empty list.
                    throw new PathDoesNotExistException(posixSystemObject.FullPath);
                }
                AddOperation(new ConnectionOperation(ConnectionOperationType.ListDirectory, posixSystemObject.FullPath));
                // The answer holds the listed directory itself next to its children.
                ret.AddRange(items.Where(x => x.FullPath != path));
            }
            catch (Exception exception)
            {
                AddOperation(new ConnectionOperation(ConnectionOperationType.Error, exception.Message));
            }
            // The list is filled only by the last step of the try, so any failure returns it
            // empty.
            return ret;
        }

        public override async Task DisconnectAsync()
        {
            logger.Info($"WebDAV Close connection {Hostname} {Username}");
            // Pending operations are cancelled and cleared before the client is disposed;
            // afterwards ConnectionIsActive is false.
            CancelExistingOperations();
            ClearCurrentOperations();
            await Task.Run(() =>
            {
                _httpClient?.Dispose();
                _httpClient = null;
            });
        }

        public async Task DownloadAsync(string from, string to)
        {
            await DoDownload(from, to, async () =>
            {
                try
                {
                    // ResponseHeadersRead returns the response before the body arrives, so the
                    // body is streamed to the file in chunks instead of being buffered in memory.
                    using (var response = await SendAsync("GET", from, completion: HttpCompletionOption.ResponseHeadersRead))
                    using (var content = await response.Content.ReadAsStreamAsync())
                    using (Stream file = File.Create(to))
                    {
                        // The record is added only after the request has succeeded and the target
                        // file has been created.
                        var operation = new CancellableConnectionOperation(ConnectionOperationType.Download, to);
                        AddOperation(operation);
                        // Example: 500 of 2000 bytes gives 25.
                        var length = response.Content.Headers.ContentLength ?? 0;
                        var buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = await content.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            // Cancellation is checked after each read, before the chunk is
                            // written. The exception ends the loop and is swallowed below without
                            // an error record.
                            if (operation.IsCancelled)
                            {
                                throw new OperationCanceledException();
                            }
                            await file.WriteAsync(buffer, 0, read);
                            done += read;
                            // Without a Content-Length header, length is 0 and progress stays at 0
                            // until the final 100.
                            operation.Progress = length > 0 ? 100.0 / length * done : 0;
                        }
                        operation.Progress = 100;
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
                }
            });
        }

        /// <summary>
        /// Any success status means the path exists and a 404 means it does not; other error
        /// statuses throw HttpRequestException to the caller. Folders should be asked for with a
        /// trailing slash, as CreateDirectoryAsync does.
        /// </summary>
        public override async Task<bool> ExistsAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return false;
            }
            return await PropfindAsync(path, "0") != null;
        }

        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            if (!ConnectionIsActive)
            {
                return null;
            }
            // Returns the held object without asking the server.
            return await Task.Run(() => _workingDirectory);
        }

        /// <summary>
        /// The server keeps no working directory, so it is held here once the server has shown
        /// that it exists.
        /// </summary>
        public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            // When not connected, ExistsAsync returns false, so this throws
            // PathDoesNotExistException as well.
            if (!await ExistsAsync(posixSystemObject.FullPath))
            {
                throw new PathDoesNotExistException(posixSystemObject.FullPath);
            }
            _workingDirectory = posixSystemObject;
        }

        public async Task UploadAsync(string from, string to)
        {
            await DoUpload(from, to, async () =>
            {
                // On failure the recorded message is that of the innermost exception, which for a
                // wrapped failure is the underlying cause.
                try
                {
                    using (Stream file = File.OpenRead(from))
                    {
                        var operation = new ConnectionOperation(ConnectionOperationType.Upload, to);
                        AddOperation(operation);
                        // Progress goes straight from 0 to 100; the streamed PUT reports nothing
                        // in between.
                        operation.Progress = 0;
                        // PUT replaces an existing file.
                        using (await SendAsync("PUT", to, new StreamContent(file)))
                        {
                        }
                        operation.Progress = 100;
                    }
                }
                catch (Exception e)
                {
                    while (e.InnerException != null) e = e.InnerException;
                    AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
                }
            });
        }

        /// <summary>
        /// Copying is not offered over this connection; both copy methods throw
        /// NotSupportedException.
        /// </summary>
        public async Task CopyFile(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        public async Task CopyDirectory(string from, string to, bool deleteOriginal)
        {

            throw new NotSupportedException();
        }

        /// <summary>
        /// MOVE within the same parent directory; errors reach the caller, as in FTP and SFTP.
        /// </summary>
        public async Task RenameAsync(IPosixSystemObject posixSystemObject, string newName)
        {
            // ToPosixPath normalizes the parent first, so a parent given with or without a
            // trailing slash combines with the new name the same way.
            var newPath = PosixPath.Combine(ToPosixPath(PathHelper.GetPosixUpperDirectory(posixSystemObject.FullPath)), newName);
            var request = new HttpRequestMessage(new HttpMethod("MOVE"), ToUri(RequestPath(posixSystemObject)));
            // Destination must be a full URL, so the new path is resolved against the server URL.
            request.Headers.Add("Destination", ToUri(newPath).AbsoluteUri);
            // With Overwrite set to F, the server refuses the move when the target exists, and
            // EnsureSuccessStatusCode then throws.
            request.Headers.Add("Overwrite", "F");
            using (var response = await _httpClient.SendAsync(request))
            {
                response.EnsureSuccessStatusCode();
            }
        }

        public bool DirectoryStartsWithSlash
        {
            get
            {
                // Paths built here through ToPosixPath always start with a slash.
                return true;
            }
        }

        public override bool ConnectionIsActive
        {
            get
            {
                // Set only by ConnectAsync after a successful probe; cleared on a failed attempt
                // and by DisconnectAsync.
                return _httpClient != null;
            }

        }

        /// <summary>
        /// Reads a PROPFIND multistatus answer into one object per response. Paths are made
        /// relative to the server URL ("/" is the URL itself) with no trailing "/"; a response
        /// whose resourcetype holds a collection is a directory, any other a file.
        /// </summary>
        public static List<IPosixSystemObject> ParseMultistatus(PosixFilesystemFactory factory, Uri server, Stream xml)
        {
            var result = new List<IPosixSystemObject>();
            foreach (var response in XDocument.Load(xml).Root.Elements(Dav + "response"))
            {
                var absolutePath = Uri.UnescapeDataString(new Uri(server, (string)response.Element(Dav + "href")).AbsolutePath);
                var serverPath = Uri.UnescapeDataString(server.AbsolutePath);
                // Stripping the server path "/dav/" leaves "docs/my file.txt", which ToPosixPath
                // turns into "/docs/my file.txt". The server's own href leaves the empty string,
                // which becomes "/".
                var path = ToPosixPath(absolutePath.StartsWith(serverPath) ? absolutePath.Substring(serverPath.Length) : absolutePath);
                // A property the server lacks comes back empty under a 404 propstat.
                var size = response.Descendants(Dav + "getcontentlength").Select(x => long.TryParse(x.Value, out var l) ? l : 0).Max(x => (long?)x) ?? 0;
                // Dates are parsed with the invariant culture, so the usual HTTP date form reads
                // the same on any machine. An unreadable or absent date becomes DateTime.MinValue,
                // just as an unreadable size becomes 0.
                var date = response.Descendants(Dav + "getlastmodified").Select(x => DateTime.TryParse(x.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue).Max(x => (DateTime?)x) ?? DateTime.MinValue;
                // Any collection element under the response marks a directory, produced with size
                // 0; everything else becomes a file with the parsed size.
                result.Add(response.Descendants(Dav + "collection").Any()
                    ? factory.Produce<PosixDirectory>(path, 0, date)
                    : factory.Produce<PosixFile>(path, size, date));
            }
            return result;
        }

        private static string ToPosixPath(string path)
        {
            // Examples: null gives "/", "a/b/" gives "/a/b", and "//x//" gives "/x".
            return "/" + (path ?? string.Empty).Trim('/');
        }

        /// <summary>
        /// A folder is addressed by its collection URL (trailing slash): without it the server
        /// redirects, and the redirect is followed without the credentials.
        /// </summary>
        private static string RequestPath(IPosixSystemObject item)
        {
            return item is PosixDirectory ? item.FullPath.TrimEnd('/') + "/" : item.FullPath;
        }

        private Uri ToUri(string path)
        {
            // Each segment is escaped on its own, so slashes stay separators: "/docs/my file"
            // becomes "docs/my%20file". A trailing slash survives as an empty last segment.
            var escaped = string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString));
            // The leading slash was trimmed so the path resolves beneath the server URL; a rooted
            // path would replace the server's own path.
            return new Uri(_server, escaped);
        }

        /// <summary>
        /// The entries a PROPFIND finds at path, the path itself first; null when the server
        /// reports the path missing.
        /// </summary>
        private async Task<List<IPosixSystemObject>> PropfindAsync(string path, string depth)
        {
            var request = new HttpRequestMessage(new HttpMethod("PROPFIND"), ToUri(path))
            {
                Content = new StringContent(PropfindBody, Encoding.UTF8, "application/xml")
            };
            // Depth 0 asks about the path alone; depth 1 adds its direct children.
            request.Headers.Add("Depth", depth);
            using (var response = await _httpClient.SendAsync(request))
            {
                // Only a 404 means missing; any other error status throws from
                // EnsureSuccessStatusCode.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
                response.EnsureSuccessStatusCode();
                // The XML reader takes the encoding from the document: servers often quote the
                // charset of the content type, which the framework's string reading refuses.
                return ParseMultistatus(_factory, _server, await response.Content.ReadAsStreamAsync());
            }
        }

        /// <summary>
        /// Sends one request for path and throws when the server does not answer with success.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(string method, string path, HttpContent content = null,
            HttpCompletionOption completion = HttpCompletionOption.ResponseContentRead)
        {
            // ToUri escapes the path and resolves it against the server URL.
            var request = new HttpRequestMessage(new HttpMethod(method), ToUri(path)) { Content = content };
            // With ResponseHeadersRead the body is still unread, so the caller must dispose the
            // returned response; every caller here does so through using.
            var response = await _httpClient.SendAsync(request, completion);
            if (!response.IsSuccessStatusCode)
            {
                // Disposed before the throw, since the caller never receives it. Status code and
                // reason phrase stay readable for the message, for example "MKCOL /a/: 405 Method
                // Not Allowed".
                response.Dispose();
                throw new HttpRequestException($"{method} {path}: {(int)response.StatusCode} {response.ReasonPhrase}");
            }
            return response;
        }

        ~WebDavConnectionInfo()
        {
            // Only a still-active connection is closed; DisconnectAsync is started here without
            // being awaited.
            if (ConnectionIsActive)
            {
                DisconnectAsync();
            }
        }
    }
}
