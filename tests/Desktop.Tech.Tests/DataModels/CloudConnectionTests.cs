using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Newtonsoft.Json;
using NSubstitute;
using SimpleInjector;
using Xunit;

namespace Desktop.Tech.Tests.DataModels
{
    /// <summary>
    /// The cloud connections as the transfer tab calls them, built from a container that holds
    /// what they resolve. Google Drive answers from an in-memory Drive API behind the library's own
    /// HTTP client factory; its browser sign-in is skipped by handing the connection its service.
    /// </summary>
    [Collection("ApplicationData")]
    public class CloudConnectionTests : IDisposable
    {
        /// <summary>
        /// The field is static and shared by the whole process; setting it is how the connections
        /// resolve the registrations below, and Dispose sets it back to null.
        /// </summary>
        private readonly FieldInfo _resolver = typeof(Ioc).GetField("_resolver", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Saved so that Dispose can restore it; when the variable was unset this is null, and
        /// setting null removes the variable again.
        /// </summary>
        private readonly string _previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test starts with an
        /// empty FakeDrive.
        /// </summary>
        private readonly FakeDrive _drive = new FakeDrive();

        public CloudConnectionTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
            var container = new Container();
            container.Register<IConfigurationContainer, ConfigurationContainer>();
            container.Register<INativeFileOperations, NativeFileOperations>();
            container.RegisterInstance(Substitute.For<IDesktopOrganizerTaskDialog>());
            container.RegisterInstance(Substitute.For<IInjectableDomainAction>());
            _resolver.SetValue(null, container);
        }

        public void Dispose()
        {
            _resolver.SetValue(null, null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previous);
            Directory.Delete(_folder, true);
        }

        private GoogleDriveConnectionInfo SignedInDrive()
        {
            var connection = new GoogleDriveConnectionInfo();
            var service = new DriveService(new BaseClientService.Initializer { HttpClientFactory = _drive, ApplicationName = "Desktop.Tech" });
            // The name must match the connection's private field exactly: otherwise GetField
            // returns null and SetValue throws a NullReferenceException.
            typeof(GoogleDriveConnectionInfo).GetField("_driveService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, service);
            return connection;
        }

        [Fact]
        public async Task AGoogleDriveFolderIsListedOverAllItsPages()
        {
            // Drive may end a page short and still name a next one, and the last page may be full.
            _drive.Pages("root", 1000, 500, 1000);

            // The expected names run from file0 to file2499 in order; a listing that stopped at
            // the 500-item page would end at file1499, and Assert.Equal on two sequences also
            // checks their order.
            var listing = await SignedInDrive().DirectoryContentsAsync(new PosixDirectory(Guid.NewGuid(), "/", DateTime.Now, "", ""));

            Assert.Equal(_drive.Names("root"), listing.Select(x => x.Name));
        }

        [Fact]
        public async Task AGoogleDrivePathIsFoundOnlyThroughItsFolders()
        {
            // report.txt exists twice, as id0 in root and as id2 under docs (id1); the first
            // assert fails unless the lookup walks root, then docs, instead of matching the name
            // anywhere.
            _drive.Add("root", "report.txt", "old");
            var docs = _drive.Add("root", "docs", "", "application/vnd.google-apps.folder");
            var report = _drive.Add(docs, "report.txt", "new");
            var drive = SignedInDrive();

            Assert.Equal(report, await drive.CalculateIdFromPath("/docs/report.txt"));
            // FakeDrive lists an unknown folder as one empty page, so the walk finds nothing and
            // the result is an empty string rather than null or an exception.
            Assert.Equal(string.Empty, await drive.CalculateIdFromPath("/missing/report.txt"));
        }

        [Fact]
        public async Task AGoogleDriveDownloadReplacesALongerLocalFile()
        {
            _drive.Add("root", "report.txt", "new");
            var local = Path.Combine(_folder, "report.txt");
            // The local text is 26 characters and the download is 3; if the file were written over
            // without being truncated, its old tail would remain and the read-back would not equal
            // "new".
            File.WriteAllText(local, "an older and longer report");

            await SignedInDrive().DownloadAsync("/report.txt", local);

            Assert.Equal("new", File.ReadAllText(local));
        }

        [Fact]
        public async Task AFailedGoogleDriveUploadIsRecordedAsAnError()
        {
            var local = Path.Combine(_folder, "report.txt");
            File.WriteAllText(local, "report");
            var connection = SignedInDrive();

            // FakeDrive answers every /upload/ request with 403 and a quota error body; the test
            // needs this await to finish without throwing and the failure to show up as an Error
            // operation.
            await connection.UploadAsync(local, "/report.txt");

            Assert.Contains(connection.CurrentOperations.Cast<ConnectionOperationAbstract>(), x => x.Type == ConnectionOperationType.Error);
        }

        [Fact]
        public void AnS3SubfolderHoldingOnlyDeepKeysIsListed()
        {
            // The keys as the listing reads them, each after a slash; "2020" has no folder marker.
            var keys = new[] { "/photos/cover.jpg", "/photos/2020/summer/beach/day1.jpg" };

            // The deep key collapses to its first folder under the prefix, photos/2020/, and
            // neither result keeps the leading slash; OrderBy makes the check independent of the
            // filter's output order.
            Assert.Equal(new[] { "photos/2020/", "photos/cover.jpg" }, new S3ConnectionInfo().FilterS3List("/photos/", keys).OrderBy(x => x));
        }

        /// <summary>
        /// The Drive v3 calls the connection makes: listings by parent, page by page, a file's size
        /// and content, and an upload that the service refuses.
        /// </summary>
        private class FakeDrive : Google.Apis.Http.HttpClientFactory
        {
            private readonly Dictionary<string, List<List<object>>> _pages = new Dictionary<string, List<List<object>>>();
            /// <summary>
            /// Maps a file id to its content. Folders get an empty entry too, so Count equals the
            /// number of ids Add has handed out.
            /// </summary>
            private readonly Dictionary<string, string> _contents = new Dictionary<string, string>();

            public string Add(string parent, string name, string content, string mimeType = "text/plain")
            {
                var id = "id" + _contents.Count;
                _contents[id] = content;
                if (!_pages.ContainsKey(parent))
                    _pages[parent] = new List<List<object>> { new List<object>() };
                // Add only ever appends to the first page, so a parent filled through Add answers
                // in a single page; size is a string because Drive's JSON sends int64 values as
                // strings.
                _pages[parent][0].Add(new { id, name, mimeType, size = content.Length.ToString() });
                return id;
            }

            public void Pages(string parent, params int[] sizes)
            {
                var number = 0;
                // One counter, captured by the lambda, runs across all pages, so sizes 1000 and
                // 500 give file0 to file999 and then file1000 to file1499; id reads number before
                // name increments it, so f7 is file7.
                _pages[parent] = sizes.Select(size => Enumerable.Range(0, size).Select(x => (object)new { id = "f" + number, name = "file" + number++ + ".txt", mimeType = "text/plain" }).ToList()).ToList();
            }

            public IEnumerable<string> Names(string parent) => _pages[parent].SelectMany(x => x).Select(x => (string)x.GetType().GetProperty("name").GetValue(x));

            /// <summary>
            /// The DriveService builds its HttpClient through this factory, so the requests it
            /// sends reach Answer and not the network.
            /// </summary>
            protected override HttpMessageHandler CreateHandler(Google.Apis.Http.CreateHttpClientArgs args) => new Handler(this);

            private HttpResponseMessage Answer(HttpRequestMessage request)
            {
                // Values are form-encoded, so each '+' becomes a space before unescaping.
                var query = request.RequestUri.Query.TrimStart('?').Split('&').Select(x => x.Split('='))
                    .ToDictionary(x => x[0], x => Uri.UnescapeDataString(x[1].Replace('+', ' ')));
                var path = request.RequestUri.AbsolutePath;
                if (path.StartsWith("/upload/"))
                    return Json(HttpStatusCode.Forbidden, new { error = new { code = 403, message = "The user's storage quota has been exceeded." } });
                if (path.EndsWith("/files"))
                {
                    // The parent id is the text between the first two single quotes of the q
                    // filter, for example root in 'root'; a parent with no pages lists as one
                    // empty page.
                    var parent = query["q"].Split('\'')[1];
                    var pages = _pages.ContainsKey(parent) ? _pages[parent] : new List<List<object>> { new List<object>() };
                    var page = query.ContainsKey("pageToken") ? int.Parse(query["pageToken"]) : 0;
                    // The page token is simply the index of the next page: with three pages, page
                    // 0 names 1, page 1 names 2 and page 2 names none, which tells the client to
                    // stop.
                    return Json(HttpStatusCode.OK, new { nextPageToken = page + 1 < pages.Count ? (page + 1).ToString() : null, files = pages[page] });
                }
                // Any other request addresses one file by its id, the last path segment; a request
                // with an alt parameter gets the raw content, and any other gets the size.
                var id = path.Split('/').Last();
                if (query.ContainsKey("alt"))
                    return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(_contents[id]) };
                return Json(HttpStatusCode.OK, new { size = _contents[id].Length.ToString() });
            }

            /// <summary>
            /// Ignoring nulls leaves nextPageToken out of the last page's JSON rather than sending
            /// it as null.
            /// </summary>
            private static HttpResponseMessage Json(HttpStatusCode status, object body)
                => new HttpResponseMessage(status) { Content = new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json") };

            private class Handler : HttpMessageHandler
            {
                private readonly FakeDrive _drive;

                public Handler(FakeDrive drive) => _drive = drive;

                protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                    => Task.FromResult(_drive.Answer(request));
            }
        }
    }
}
