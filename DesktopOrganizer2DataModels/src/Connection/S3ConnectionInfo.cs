/*
 * Presents an Amazon S3 account as a POSIX-style file tree: the root lists buckets, and below it
 * folders are emulated from each bucket's flat key list, with zero-byte keys ending in a slash
 * standing for folders. ConnectAsync must succeed first, since it checks the key pair through IAM
 * and only then creates the S3 client every other call uses. Listing fetches every key of the
 * bucket, gives each a leading slash and lets FilterS3List reduce them to the direct children of
 * the folder. Most actions record a ConnectionOperation through AddOperation, and renaming a
 * folder copies every file under it before deleting the old prefix.
 */
namespace DesktopOrganizer2.DataModels.Connection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Amazon;
    using Amazon.IdentityManagement;
    using Amazon.S3;
    using Amazon.S3.Model;
    using DesktopOrganizer2.DataModels.Abstract;
    using DesktopOrganizer2.DataModels.Business;
    using DesktopOrganizer2.DataModels.Comparers;
    using DesktopOrganizer2.DataModels.Dto;
    using DesktopOrganizer2.DataModels.Factories;
    using DesktopOrganizer2.DataModels.Util;
    using DesktopOrganizer2.Enum;
    using DesktopOrganizer2.Interfaces;
    using log4net;
    using ConnectionOperation = DesktopOrganizer2.DataModels.Dto.ConnectionOperation;
    using IndefiniteConnectionOperation =
        DesktopOrganizer2.DataModels.Dto.IndefiniteConnectionOperation;

    public class S3ConnectionInfo :
        ConnectionInfoAbstract,
        IConnectionInfo,
        IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(S3ConnectionInfo).FullName);

        public S3ConnectionInfo() : this(Guid.NewGuid())
        {
        }

        private readonly DateTime _cacheExpire = DateTime.Now + TimeSpan.FromMinutes(1);

        /// <summary>
        /// Null until ConnectAsync passes the credential check; every listing, transfer and delete
        /// below dereferences it.
        /// </summary>
        private IAmazonS3? _client;
        /// <summary>
        /// Holds only the IAM client created for the credential check in ConnectAsync, which is
        /// disposed when that check ends.
        /// </summary>
        private AmazonIdentityManagementServiceClient? _iamClient;
        /// <summary>
        /// Null until SetWorkingDirectoryAsync stores an object; nothing else here assigns it.
        /// </summary>
        private IPosixSystemObject? _currentDirectory;
        private readonly PosixFilesystemFactory _factory;

        public S3ConnectionInfo(Guid id) : base(id)
        {
            // Resolved from the container once per instance, so PosixFilesystemFactory must be
            // registered before any S3ConnectionInfo is constructed, including through the
            // parameterless constructor.
            _factory = Infrastructure.Ioc.resolver.GetInstance<PosixFilesystemFactory>();
        }

        /// <summary>
        /// Set by ConnectAsync from the outcome of the credential check and cleared by
        /// DisconnectAsync.
        /// </summary>
        private bool _connectionIsActive;
        public override bool ConnectionIsActive => _connectionIsActive;

        /// <summary>
        /// Keys sent to S3 by this class have any leading slash removed, even though the listing
        /// code compares slash-prefixed keys internally.
        /// </summary>
        public bool DirectoryStartsWithSlash => false;

        /// <summary>
        /// A new list is built on each access and sorted by display name, so callers see the SDK's
        /// display-name order, not the order written here.
        /// </summary>
        public IEnumerable<RegionEndpoint> AllEndpoints =>
            new List<RegionEndpoint>
            {
                RegionEndpoint.USEast1,
                RegionEndpoint.CACentral1,
                RegionEndpoint.CNNorthWest1,
                RegionEndpoint.CNNorth1,
                RegionEndpoint.USGovCloudWest1,
                RegionEndpoint.SAEast1,
                RegionEndpoint.APSoutheast1,
                RegionEndpoint.APSouth1,
                RegionEndpoint.APNortheast2,
                RegionEndpoint.APSoutheast2,
                RegionEndpoint.EUCentral1,
                RegionEndpoint.EUWest3,
                RegionEndpoint.EUWest2,
                RegionEndpoint.EUWest1,
                RegionEndpoint.USWest2,
                RegionEndpoint.USWest1,
                RegionEndpoint.USEast2,
                RegionEndpoint.APNortheast1,
            }.OrderBy(x => x.DisplayName);

        /// <summary>
        /// The region is kept in the base Hostname as its system name.
        /// </summary>
        public RegionEndpoint Endpoint
        {
            get
            {
                // The getter writes back: reading Endpoint while Hostname is empty sets Hostname
                // to the US West 1 system name, so later reads and ConnectAsync's log line see
                // that value.
                if (string.IsNullOrEmpty(Hostname))
                {
                    Hostname = RegionEndpoint.USWest1.SystemName;
                }

                return RegionEndpoint.GetBySystemName(Hostname);
            }
            set => Hostname = value.SystemName;
        }

        public string DisplayName { get; set; }

        public override async Task<bool> ConnectAsync()
        {
            logger.Info("S3 Connection " + Hostname + " " + Username);
            // Username and Password are handed to the SDK as the access key ID and secret key;
            // either being empty stops the connect before any network call and leaves the
            // connection inactive.
            if (string.IsNullOrEmpty(Username)
                || string.IsNullOrEmpty(Password))
            {
                task.ShowMessage(
                    TextProvider.NameHostAndOrPasswordAreNotFilledIn,
                    TextProvider.WindowTitle);
                return false;
            }

            //Use AmazonS3Client and pass in the AWSCredentials.
            try
            {
                // GetUserAsync is an authenticated IAM call that rejects bad keys before the S3
                // client is built; any exception here or below lands in the catch and only clears
                // the active flag.
                using (_iamClient = new AmazonIdentityManagementServiceClient(
                    Username, Password, Endpoint))
                {
                    await _iamClient.GetUserAsync();
                }

                _client = new AmazonS3Client(
                    Username,
                    Password,
                    Endpoint);

                _connectionIsActive = true;
            }
            catch
            {
                //fail silently because of the control flow. If this fails, we don't care as much.
                _connectionIsActive = false;
            }

            // Runs whether or not the check passed, so HomeDirectory always points at the root
            // "/", where a listing shows buckets.
            HomeDirectory = _factory.Produce<PosixDirectory>("/", 0, DateTime.Now, string.Empty, string.Empty);
            return _connectionIsActive;
        }

        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(
            IPosixSystemObject posixSystemObject)
        {
            // The listing operation is recorded after the listing finishes, so when the listing
            // fails the Error operation from the inner method comes first and this one still
            // follows.
            var result = await InternalDirectoryContentsAsync(posixSystemObject);

            var operation = new ConnectionOperation(
                ConnectionOperationType.ListingServerInformation,
                posixSystemObject.FullPath);

            AddOperation(operation);

            return result;
        }

        /// <summary>
        /// Shared by the public listing, RecursiveDirList and the folder rename; any exception
        /// becomes an Error operation, and whatever entries were gathered before it are still
        /// returned.
        /// </summary>
        private async Task<List<IPosixSystemObject>> InternalDirectoryContentsAsync(
                    IPosixSystemObject posixSystemObject)
        {
            var result = new List<IPosixSystemObject>();
            try
            {
                // At the root the entries are the account's buckets; below it, the path names a
                // bucket followed by a folder inside it.
                if (posixSystemObject.FullPath == "/")
                {
                    var buckets = await _client.ListBucketsAsync();

                    foreach (var bucket in buckets.Buckets)
                    {
                        result.Add(_factory.Produce(bucket));
                    }
                }
                else
                {
                    var directoryPath =
                        PathHelper.GetS3DirectoryMinusBucket(posixSystemObject.FullPath);

                    // The final character of the helper's result is dropped and the remainder is
                    // wrapped in slashes below, so it matches the slash-prefixed keys from
                    // GetObjectKeyList: a result such as "docs/" gives "docs" and then "/docs/",
                    // and an empty remainder means the bucket's top level, matched by "/".
                    directoryPath = directoryPath.Remove(directoryPath.Length - 1, 1);

                    // Every key in the bucket is fetched, not only those under the folder, and the
                    // filtering happens locally.
                    var objectPaths =
                        await GetObjectKeyList(PathHelper.GetS3Bucket(posixSystemObject.FullPath));

                    if (directoryPath == string.Empty)
                    {
                        directoryPath = "/";
                    }
                    else
                    {
                        directoryPath = "/" + directoryPath + "/";
                    }

                    await FilterS3List(directoryPath, objectPaths).ForEachAsync(1, async entry =>
                    {
                        // Keys ending in a slash are folder markers and are built locally; only
                        // file keys cost an extra GetObject call to the server. Its response holds
                        // an open content stream, so it is disposed once its details are read.
                        if (!entry.EndsWith("/"))
                        {
                            using (var objectResponse = await _client.GetObjectAsync(
                                PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                                entry))
                            {
                                result.Add(_factory.Produce(objectResponse));
                            }
                        }
                        else
                        {
                            result.Add(_factory.Produce(new S3Object
                            {
                                Key = entry,
                                BucketName = PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                            }));
                        }
                    });
                }
            }
            catch (Exception e)
            {
                var operation = new ConnectionOperation(ConnectionOperationType.Error
                    , "Unknown encountered on server. " + e.Message);

                AddOperation(operation);

                logger.Debug($"Unknown encountered on server. {e.Message}");
            }

            return result;
        }

        /// <summary>
        /// Reduces slash-prefixed keys to the direct children of path, which must start and end
        /// with a slash. Direct files and folder markers are kept, deeper keys collapse to their
        /// first folder under path, and the set drops repeats.
        /// </summary>
        public List<string> FilterS3List(string path, IList<string> keys)
        {
            var directories = path.Split("/".ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries);

            var results = new List<string>();
            var keysUnderPath = new List<string>();

            // Every key under the prefix is kept, however deep, so a subfolder that holds only
            // deeper keys and no folder marker is still found by the grouping below.
            foreach (var key in keys.Where(x => x.StartsWith(path) && x != path))
            {
                keysUnderPath.Add(key);
            }

            var childKeys = new HashSet<string>(StringComparer.InvariantCulture);

            foreach (var item in keysUnderPath)
            {
                // The remainder's last character is left out of the test, so under "/photos/" a
                // direct folder marker "/photos/2020/" tests "2020", finds no slash and is kept as
                // it is, while "/photos/2020/b.jpg" tests "2020/b.jp" and goes on to be grouped.
                if (item.Substring(path.Length, item.Length - path.Length - 1).Contains('/'))
                {
                    // Splitting gives an empty first segment for the leading slash, removed next,
                    // and then one segment per folder in path is removed, leaving the part below
                    // path: "/photos/x/y/c.jpg" under "/photos/" leaves x, y and c.jpg.
                    var segments = item.Split("/".ToCharArray()).ToList();
                    if (segments.First() == string.Empty)
                    {
                        segments.RemoveAt(0);
                    }

                    for (int j = 0; j < directories.Length; j++)
                    {
                        segments.RemoveAt(0);
                    }

                    if (segments.Count() == 2 && segments.Last() == string.Empty)
                    {
                        childKeys.Add(item);
                    }
                    else if (segments.Count() > 1)
                    {
                        // The deeper key becomes its first subfolder under path, "/photos/x/" in
                        // the example, so a folder with no marker key still appears, and the
                        // HashSet keeps one entry however many keys share it.
                        var fromHere = path + segments[0] + "/";
                        childKeys.Add(fromHere);
                    }
                }
                else if (item != path)
                {
                    childKeys.Add(item);
                }
            }

            foreach (var childKey in childKeys)
            {
                // The leading slash is removed so each returned key can be sent to S3 unchanged,
                // as the GetObject call in the listing does.
                var plainKey = childKey;
                if (plainKey.StartsWith("/"))
                {
                    plainKey = plainKey.Remove(0, 1);
                }

                results.Add(plainKey);
            }

            return results.ToList();
        }

        /// <summary>
        /// All keys of the bucket are fetched with an empty prefix, and each gets a leading slash
        /// so it compares with the slash-wrapped paths FilterS3List receives. An AmazonS3Exception
        /// yields an empty list and so an empty folder; other exceptions reach the caller's catch.
        /// </summary>
        private async Task<IList<string>> GetObjectKeyList(string path)
        {
            try
            {
                var result = await _client.GetAllObjectKeysAsync(
                    PathHelper.GetS3Bucket(path),
                    string.Empty, new Dictionary<string, object>());

                var list = new List<string>();
                foreach (var key in result)
                {
                    list.Add("/" + key);
                }

                return list;
            }
            catch (AmazonS3Exception)
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Only clears the active flag and logs; the S3 client field is left as it is.
        /// </summary>
        public override async Task DisconnectAsync()
        {
            await Task.Delay(10);
            _connectionIsActive = false;
            logger.Info("S3 disconnect " + Hostname + " " + Username);
        }

        public async Task DownloadAsync(string from, string to)
        {
            // DoDownload from the base class runs the callback; the operation is created inside
            // it, so it is recorded only if the callback runs.
            await DoDownload(from, to, () =>
            {
                var operation = new IndefiniteConnectionOperation(
                    ConnectionOperationType.Downloading, from);

                AddOperation(operation);

                _client.DownloadToFilePath(PathHelper.GetS3Bucket(from),
                    PathHelper.GetS3ObjectMinusBucket(from),
                    to, new Dictionary<string, object>());
                operation.Progress = 100; //Make sure the operation ends at 100%
            });
        }

        /// <summary>
        /// Any failure of the metadata request, including a missing key or bucket, gives false
        /// rather than an exception.
        /// </summary>
        public override async Task<bool> ExistsAsync(string path)
        {
            GetObjectMetadataResponse? metadata = null;
            try
            {
                metadata = await _client.GetObjectMetadataAsync(
                    PathHelper.GetS3Bucket(path),
                    PathHelper.GetS3ObjectMinusBucket(path));
            }
            catch
            {
                //fail silently, no exceptions need to be thrown here.
            }

            return metadata != null;
        }

        public async Task UploadAsync(string from, string to)
        {
            var upperDirectory = PathHelper.GetPosixUpperDirectory(to);

            // A parent of "/" means the target sits at the root, where only buckets live, so
            // nothing is uploaded, no operation is recorded and the caller is not told.
            if (upperDirectory == "/")
            {
                return;
            }

            await DoUpload(from, to, () =>
            {
                var operation = new IndefiniteConnectionOperation(
                    ConnectionOperationType.Uploading,
                    from);

                AddOperation(operation);

                // The key is the target path without its bucket, with the helper result's final
                // character dropped, as in the listing.
                var objectKey = PathHelper.GetS3DirectoryMinusBucket(to);

                objectKey = objectKey.Remove(objectKey.Length - 1, 1);

                _client.UploadObjectFromFilePath(
                    PathHelper.GetS3Bucket(to),
                    objectKey, from, new Dictionary<string, object>());

                operation.Progress = 100; //Make sure the operation ends at 100%
            });
        }

        /// <summary>
        /// Deletes a single key; the operation is recorded only after the delete returns.
        /// </summary>
        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            await _client.DeleteAsync(PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                PathHelper.GetS3ObjectMinusBucket(posixSystemObject.FullPath), new Dictionary<string, object>());

            var operation = new ConnectionOperation(ConnectionOperationType.Deleting,
                posixSystemObject.FullPath);
            AddOperation(operation);
        }

        public async Task CreateDirectoryAsync(string path)
        {
            var upperDirectory = PathHelper.GetPosixUpperDirectory(path);

            // Same root rule as UploadAsync: nothing can be created beside the buckets, so the
            // call returns silently.
            if (upperDirectory == "/")
            {
                return;
            }

            // A folder is a zero-byte object whose key ends in a slash; the listing recognises
            // that trailing slash and builds such entries locally without a GetObject call.
            var request = new PutObjectRequest
            {
                ContentBody = string.Empty,
                BucketName = PathHelper.GetS3Bucket(path),
                Key = PathHelper.GetS3ObjectMinusBucket(path) + "/",
            };

            await _client.PutObjectAsync(request);

            var operation = new ConnectionOperation(ConnectionOperationType.CreateDirectory, path);
            AddOperation(operation);
        }

        public async Task CreateFileAsync(string path)
        {
            var upperDirectory = PathHelper.GetPosixUpperDirectory(path);

            if (upperDirectory == "/")
            {
                return;
            }

            // Same as CreateDirectoryAsync but without the trailing slash, so the empty object is
            // listed as a file.
            var request = new PutObjectRequest
            {
                ContentBody = string.Empty,
                BucketName = PathHelper.GetS3Bucket(path),
                Key = PathHelper.GetS3ObjectMinusBucket(path),
            };

            await _client.PutObjectAsync(request);

            var operation = new ConnectionOperation(ConnectionOperationType.Create, path);
            AddOperation(operation);
        }

        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            // Returns null until a working directory has been set.
            return await Task.Run(() => _currentDirectory);
        }

        public async Task SetWorkingDirectoryAsync(
            IPosixSystemObject posixSystemObject)
        {
            await Task.Run(() => _currentDirectory = posixSystemObject);
        }

        /// <summary>
        /// Function to delete all of the files inside of a directory
        /// </summary>
        public async Task DeleteDirectoryAsync(
            IPosixSystemObject posixSystemObject)
        {
            //S3 Does not support directory deletion, so we delete every object under the prefix instead
            await Task.Run(() =>
            {
                // ListObjects returns one page at a time, so each page of keys under the prefix
                // is deleted in turn until the listing is no longer truncated.
                var listRequest = new ListObjectsRequest
                {
                    //Get the directory info from the full path
                    Prefix = PathHelper.GetS3DirectoryMinusBucket(posixSystemObject.FullPath),
                    BucketName = PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                };

                ListObjectsResponse response;
                do
                {
                    response = _client.ListObjects(listRequest);

                    var deleteRequest = new DeleteObjectsRequest();

                    // The keys of this page are batched into one DeleteObjects request.
                    foreach (var data in response.S3Objects)
                    {
                        deleteRequest.AddKey(data.Key);
                    }

                    deleteRequest.BucketName = PathHelper.GetS3Bucket(posixSystemObject.FullPath);

                    _client.DeleteObjects(deleteRequest);
                    // The next page starts after the last key of this one.
                    listRequest.Marker = response.NextMarker;
                } while (response.IsTruncated);
            });

            //Tell the end user what just happened
            var operation = new ConnectionOperation(ConnectionOperationType.Deleting,
                posixSystemObject.FullPath);
            // Recorded once for the whole folder, after every page has been deleted.
            AddOperation(operation);
        }

        public async Task CopyFile(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        public async Task CopyDirectory(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        public async Task RenameAsync(
            IPosixSystemObject posixSystemObject,
            string newName)
        {
            // A file is renamed as a copy then a delete within the same bucket; the new key is the
            // old parent folder joined with newName, with the leading slash trimmed.
            if (posixSystemObject is PosixFile)
            {
                var destinationKey = PosixPath.Combine(
                    PathHelper.GetS3DirectoryMinusBucket(
                        PathHelper.GetPosixUpperDirectory(posixSystemObject.FullPath)),
                    newName).TrimStart('/');

                var s3Copy = new CopyObjectRequest
                {
                    SourceBucket = PathHelper.GetS3Bucket(posixSystemObject.FullPath),

                    SourceKey = PathHelper.GetS3ObjectMinusBucket(posixSystemObject.FullPath),
                    DestinationKey = destinationKey,
                    DestinationBucket = PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                };

                await _client.CopyObjectAsync(s3Copy);

                // The original is removed only if it still exists after the copy; a copy that
                // throws ends the method first, leaving the source in place.
                if (await ExistsAsync(posixSystemObject.FullPath))
                {
                    await _client.DeleteAsync(PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                        PathHelper.GetS3ObjectMinusBucket(posixSystemObject.FullPath), new Dictionary<string, object>());
                }
            }

            // A folder has no object to rename, so the new folder marker is written, every file
            // under it is copied to the new prefix, subfolder markers are recreated, and only then
            // is the old prefix deleted; deleting first would lose the sources.
            if (posixSystemObject is PosixDirectory posixDirectory)
            {
                //Split the string up by /-es.
                var pathParts = posixSystemObject.FullPath.Split("/".ToCharArray(),
                    StringSplitOptions.RemoveEmptyEntries).ToList();

                ReplaceTheNameAtTheEnd(newName, pathParts);

                // Joined without a leading slash; the first part is still the bucket name.
                var newDirectory = string.Join("/", pathParts.ToArray());

                await CreateDirectoryAsync(newDirectory);

                var subDirsAndFiles = new HashSet<IPosixSystemObject>(
                    new IGenericFileSystemObjectEqualityComparer());

                // Walks the whole tree under the folder, with one full bucket key fetch per folder
                // visited.
                await RecursiveDirList(subDirsAndFiles, posixDirectory);

                // Drops the bucket name so the remaining parts form the new key prefix.
                pathParts.Remove(pathParts.First());
                foreach (var aPosixSystemObject in subDirsAndFiles.Where(x => x.GetType() == typeof(PosixFile)))
                {
                    // The source key is the file's path without its bucket segment:
                    // "/mybucket/docs/old/a.txt" gives "docs/old/a.txt".
                    var removePartOfPath = aPosixSystemObject.FullPath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                    removePartOfPath.Remove(removePartOfPath.First());

                    // The destination joins the new prefix with the file's path relative to the
                    // old folder; for the file above under "/mybucket/docs/old" the relative part
                    // is "/a.txt".
                    var s3Copy = new CopyObjectRequest
                    {
                        SourceBucket = PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                        DestinationBucket = PathHelper.GetS3Bucket(posixSystemObject.FullPath),
                        SourceKey = string.Join("/", removePartOfPath.ToArray()),
                        DestinationKey = PosixPath.Combine(string.Join("/", pathParts.ToArray()), aPosixSystemObject.FullPath.Replace(posixDirectory.FullPath, string.Empty)),
                    };

                    // A leading slash produced by the join is removed because keys sent to S3 here
                    // carry none.
                    if (s3Copy.DestinationKey.StartsWith("/"))
                    {
                        s3Copy.DestinationKey = s3Copy.DestinationKey.Substring(1, s3Copy.DestinationKey.Length - 1);
                    }


                    await _client.CopyObjectAsync(s3Copy);
                }

                // Folders are ordered by slash count, so parents get their markers before their
                // children.
                foreach (var aPosixSystemObject in subDirsAndFiles.Where(x => x.GetType() == typeof(PosixDirectory)).OrderBy(x => x.FullPath.Count(y => y == '/')))
                {
                    var newFolderPath = PosixPath.Combine(string.Join("/", pathParts.ToArray()), aPosixSystemObject.FullPath.Replace(posixDirectory.FullPath, string.Empty));

                    // The bucket is put back in front because CreateDirectoryAsync reads the
                    // bucket from the first part of its path.
                    await CreateDirectoryAsync(PathHelper.GetS3Bucket(aPosixSystemObject.FullPath) + "/" + newFolderPath);
                }

                // Runs only after all copies and markers exist, since it deletes every key under
                // the old prefix.
                await DeleteDirectoryAsync(posixDirectory);

                await InternalDirectoryContentsAsync(_factory.Produce<PosixDirectory>(PathHelper.GetPosixUpperDirectory(posixDirectory.FullPath), 0, DateTime.Now));
            }
        }

        /// <summary>
        /// Depth-first walk that fills the shared set; the set's comparer drops objects it already
        /// holds.
        /// </summary>
        private async Task RecursiveDirList(
            HashSet<IPosixSystemObject> posixSystemObjects,
            IPosixSystemObject posixSystemObject)
        {
            var result = await InternalDirectoryContentsAsync(posixSystemObject);

            foreach (var item in result)
            {
                posixSystemObjects.Add(item);
                if (item is PosixDirectory directory)
                {
                    await RecursiveDirList(posixSystemObjects, directory);
                }
            }
        }

        /// <summary>
        /// Acts only while the connection is marked active; DisconnectAsync then clears the flag
        /// and logs.
        /// </summary>
        ~S3ConnectionInfo()
        {
            //If the connection is still active when we're done with the class, close the connection.
            if (ConnectionIsActive)
            {
                DisconnectAsync();
            }
        }
    }
}
