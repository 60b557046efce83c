/*
 * Presents a Google Drive account as a POSIX-style path tree over the Drive v3 API. ConnectAsync
 * runs an OAuth authorization, creates the DriveService and sets the home directory to "/". Most
 * other public methods return early until that has succeeded, and again after DisconnectAsync
 * clears the service. Paths become Drive ids by listing folders level by level from the "root"
 * alias, in CalculateIdFromPath and ExistsAsync, both built on GetRawDirList, which pages through
 * query results. Objects whose MetaData is set skip that walk and use it as the id. Finished work,
 * transfer progress and errors are reported by adding ConnectionOperation entries through
 * AddOperation.
 */
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Download;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util.Store;
using log4net;
using NSubstitute;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DesktopOrganizer2.DataModels.Connection
{
    /// <summary>
    /// The Drive service object, once ConnectAsync has created it, is the one piece of state that
    /// decides whether the other operations do anything.
    /// </summary>
    public class GoogleDriveConnectionInfo : ConnectionInfoAbstract, IConnectionInfo, IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GoogleDriveConnectionInfo).FullName);
        private readonly IInjectableDomainAction _injectableDomainAction;
        private readonly PosixFilesystemFactory _factory;
        private readonly INativeFileOperations _nativeFileOperations;
        /// <summary>
        /// Null until ConnectAsync succeeds, and null again after DisconnectAsync;
        /// ConnectionIsActive reads this field.
        /// </summary>
        private DriveService _driveService;
        private const int PAGESIZE = 1000;
        /// <summary>
        /// Partial-response field mask for list calls. nextPageToken must be named here, or
        /// responses carry no token and GetRawDirList stops after the first page. The file fields
        /// are what the factory receives to build objects.
        /// </summary>
        private const string FILEMETADATA = "nextPageToken, files(id, name, kind, modifiedTime, parents, webContentLink, webViewLink, mimeType, fileExtension, size, owners)";
        /// <summary>
        /// Only stored and returned by the working-directory methods; no Drive call reads it.
        /// </summary>
        private IPosixSystemObject _workingDirectory;

        public GoogleDriveConnectionInfo(System.Guid id) : base(id)
        {
            // Outside the designer the collaborators come from the IoC container. In the designer,
            // NSubstitute substitutes are used for two of them and _factory is left unassigned.
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                _factory = DesktopOrganizer2.Infrastructure.Ioc.resolver.GetInstance<PosixFilesystemFactory>();
                _injectableDomainAction = DesktopOrganizer2.Infrastructure.Ioc.resolver.GetInstance<IInjectableDomainAction>();
                _nativeFileOperations = DesktopOrganizer2.Infrastructure.Ioc.resolver.GetInstance<INativeFileOperations>();
            }
            else
            {
                _injectableDomainAction = Substitute.For<IInjectableDomainAction>();
                _nativeFileOperations = Substitute.For<INativeFileOperations>();
            }
        }

        /// <summary>
        /// Each parameterless instance gets a fresh random Guid as its id.
        /// </summary>
        public GoogleDriveConnectionInfo() : this(Guid.NewGuid())
        {
        }

        public bool DirectoryStartsWithSlash => true;

        public override bool ConnectionIsActive => _driveService != null;

        public override async Task<bool> ConnectAsync()
        {
            try
            {
                // The folder sits under the roaming application-data folder and is removed
                // recursively, with everything inside it, before each authorization.
                var secretFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Google.Apis.Auth");
                if (Directory.Exists(secretFolder))
                {
                    Directory.Delete(secretFolder, true);
                }

                UserCredential credential;
                string[] scopes = { DriveService.Scope.Drive };
                // Any exception from here on, including a failed authorization, is logged by the
                // catch below and turns into a false result.
                using (var stream = Assembly.Load("Desktop.Tech.DataModels").GetManifestResourceStream("DesktopOrganizer2.DataModels.AssemblyInfo1.json"))
                {
                    credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.Load(stream).Secrets, scopes, "user", System.Threading.CancellationToken.None, null);

                    _driveService = new DriveService(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = "Desktop.Tech"
                    });

                    // Runs only after authorization has completed and the service exists.
                    _injectableDomainAction.BringApplicationToFrontEvent();

                    // The home directory is the Drive root, modeled as "/" with zero size and
                    // empty strings for the remaining factory arguments.
                    HomeDirectory = _factory.Produce<PosixDirectory>("/", 0, DateTime.Now, "", "");
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.Error(string.Empty, ex);
            }

            return false;
        }

        /// <summary>
        /// Creates a folder for a POSIX path, creating missing ancestors one at a time by
        /// recursion.
        /// </summary>
        public async Task CreateDirectoryAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            // Normalizes the path: "docs/" becomes "/docs" and "/a/b/" becomes "/a/b", so the
            // split and the parent lookup below see one form.
            if (!path.StartsWith("/"))
            {
                path = "/" + path;
            }

            if (path.EndsWith("/"))
            {
                path = path.Substring(0, path.Length - 1);
            }

            // An existing file or folder at that path ends the call with no operation added.
            if (await ExistsAsync(path))
            {
                return;
            }

            var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // For a top-level folder the parent is "/", which has no segments, so
            // CalculateIdFromPath returns an empty string. Parents then stays null, which places
            // the folder in the Drive root.
            var parentId = await CalculateIdFromPath(System.PathHelper.GetPosixUpperDirectory(path));

            // Example "/a/b/c" with only "/a" present: the parent "/a/b" resolves to empty, so the
            // recursive call creates "/a/b" (its own parent "/a" resolves), and the lookup is
            // repeated to get the new id.
            if (System.PathHelper.GetPosixUpperDirectory(path) != "/" && string.IsNullOrEmpty(parentId))
            {
                if (string.IsNullOrEmpty(parentId))
                {
                    await CreateDirectoryAsync(System.PathHelper.GetPosixUpperDirectory(path));
                }

                parentId = await CalculateIdFromPath(System.PathHelper.GetPosixUpperDirectory(path));
            }

            // The folder MIME type is what makes Drive treat the item as a folder; only the last
            // path segment becomes its name.
            var fileMetadata = new Google.Apis.Drive.v3.Data.File
            {
                MimeType = "application/vnd.google-apps.folder",
                Name = pathParts.Last(),
                Parents = !string.IsNullOrEmpty(parentId) ? new string[]
                {
                    parentId
                } : null
            };
            var request = _driveService.Files.Create(fileMetadata);
            // Only the id is requested back, and it is not read.
            request.Fields = "id";
            await request.ExecuteAsync();

            // The CreateDirectory operation is added only after the create request returned
            // without throwing.
            var ops = new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.CreateDirectory, path);
            AddOperation(ops);
        }

        /// <summary>
        /// Creates an empty file by uploading a zero-length stream with the MIME type that MimeType
        /// gives for ".txt".
        /// </summary>
        public async Task CreateFileAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            if (await ExistsAsync(path))
            {
                return;
            }

            // For a file directly under "/", this parent id is not used: Parents is null and Drive
            // places the file in the root.
            var parentId = await CalculateIdFromPath(System.PathHelper.GetPosixUpperDirectory(path));
            var fileMetadata = new Google.Apis.Drive.v3.Data.File()
            {
                Name = System.PathHelper.GetPosixDirectoryLastName(path),
                Parents = System.PathHelper.GetPosixUpperDirectory(path) != "/" ? new string[] { parentId } : null
            };
            var mime = MimeType.GetMimeType(".txt");

            using (var fs = GenerateStreamFromString(string.Empty))
            {
                var request = _driveService.Files.Create(
                fileMetadata, fs, mime);
                request.Fields = "id";
                // A failed upload comes back as a status, not as an exception.
                var upload = await request.UploadAsync();
                if (upload.Status == UploadStatus.Failed)
                {
                    // The failure message is reported as an Error operation, and no CreateFile
                    // operation follows.
                    AddOperation(new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.Error, upload.Exception.Message));
                    return;
                }
            }

            var ops = new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.CreateFile, path);
            AddOperation(ops);
        }

        /// <summary>
        /// Deletes by Drive id. A non-empty MetaData is taken as the id; otherwise the path is
        /// resolved by walking from the root.
        /// </summary>
        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            var itemId = string.Empty;

            if (string.IsNullOrEmpty(posixSystemObject.MetaData))
            {
                itemId = await CalculateIdFromPath(posixSystemObject.FullPath);
            }
            else
            {
                itemId = posixSystemObject.MetaData;
            }

            // Drive's files.delete removes the item permanently instead of moving it to the trash.
            var deleteRequest = _driveService.Files.Delete(itemId);
            deleteRequest.Fields = "id";
            await deleteRequest.ExecuteAsync();
            var ops = new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
            AddOperation(ops);
        }

        /// <summary>
        /// Folders go through the same id-based delete as files.
        /// </summary>
        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            await DeleteAsync(posixSystemObject);
        }

        /// <summary>
        /// Lists one folder level and excludes trashed items. The root uses Drive's "root" alias;
        /// other folders use their id from MetaData or from a path walk.
        /// </summary>
        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return new List<IPosixSystemObject>();
            }
            var result = new List<IPosixSystemObject>();
            var foundFiles = new List<Google.Apis.Drive.v3.Data.File>();

            if (posixSystemObject.FullPath == "/")
            {
                foundFiles = await GetRawDirList("'root' in parents and trashed = false");
                PutResultsIntoList(result, foundFiles, posixSystemObject.FullPath);
            }
            else
            {
                var folderId = posixSystemObject.MetaData;

                if (string.IsNullOrEmpty(folderId))
                {
                    folderId = await CalculateIdFromPath(posixSystemObject.FullPath);
                }

                if (!string.IsNullOrEmpty(folderId))
                {
                    foundFiles = await GetRawDirList("'" + folderId + "' in parents and trashed = false");
                    PutResultsIntoList(result, foundFiles, posixSystemObject.FullPath);
                }
                else
                {
                    // A folder that can't be resolved gives an empty list and no ListDirectory
                    // operation, which the caller sees the same way as an empty folder.
                    return new List<IPosixSystemObject>();
                }
            }

            var ops = new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.ListDirectory, posixSystemObject.FullPath);
            AddOperation(ops);
            return result;
        }

        /// <summary>
        /// Resolves a path to a Drive id by listing each level from the root. Example "/a/b.txt":
        /// the root listing is searched for "a", and the first folder named "a" has its children
        /// listed. In that listing any item named "b.txt" gives the id; when several share the
        /// name, the last in listing order wins, since the loop doesn't break there. "/" has no
        /// segments and returns an empty string.
        /// </summary>
        public async Task<string> CalculateIdFromPath(string path)
        {
            var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var itemId = string.Empty;
            var foundFiles = await GetRawDirList("'root' in parents and trashed = false");

            for (var i = 0; i < pathParts.Length; ++i)
            {
                // Where is lazy and reads pathParts[i] on each enumeration. Any below enumerates
                // it again while i still holds the same value, and it keeps the listing it was
                // built on even after foundFiles is reassigned.
                var expectedItems = foundFiles.Where(x => x.Name == pathParts[i]);

                foreach (var foundItem in expectedItems)
                {
                    // On the final segment any match counts, file or folder. On earlier segments
                    // only folders are followed; when no folder matches, the walk ends and nothing
                    // is found.
                    if (i == pathParts.Length - 1 && foundItem.Name == pathParts[pathParts.Length - 1])
                    {
                        itemId = foundItem.Id;
                    }
                    else if (foundItem.MimeType == "application/vnd.google-apps.folder")
                    {
                        foundFiles = await GetRawDirList("'" + foundItem.Id + "' in parents and trashed = false");
                        break;
                    }
                }

                // Only non-final segments need a folder; if none of the matches is a folder, the
                // path can't continue.
                if (i < pathParts.Length - 1 && !expectedItems.Any(x => x.MimeType == "application/vnd.google-apps.folder"))
                {
                    return string.Empty;
                }
            }

            return itemId;
        }

        /// <summary>
        /// Runs one Drive query and collects all pages of results into one list, in the order the
        /// server returns them.
        /// </summary>
        private async Task<List<Google.Apis.Drive.v3.Data.File>> GetRawDirList(string query)
        {
            var flatResult = new List<Google.Apis.Drive.v3.Data.File>();
            var request = _driveService.Files.List();
            request.PageSize = PAGESIZE;
            request.Fields = FILEMETADATA;
            // Limits the search to the user's Drive space.
            request.Spaces = "drive";
            request.Q = query;
            var fileList = await request.ExecuteAsync();

            // A first page without a next-page token is the whole listing, whatever its length.
            if (string.IsNullOrEmpty(fileList.NextPageToken))
            {
                flatResult.AddRange(fileList.Files);
                return flatResult;
            }

            // Each page with a next-page token is added at the top of the loop and the last page,
            // which has none, once it is fetched. Example: 1000 items on page one and 300 on page
            // two gives 1300 items.
            while (!string.IsNullOrEmpty(fileList.NextPageToken))
            {
                flatResult.AddRange(fileList.Files);

                if (!string.IsNullOrEmpty(fileList.NextPageToken))
                {
                    var nextPageRequest = _driveService.Files.List();
                    nextPageRequest.PageSize = PAGESIZE;
                    nextPageRequest.Fields = FILEMETADATA;
                    nextPageRequest.Spaces = "drive";
                    nextPageRequest.Q = query;
                    nextPageRequest.PageToken = fileList.NextPageToken;
                    fileList = await nextPageRequest.ExecuteAsync();

                    if (string.IsNullOrEmpty(fileList.NextPageToken))
                    {
                        flatResult.AddRange(fileList.Files);
                    }
                }
            }

            return flatResult;
        }

        private void PutResultsIntoList(List<IPosixSystemObject> result, IEnumerable<Google.Apis.Drive.v3.Data.File> files, string folder)
        {
            foreach (var foundFile in files)
            {
                // Child paths are built from the listed folder.
                result.Add(_factory.Produce(foundFile, folder));
            }
        }

        public override async Task DisconnectAsync()
        {
            // Clearing the service makes ConnectionIsActive false, so the guarded methods return
            // early until ConnectAsync runs again. Task.Run only moves the assignment to the
            // thread pool.
            await Task.Run(() => _driveService = null);
        }

        /// <summary>
        /// Downloads the Drive file at a path to a local file and reports progress through an
        /// operation entry; the work runs inside the lambda handed to DoDownload.
        /// </summary>
        public async Task DownloadAsync(string from, string to)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            await DoDownload(from, to, async () =>
            {
                var itemId = await CalculateIdFromPath(from);

                // An unresolved path ends the lambda with nothing written and no operation added.
                if (string.IsNullOrEmpty(itemId))
                {
                    return;
                }
                // The first request fetches only the size, for progress; a fresh Get request is
                // then made for the media download itself.
                var getRequest = _driveService.Files.Get(itemId);
                getRequest.Fields = "size";
                var metadata = await getRequest.ExecuteAsync();
                getRequest = _driveService.Files.Get(itemId);


                // Create truncates an existing local file, so no old bytes remain past the download.
                using (FileStream output = System.IO.File.Open(to, FileMode.Create))
                {
                    // Add a handler which will be notified on progress changes.
                    // It will notify on each chunk download and when the
                    // download is completed or failed.
                    ConnectionOperationAbstract ops = null;

                    // A known size gets a percent-based operation; a missing size gets an
                    // indefinite one.
                    if(metadata.Size.HasValue)
                    {
                        ops = new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.Download, to);
                    }
                    else
                    {
                        ops = new DesktopOrganizer2.DataModels.Dto.IndefiniteConnectionOperation(ConnectionOperationType.Download, to);
                    }

                    AddOperation(ops);
                    ops.Progress = 0;

                    try
                    {
                        getRequest.MediaDownloader.ProgressChanged +=
                    (IDownloadProgress progress) =>
                    {
                        switch (progress.Status)
                        {
                            case DownloadStatus.Downloading:
                                {
                                    var metadataSize = metadata.Size.HasValue ? metadata.Size.Value : 0;
                                    // Percent of bytes received: with size 2000 and 500 bytes
                                    // downloaded, 100/2000*500 gives 25.
                                    ops.Progress = ((double)100 / metadataSize) * progress.BytesDownloaded;
                                    break;
                                }
                            case DownloadStatus.Completed:
                                {
                                    ops.Progress = 100;
                                    break;
                                }
                            // A failed download is reported with the local target path rather than
                            // a message, and it leaves Progress where it was.
                            case DownloadStatus.Failed:
                                {
                                    var currentOps = new ConnectionOperation(
                                        ConnectionOperationType.Error,
                                        to);

                                    AddOperation(currentOps);
                                    break;
                                }
                        }
                    };
                        // Download is synchronous, so the handler is called while this call runs,
                        // and the using block closes the file only after it returns.
                        getRequest.Download(output);
                    }
                    catch (Exception ex)
                    {
                        var currentOps = new ConnectionOperation(
                                        ConnectionOperationType.Error,
                                        ex.Message);

                        AddOperation(currentOps);
                    }

                }
            });
        }

        /// <summary>
        /// Checks whether a path names an existing item by walking listings from the root. Unlike
        /// CalculateIdFromPath, it follows the first item with each name whether or not that item
        /// is a folder. Example "/a/b": "a" is found in the root, its children are listed, "b" is
        /// found there, so the result is true. A missing segment returns false at once, and "/"
        /// with no segments returns false.
        /// </summary>
        public override async Task<bool> ExistsAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return false;
            }
            var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var itemId = string.Empty;
            var foundFiles = await GetRawDirList("'root' in parents and trashed = false");

            for (var i = 0; i < pathParts.Length; ++i)
            {
                var foundItem = foundFiles.FirstOrDefault(x => x.Name == pathParts[i]);

                if (foundItem != null)
                {
                    if (i == pathParts.Length - 1 && foundItem.Name == pathParts[pathParts.Length - 1])
                    {
                        itemId = foundItem.Id;
                    }
                    else
                    {
                        foundFiles = await GetRawDirList("'" + foundItem.Id + "' in parents and trashed = false");
                    }
                }
                else
                {
                    return false;
                }
            }

            return !string.IsNullOrEmpty(itemId);
        }

        /// <summary>
        /// The working directory is kept only in memory. It is null until set, and it is also
        /// returned as null while disconnected.
        /// </summary>
        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            if (!ConnectionIsActive)
            {
                return null;
            }
            return await Task.Run(() => _workingDirectory);
        }

        /// <summary>
        /// While disconnected the call is ignored and the stored value is kept.
        /// </summary>
        public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            await Task.Run(() => _workingDirectory = posixSystemObject);
        }

        /// <summary>
        /// Uploads a local file to a Drive path inside DoUpload; the parent id is resolved before
        /// the local file is opened.
        /// </summary>
        public async Task UploadAsync(string from, string to)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
            await DoUpload(from, to, async () =>
            {
                var parentId = await CalculateIdFromPath(System.PathHelper.GetPosixUpperDirectory(to));

                using (var fileStream = System.IO.File.OpenRead(from))
                {
                    var ops = new DesktopOrganizer2.DataModels.Dto.ConnectionOperation(ConnectionOperationType.Upload,
                        to);
                    AddOperation(ops);

                    try
                    {
                        ops.Progress = 0;
                        // The extension is the text after the last dot, without the dot:
                        // "/docs/report.pdf" gives "pdf". A path ending in a dot gives an empty
                        // piece, which becomes ".txt".
                        var ext = to.Split(".".ToCharArray()).LastOrDefault();

                        if (string.IsNullOrEmpty(ext))
                        {
                            ext = ".txt";
                        }
                        var mime = MimeType.GetMimeType(ext);

                        // For a target directly under "/", Parents is null and the file lands in
                        // the Drive root.
                        var fileMetadata = new Google.Apis.Drive.v3.Data.File()
                        {
                            Name = System.PathHelper.GetPosixDirectoryLastName(to),
                            Parents = System.PathHelper.GetPosixUpperDirectory(to) != "/" ? new string[] { parentId } : null,
                            MimeType = mime
                        };

                        var request = _driveService.Files.Create(
                            fileMetadata, fileStream, mime);
                        request.Fields = "id";
                        // Percent of bytes sent, with the local size read on each report: a
                        // 4000-byte file with 1000 bytes sent gives 25.
                        request.ProgressChanged +=
                        (IUploadProgress progress) => ops.Progress
                        = ((double)100 / _nativeFileOperations.FileSize(from)) * progress.BytesSent;
                        // The library reports a failed upload through the returned status, not by
                        // throwing.
                        var upload = request.Upload();
                        if (upload.Status == UploadStatus.Failed)
                        {
                            AddOperation(new ConnectionOperation(ConnectionOperationType.Error, upload.Exception.Message));
                        }
                    }
                    catch (Exception ex)
                    {
                        AddOperation(new ConnectionOperation(
                                            ConnectionOperationType.Error,
                                            ex.Message));
                    }
                    finally
                    {
                        // Progress reaches 100 on success, on a failed status and after an
                        // exception alike, so it marks the end of the attempt rather than success.
                        ops.Progress = 100;
                    }
                }
            });
        }

        public async Task CopyFile(string from, string to, bool deleteOriginal)
        {
            if(!ConnectionIsActive)
            {
                return;
            }
        }

        public async Task CopyDirectory(string from, string to, bool deleteOriginal)
        {
            if (!ConnectionIsActive)
            {
                return;
            }
        }

        /// <summary>
        /// Renames by sending an update that carries only the new name. The id comes from MetaData
        /// or, if that is empty, from a path walk; an unresolved id returns silently with no
        /// operation added.
        /// </summary>
        public async Task RenameAsync(IPosixSystemObject posixSystemObject, string newName)
        {
            var itemId = posixSystemObject.MetaData;

            if (string.IsNullOrEmpty(posixSystemObject.MetaData))
            {
                itemId = await CalculateIdFromPath(posixSystemObject.FullPath);
            }

            if (string.IsNullOrEmpty(itemId))
            {
                return;
            }

            var fileMetaData = new Google.Apis.Drive.v3.Data.File();
            fileMetaData.Name = newName;
            // Drive's update changes only the fields set on the metadata, so the item keeps its
            // parents and content.
            var updateRequest = new Google.Apis.Drive.v3.FilesResource.UpdateRequest(_driveService, fileMetaData, itemId);
            updateRequest.Fields = "id";
            await updateRequest.ExecuteAsync();
        }
    }
}
