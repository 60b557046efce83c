/*
 * Connects the app's POSIX-style file browser to a Dropbox account. ConnectAsync first gets an
 * OAuth token through the system browser and a local loopback listener, then builds the
 * DropboxClient that the file operations share with the cached token. Together, that client and
 * token form the connection state that ConnectionIsActive tests and DisconnectAsync clears. Most
 * operations return early while inactive and report success or failure by adding
 * ConnectionOperation entries through AddOperation instead of throwing. Browsing state is kept
 * locally in HomeDirectory and the working-directory field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using Dropbox.Api;
using Dropbox.Api.Files;
using GalaSoft.MvvmLight;
using log4net;
using NSubstitute;

namespace DesktopOrganizer2.DataModels.Connection
{
    public class DropBoxConnectionInfo : ConnectionInfoAbstract, IConnectionInfo
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof (DropBoxConnectionInfo).FullName);
        private readonly PosixFilesystemFactory _factory;
        /// <summary>
        /// App key sent with the authorize request built in GetAccessToken.
        /// </summary>
        private const string ApiKey = "YOUR_DROPBOX_APP_KEY";
        private readonly IInjectableDomainAction _injectableDomainAction;
        private DropboxClient _dropboxClient;
        /// <summary>
        /// Base for the listener prefix and both redirect URIs, so every redirect reaches the same
        /// HttpListener; HttpListener requires a prefix to end with "/".
        /// </summary>
        private const string LoopbackHost = "http://localhost:52475/";
        /// <summary>
        /// Empty means not signed in. GetAccessToken returns this cached value when it is set, so a
        /// reconnect skips the browser sign-in until DisconnectAsync clears it.
        /// </summary>
        private string _accessToken = string.Empty;
        private string _uid = string.Empty;
        /// <summary>
        /// Endpoint the browser is sent to after authorizing; the token arrives in the URL
        /// fragment, which the browser keeps to itself.
        /// </summary>
        private readonly Uri RedirectUri = new Uri(LoopbackHost + "authorize");
        /// <summary>
        /// Endpoint the served page calls with the full redirect URL as a query string, so the
        /// fragment finally reaches this process.
        /// </summary>
        private readonly Uri JSRedirectUri = new Uri(LoopbackHost + "token");
        /// <summary>
        /// Set only through SetWorkingDirectoryAsync; stays null until then.
        /// </summary>
        private IPosixSystemObject _currentDir;

        public DropBoxConnectionInfo(Guid id) : base(id)
        {
            // In design mode nothing is resolved from the container: only the domain action is
            // substituted and _factory stays null.
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                _factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
                _injectableDomainAction = Ioc.resolver.GetInstance<IInjectableDomainAction>();
            }
            else
            {
                _injectableDomainAction = Substitute.For<IInjectableDomainAction>();
            }
        }

        /// <summary>
        /// Each parameterless instance gets a fresh id.
        /// </summary>
        public DropBoxConnectionInfo() : this(Guid.NewGuid())
        {
        }

        public bool DirectoryStartsWithSlash => true;

        /// <summary>
        /// Both parts are needed, and DisconnectAsync clears both, so a disconnected instance stays
        /// inactive until ConnectAsync succeeds again.
        /// </summary>
        public override bool ConnectionIsActive
            => !string.IsNullOrEmpty(_accessToken) && _dropboxClient != null;

        public override async Task<bool> ConnectAsync()
        {
            try
            {
                DropboxCertHelper.InitializeCertPinning();
                // Returns the cached token or runs the browser flow. Null or empty means sign-in
                // failed or was rejected, so no client is built and the connection stays inactive.
                var accessToken = await GetAccessToken();
                if (string.IsNullOrEmpty(accessToken))
                {
                    return false;
                }
                HomeDirectory = _factory.Produce<PosixDirectory>("/", 0, DateTime.Now, "", "");
                // ReadWriteTimeout is in milliseconds: 10*1000 gives 10 seconds for a single read
                // or write. The HttpClient's overall limit of 20 minutes leaves room for large
                // transfers.
                var handler = new WebRequestHandler {ReadWriteTimeout = 10*1000};
                var httpClient = new HttpClient(handler) {Timeout = TimeSpan.FromMinutes(20)};
                // The string passed here is the user agent the client sends.
                var config = new DropboxClientConfig("Desktop.Tech"){HttpClient=httpClient};
                _dropboxClient = new DropboxClient(accessToken, config);
                // Runs after the browser sign-in, which may have left another window in front.
                _injectableDomainAction.BringApplicationToFrontEvent();
                logger.Info("DropBox Open connection");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged and reported as false rather than thrown.
                logger.Error(string.Empty, ex);
                return false;
            }
        }        

        /// <summary>
        /// Creates every missing level of the path, top-down. For "/a/b/c" the leading slash goes,
        /// the parts are [a, b, c], and the levels "/a", then "a/b" and "a/b/c" joined under "/",
        /// are each checked with ExistsAsync and created if absent. The first failure stops the
        /// remaining levels and records a single Error operation.
        /// </summary>
        public async Task CreateDirectoryAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            try
            {
                if (path.StartsWith("/"))
                {
                    path = path.Substring(1, path.Length - 1);
                }
                // RemoveEmptyEntries drops empty segments, so doubled or trailing slashes do not
                // produce empty levels.
                var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                var count = pathParts.Count();
                var pathToCreate = "/";
                for (var i = 0; i < count; i++)
                {
                    if (i == 0)
                    {
                        pathToCreate = "/" + pathParts.First();
                    }
                    else
                    {
                        pathToCreate = PosixPath.Combine("/", string.Join("/",pathParts.Take(i + 1).ToArray()));
                    }
                    if (!await ExistsAsync(pathToCreate))
                    {
                        // Trailing slash is trimmed before the call, as ExistsAsync does for its
                        // own lookup.
                        if (pathToCreate.EndsWith("/"))
                        {
                            pathToCreate = pathToCreate.Substring(0, pathToCreate.Length-1);
                        }
                        await _dropboxClient.Files.CreateFolderV2Async(new CreateFolderArg(pathToCreate));
                        // Records the whole requested path, not the level just created, once for
                        // each level that had to be made.
                        var connectionOperation = new ConnectionOperation(ConnectionOperationType.Mkdir, "/" + path);
                        AddOperation(connectionOperation);
                    }                    
                }
            }
            catch (Exception ex)
            {
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(connectionOperation);
            }
        }

        public async Task CreateFileAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            try
            {
                // An empty stream gives a zero-byte file at path.
                using (var stream = GenerateStreamFromString(string.Empty))
                {
                    await _dropboxClient.Files.UploadAsync(new CommitInfo(path), stream);
                }
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.NewFile, path);
                AddOperation(connectionOperation);
            }
            catch (Exception ex)
            {
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(connectionOperation);
            }
        }

        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            try
            {
                // The same call is used by DeleteDirectoryAsync, so both files and folders are
                // removed by full path.
                await _dropboxClient.Files.DeleteV2Async(new DeleteArg(posixSystemObject.FullPath));
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
                AddOperation(connectionOperation);
            }
            catch (Exception ex)
            {
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(connectionOperation);
            }
        }

        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            try
            {
                await _dropboxClient.Files.DeleteV2Async(new DeleteArg(posixSystemObject.FullPath));
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
                AddOperation(connectionOperation);
            }
            catch (Exception ex)
            {
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(connectionOperation);
            }
        }

        /// <summary>
        /// Lists one folder, following the cursor through every page. Entries marked deleted are
        /// skipped. On an error, the entries gathered before the failure are still returned, and an
        /// Error operation is recorded instead of the Download one.
        /// </summary>
        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return new List<IPosixSystemObject>();
            }
            if (string.IsNullOrEmpty(posixSystemObject.FullPath))
            {
                return new List<IPosixSystemObject>();
            }
            var result = new List<IPosixSystemObject>();
            try
            {
                ListFolderResult listFolderResult;
                // The Dropbox API names the root folder with an empty string, not "/".
                if (posixSystemObject.FullPath == "/")
                {
                    listFolderResult = await _dropboxClient.Files.ListFolderAsync(string.Empty);
                }
                else
                {
                    listFolderResult = await _dropboxClient.Files.ListFolderAsync(posixSystemObject.FullPath);
                }
                foreach (Metadata o in listFolderResult.Entries)
                {
                    if (!o.IsDeleted)
                    {
                        result.Add(_factory.Produce(o));
                    }
                }
                // A large folder comes back in pages; HasMore and Cursor chain each call to the
                // previous page.
                while (listFolderResult.HasMore)
                {
                    listFolderResult = await _dropboxClient.Files.ListFolderContinueAsync(listFolderResult.Cursor);

                    foreach (Metadata o in listFolderResult.Entries)
                    {
                        if (!o.IsDeleted)
                        {
                            result.Add(_factory.Produce(o));
                        }
                    }
                }
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Download, posixSystemObject.FullPath);
                AddOperation(connectionOperation);
            }
            catch (Exception ex)
            {
                var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(connectionOperation);
            }
            return result;
        }

        public override async Task DisconnectAsync()
        {

            logger.Info("DropBox Close connection");
            // Only the token and client are cleared; HomeDirectory and the working directory keep
            // their values, and the next ConnectAsync must sign in through the browser again.
            await Task.Run(() =>
            {
                _accessToken = string.Empty;
                _dropboxClient = null;
            });
        }

        /// <summary>
        /// Any exception counts as "does not exist", including network or authorization errors. For
        /// "a/b/", the path is combined under "/" to "/a/b/" and trimmed to "/a/b" before the
        /// metadata lookup.
        /// </summary>
        public override async Task<bool> ExistsAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return false;
            }
            try
            {
                var finalPath = PosixPath.Combine("/", path);
                if (finalPath.EndsWith("/"))
                {
                    finalPath = finalPath.Substring(0, finalPath.Length-1);
                }
                await _dropboxClient.Files.GetMetadataAsync(new GetMetadataArg(finalPath));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Not gated by ConnectionIsActive, so it still returns the last directory set after a
        /// disconnect.
        /// </summary>
        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            return await Task.Run(()=>_currentDir);
        }

        /// <summary>
        /// Ignored while inactive, so the working directory can only change while connected.
        /// </summary>
        public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            await Task.Run(()=>
            {
                _currentDir = posixSystemObject;
            });
        }

        public async Task DownloadAsync(string from, string to)
        {
            await DoDownload(from, to, async () =>
            {
                // Tracks the transfer with no real progress: 0 at the start, then 100 in finally
                // whether or not the download succeeded, so the entry always ends.
                var ops = new IndefiniteConnectionOperation(ConnectionOperationType.Get, from);
                AddOperation(ops);
                ops.Progress = 0;
                try
                {
                    // FileMode.Create overwrites any existing local file at the target path.
                    using (var outputStream = new FileStream(to, FileMode.Create))
                    {
                        using (var result = await _dropboxClient.Files.DownloadAsync(from))
                        {
                            var content = await result.GetContentAsStreamAsync();
                            content.CopyTo(outputStream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                    AddOperation(connectionOperation);
                }
                finally
                {
                    ops.Progress = 100;
                }
            });
        }

        public async Task UploadAsync(string from, string to)
        {
            await DoUpload(from, to, async () =>
            {
                // Same progress pattern as DownloadAsync: 0 before the single upload call, 100 in
                // finally even on failure.
                var ops = new IndefiniteConnectionOperation(ConnectionOperationType.Put, from);
                AddOperation(ops);
                ops.Progress = 0;
                try
                {
                    using (var stream = File.OpenRead(from))
                    {
                        await _dropboxClient.Files.UploadAsync(new CommitInfo(to), stream);
                    }
                }
                catch (Exception ex)
                {
                    var connectionOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                    AddOperation(connectionOperation);
                }
                finally
                {
                    ops.Progress = 100;
                }
            });
        }

        /// <summary>
        /// Returns the cached token, or runs the implicit-grant flow once. It returns null when the
        /// returned state does not match or when any step throws, and then leaves the cache
        /// untouched.
        /// </summary>
        private async Task<string> GetAccessToken()
        {
            var accessToken = _accessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                try
                {
                    logger.Debug("Waiting for credentials.");
                    // Random 32-hex-digit value sent with the request and compared with the
                    // redirect's state, so a response not produced by this request is rejected.
                    var state = Guid.NewGuid().ToString("N");
                    var authorizeUri = DropboxOAuth2Helper.GetAuthorizeUri(OAuthResponseType.Token, ApiKey,
                        RedirectUri, state);
                    // The listener is started before the browser opens, so the redirect cannot
                    // arrive while nothing is listening. It is closed when this attempt ends, well
                    // or not, so the next sign-in can listen on the same prefix again.
                    using var http = new HttpListener();
                    http.Prefixes.Add(LoopbackHost);
                    http.Start();

                    // Opens the authorize page in the default browser; the user signs in there
                    // while this method waits on the listener.
                    Process.Start(authorizeUri.ToString());

                    // Handle OAuth redirect and send URL fragment to local server using JS.
                    await HandleOAuth2Redirect(http);

                    // Handle redirect from JS and process OAuth response.
                    var result = await HandleJSRedirect(http);

                    // The token and uid are cached only when the state matches.
                    if (result.State == state)
                    {
                        logger.Debug("and back...");
                        accessToken = result.AccessToken;
                        var uid = result.Uid;
                        logger.Debug("Uid: " + uid);

                        _accessToken = accessToken;
                        _uid = uid;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    // Errors here go to the console, not to the logger or the operation list.
                    Console.WriteLine("Error: {0}", ex.Message);
                    return null;
                }
            }

            return accessToken;
        }

        private async Task HandleOAuth2Redirect(HttpListener http)
        {
            // Requests to any other path are taken and dropped without an answer, and the loop
            // keeps waiting.
            var context = await http.GetContextAsync();

            // We only care about request to RedirectUri endpoint.
            while (context.Request.Url.AbsolutePath != RedirectUri.AbsolutePath)
            {
                context = await http.GetContextAsync();
            }

            context.Response.ContentType = "text/html";

            // Respond with a page which runs JS and sends URL fragment as query string
            // to JSRedirectUri.
            using (var fs = Assembly.Load("Desktop.Tech.DataModels").GetManifestResourceStream("DesktopOrganizer2.DataModels.DropBox.html"))
            {
                fs.CopyTo(context.Response.OutputStream);
            }
            // Closing the output stream completes the response, so the browser runs the page's
            // script.
            context.Response.OutputStream.Close();
        }

        private async Task<OAuth2Response> HandleJSRedirect(HttpListener http)
        {
            var context = await http.GetContextAsync();

            // We only care about request to JSRedirectUri endpoint.
            while (context.Request.Url.AbsolutePath != JSRedirectUri.AbsolutePath)
            {
                context = await http.GetContextAsync();
            }

            context.Response.ContentType = "text/html";
            // Respond with a page which just closes the window.
            using (var stream = GenerateStreamFromString("<html><body>Received verification code. You may now close this window.</body></html>"))
            {
                stream.CopyTo(context.Response.OutputStream);
            }
            // Closing the stream completes the response, so the browser shows the page.
            context.Response.OutputStream.Close();
            // The query key must match the one the served page's script uses. ParseTokenFragment
            // reads the token, uid and state from that URL's fragment.
            return DropboxOAuth2Helper.ParseTokenFragment(new Uri(context.Request.QueryString["url_with_fragment"]));
        }

        /// <summary>
        /// The exception is thrown inside an async method, so it is stored in the returned task and
        /// surfaces when the caller awaits it.
        /// </summary>
        public async Task CopyFile(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// As with CopyFile, the exception comes through the awaited task, not from the call
        /// itself.
        /// </summary>
        public async Task CopyDirectory(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Renames in place: the new name is combined with the parent folder that PathHelper gives
        /// for the full path. For "/docs/a.txt" and "b.txt", the move targets "b.txt" under that
        /// parent. Unlike the other operations, this one neither checks ConnectionIsActive nor
        /// catches, so failures reach the caller and no operation is recorded.
        /// </summary>
        public async Task RenameAsync(IPosixSystemObject posixSystemObject, string newName)
        {
            var folder = PathHelper.GetAbsolutePosixUpperDirectory(posixSystemObject.FullPath);
            var destinationFullPath = PosixPath.Combine(folder, newName);
            var info = new RelocationArg(posixSystemObject.FullPath, destinationFullPath);
            await _dropboxClient.Files.MoveV2Async(info);
        }
    }
}
