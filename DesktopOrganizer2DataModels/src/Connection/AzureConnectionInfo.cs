/*
 * Presents an Azure Blob Storage account as a POSIX-style tree. "/" lists containers, the first
 * path segment names a container, and the rest forms a blob name, so "/photos/2020/a.jpg" maps to
 * blob "2020/a.jpg" in container "photos". ConnectAsync builds the account and blob client that
 * the other operations use, and DisconnectAsync or a failed connect clears them again. Directories
 * exist only as prefixes of blob names, so creating one writes a placeholder blob and renaming one
 * copies each file blob to a new name through MoveBlob. Listings go through
 * InternalDirectoryContentsAsync, which also records the listed directory as the working
 * directory; recursive delete and directory rename reuse it to gather files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Comparers;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using log4net;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;
using NSubstitute;

namespace DesktopOrganizer2.DataModels.Connection
{
    public class AzureConnectionInfo : Abstract.ConnectionInfoAbstract, IConnectionInfo
    {
        private readonly PosixFilesystemFactory _posixFilesystemFactory;

        public AzureConnectionInfo(Guid id)
            : base(id)
        {
            // In design mode a NSubstitute substitute stands in for the factory, so no IoC
            // container is needed; otherwise the factory is resolved from Ioc.resolver and then
            // turns listing items into PosixFile and PosixDirectory objects.
            if (IsInDesignModeStatic)
            {
                _posixFilesystemFactory = Substitute.For<PosixFilesystemFactory>();
            }
            else
            {
                _posixFilesystemFactory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
            }
        }

        public AzureConnectionInfo()
            : this(Guid.NewGuid())
        {
        }

        /// <summary>
        /// Set together with _cloudBlobClient by ConnectAsync and cleared together with it, so
        /// ConnectionIsActive is true only between a successful connect and a disconnect.
        /// </summary>
        private CloudStorageAccount _cloudStorageAccount;

        private static readonly ILog logger = LogManager.GetLogger(typeof(AzureConnectionInfo).FullName);

        private CloudBlobClient _cloudBlobClient;

        public override bool ConnectionIsActive => _cloudStorageAccount != null && _cloudBlobClient != null;

        /// <summary>
        /// Paths handed to this class are full paths beginning with "/", which is why the root
        /// listing compares FullPath against "/".
        /// </summary>
        public bool DirectoryStartsWithSlash => true;

        public override async Task<bool> ConnectAsync()
        {
            return await Task.Run(() =>
            {
                try
                {
                    // Username and Password are passed as the storage account name and key, and
                    // the true argument selects HTTPS endpoints.
                    var storageCredentials = new StorageCredentials(Username, Password);
                    _cloudStorageAccount = new CloudStorageAccount(storageCredentials, true);
                    _cloudBlobClient = _cloudStorageAccount.CreateCloudBlobClient();
                    // Creating the account and client does not contact the service, so this
                    // listing is the first real request; a bad key or an unreachable service
                    // throws here and sends control to the catch.
                    _cloudBlobClient.ListContainers().ToList();
                    // The home directory is always the root "/", whose listing is the set of
                    // containers.
                    HomeDirectory = _posixFilesystemFactory.Produce<PosixDirectory>("/", 0, DateTime.Now, "", "");

                    return true;
                }
                catch
                {
                    // A refused listing leaves no client behind, so the connection is not active.
                    _cloudBlobClient = null;
                    _cloudStorageAccount = null;
                    return false;
                }
            });
        }

        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            // Records a List operation for the caller-facing call; internal recursive listings
            // skip this by calling InternalDirectoryContentsAsync directly.
            var ops = new ConnectionOperation(ConnectionOperationType.List, posixSystemObject.FullPath);
            AddOperation(ops);

            return await InternalDirectoryContentsAsync(posixSystemObject);
        }

        private async Task<IEnumerable<IPosixSystemObject>> InternalDirectoryContentsAsync(
            IPosixSystemObject posixSystemObject)
        {
            var result = new List<IPosixSystemObject>();
            var path = posixSystemObject.FullPath;
            path = CleanupUri(path);

            // The root case tests FullPath before cleanup, and lists containers with metadata
            // instead of blobs; unlike the other branches it leaves _currentDir unchanged.
            if (posixSystemObject.FullPath == "/")
            {
                return await Task.Run(() =>
                {
                    foreach (var item in _cloudBlobClient.ListContainers(null, ContainerListingDetails.Metadata).ToList())
                    {
                        result.Add(_posixFilesystemFactory.Produce(item));
                    }

                    return result;
                });
            }

            // After cleanup, a path with no slash is a bare container name, such as "/photos/"
            // becoming "photos", so the container's top level is listed.
            if (!path.Contains("/"))
            {
                var container = _cloudBlobClient.GetContainerReference(path);
                var list = container.ListBlobs().ToList();
                foreach (var item in list)
                {
                    // Blob type will be CloudBlockBlob, CloudPageBlob or CloudBlobDirectory 
                    // Use data.GetType() and cast to CloudBlockBlob, CloudPageBlob or CloudBlobDirectory 
                    // Only CloudBlockBlob and CloudPageBlob have the properties attribute 
                    if (item is CloudBlobDirectory)
                    {
                        result.Add(_posixFilesystemFactory.Produce(item));
                    }

                    // A CloudBlobDirectory is never a CloudBlob, so each item is added by at most
                    // one of the two checks, and blobs flagged as deleted are left out.
                    if (item is CloudBlob && !((CloudBlob) item).IsDeleted)
                    {
                        await container.GetBlobReference(((CloudBlob) item).Name).FetchAttributesAsync();
                        result.Add(_posixFilesystemFactory.Produce(item));
                    }
                }

                // Every non-root listing also moves the working directory, including listings made
                // by RecursiveDirList and by RenameAsync's refresh.
                _currentDir = posixSystemObject;
            }
            else
            {
                // For "/photos/2020/x" the parts are ["photos", "2020", "x"]; the first picks the
                // container and the rest, rejoined as "2020/x", names the virtual directory.
                var parts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                var container = _cloudBlobClient.GetContainerReference(parts.First());
                parts.Remove(parts.First());
                var blobList =
                    container.GetDirectoryReference(string.Join("/", parts.ToArray())).ListBlobs(false).ToList();
                foreach (var item in blobList)
                {
                    // Blob type will be CloudBlockBlob, CloudPageBlob or CloudBlobDirectory 
                    // Use data.GetType() and cast to CloudBlockBlob, CloudPageBlob or CloudBlobDirectory 
                    // Only CloudBlockBlob and CloudPageBlob have the properties attribute 
                    if (item is CloudBlobDirectory)
                    {
                        result.Add(_posixFilesystemFactory.Produce(item));
                    }

                    if (item is CloudBlob && !((CloudBlob) item).IsDeleted)
                    {
                        await container.GetBlobReference(((CloudBlob) item).Name).FetchAttributesAsync();
                        result.Add(_posixFilesystemFactory.Produce(item));
                    }
                }

                _currentDir = posixSystemObject;
            }

            return result;
        }

        /// <summary>
        /// Strips at most one leading and one trailing slash: "/photos/2020/" becomes "photos/2020"
        /// and "/" becomes an empty string.
        /// </summary>
        private static string CleanupUri(string path)
        {
            if (path.StartsWith("/"))
            {
                path = path.Substring(1, path.Length - 1);
            }

            if (path.EndsWith("/"))
            {
                path = path.Substring(0, path.Length - 1);
            }

            return path;
        }

        /// <summary>
        /// Clearing both clients makes ConnectionIsActive false, so ExistsAsync and
        /// SetWorkingDirectoryAsync return early afterwards.
        /// </summary>
        public override async Task DisconnectAsync()
        {
            await Task.Run(() =>
            {
                ClearCurrentOperations();
                _cloudBlobClient = null;
                _cloudStorageAccount = null;
            });
        }

        public async Task DownloadAsync(string from, string to)
        {
            await DoDownload(from, to, async () =>
            {
                // Create truncates an existing local file, so no old bytes remain past the download.
                using (var stream = System.IO.File.Create(to))
                {
                    // An indefinite operation only moves from 0 to 100, because the download
                    // reports no intermediate progress.
                    var ops = new IndefiniteConnectionOperation(ConnectionOperationType.Download, to);
                    AddOperation(ops);
                    ops.Progress = 0;
                    try
                    {
                        // "/photos/a.jpg" splits into two parts, so the blob name is the last name
                        // of the path; "/photos/2020/a.jpg" drops the container and downloads
                        // "2020/a.jpg".
                        var parts = from.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                        var container = _cloudBlobClient.GetContainerReference(parts.First());
                        if (parts.Count == 2)
                        {
                            await container.GetBlockBlobReference(PathHelper.GetPosixDirectoryLastName(from))
                                .DownloadToStreamAsync(stream);
                        } else
                        {
                            parts.Remove(parts.First());
                            await container.GetBlockBlobReference(string.Join("/", parts.ToArray()))
                                .DownloadToStreamAsync(stream);
                        }
                    }

                    catch (Exception e)
                    {
                        // A failed download is recorded as an Error operation and not rethrown, so
                        // the caller's await completes normally and the local file stays behind,
                        // possibly empty.
                        AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
                    }

                    finally
                    {
                        ops.Progress = 100;
                    }
                }
            });
        }

        /// <summary>
        /// Reports true only for an existing blob; FetchAttributes throws for a missing blob, and
        /// any exception, including one from an empty path, yields false.
        /// </summary>
        public override async Task<bool> ExistsAsync(string path)
        {
            if (!ConnectionIsActive) return false;
            return await Task.Run(() =>
            {
                try
                {
                    var parts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                    var container = _cloudBlobClient.GetContainerReference(parts.First());
                    // With only a container segment, parts is empty after the removal below, the
                    // reference cannot be built, and the catch returns false.
                    if (parts.Count == 2)
                    {
                        container.GetBlockBlobReference(PathHelper.GetPosixDirectoryLastName(path)).FetchAttributes();
                    }
                    else
                    {
                        parts.Remove(parts.First());
                        container.GetBlockBlobReference(string.Join("/", parts.ToArray())).FetchAttributes();
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }

        public async Task UploadAsync(string from, string to)
        {
            // When the target's parent is "/", the file would sit beside the containers with no
            // container to hold it, so nothing is uploaded.
            if (PathHelper.GetPosixUpperDirectory(to) == "/") return;
            await DoUpload(from, to, async () =>
            {
                var ops = new IndefiniteConnectionOperation(ConnectionOperationType.Upload, to);
                AddOperation(ops);
                ops.Progress = 0;
                try
                {
                    using (var stream = System.IO.File.OpenRead(from))
                    {
                        // For "/photos/a.jpg" the blob goes straight into container "photos" under
                        // the name "a.jpg".
                        var parts = to.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                        var container = _cloudBlobClient.GetContainerReference(parts.First());
                        if (parts.Count == 2)
                        {
                            await container.GetBlockBlobReference(PathHelper.GetPosixDirectoryLastName(to))
                                           .UploadFromStreamAsync(stream);
                        }
                        else
                        {
                            // For "/photos/2020/x/a.jpg" these two removals leave ["2020", "x"],
                            // the virtual directory that the file name "a.jpg" is placed under.
                            parts.Remove(parts.First());
                            parts.RemoveAt(parts.Count() - 1);
                            container.GetDirectoryReference(string.Join("/", parts.ToArray()))
                                     .GetBlockBlobReference(PathHelper.GetPosixDirectoryLastName(to))
                                     .UploadFromStream(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // As with downloads, an upload failure becomes an Error operation, and the
                    // finally still marks it complete.
                    AddOperation(new ConnectionOperation(ConnectionOperationType.Error, ex.Message));
                }
                finally
                {
                    ops.Progress = 100;
                }
            });
        }

        /// <summary>
        /// Nothing here catches exceptions, so a missing blob or a null client propagates to the
        /// caller.
        /// </summary>
        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            var parts = posixSystemObject.FullPath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            var container = _cloudBlobClient.GetContainerReference(parts.First());
            parts.Remove(parts.First());
            // GetBlobReferenceFromServerAsync asks the service for the blob's actual type, so
            // block and page blobs can both be deleted.
            var reference = await container.GetBlobReferenceFromServerAsync(CleanupUri(string.Join("/", parts.ToArray())));
            reference.FetchAttributes();
            if (reference != null) await reference.DeleteAsync();

            // The Delete operation is recorded only after the delete has succeeded.
            var ops = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
            AddOperation(ops);
        }

        public async Task CreateDirectoryAsync(string path)
        {
            // A directory directly under "/" would be a container, which this method does not
            // create.
            if (PathHelper.GetPosixUpperDirectory(path) == "/") return;
            var parts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            var container = _cloudBlobClient.GetContainerReference(parts.First());
            parts.Remove(parts.First());
            // Blob storage keeps no directory entries, so an empty ".placeholder" blob under the
            // prefix makes the directory visible; for "/photos/2020" the name is built from "2020"
            // and ".placeholder" in container "photos".
            await container.GetBlockBlobReference(CleanupUri(PosixPath.Combine(string.Join("/", parts.ToArray()), ".placeholder"))).UploadTextAsync(string.Empty);

            var ops = new ConnectionOperation(ConnectionOperationType.Mkdir, path);
            AddOperation(ops);
        }

        public async Task CreateFileAsync(string path)
        {
            // The file is an empty block blob; creating one over an existing name replaces that
            // blob's content with nothing.
            if (PathHelper.GetPosixUpperDirectory(path) == "/") return;
            var parts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            var container = _cloudBlobClient.GetContainerReference(parts.First());
            parts.Remove(parts.First());

            // this doesn't make a lot of sense in Azure terms - files don't really exist
            await container.GetBlockBlobReference(CleanupUri(string.Join("/", parts.ToArray()))).UploadTextAsync(string.Empty);

            var ops = new ConnectionOperation(ConnectionOperationType.Touch, path);
            AddOperation(ops);
        }

        /// <summary>
        /// Null until a listing or SetWorkingDirectoryAsync stores a directory, and
        /// GetWorkingDirectoryAsync returns it unchanged.
        /// </summary>
        private IPosixSystemObject _currentDir;

        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            return await Task.Run(() =>
            {
                return _currentDir;
            });
        }

        public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            // While disconnected the request is ignored and the old working directory is kept.
            if (!ConnectionIsActive) return;
            await Task.Run(() =>
            {
                _currentDir = posixSystemObject;
            });
        }

        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            // The comparer collapses entries it treats as equal, so each file is deleted once even
            // if listings return it twice.
            var posixSystemObjects = new HashSet<IPosixSystemObject>(new IGenericFileSystemObjectEqualityComparer());
            await RecursiveDirList(posixSystemObjects, posixSystemObject);
            foreach (var item in posixSystemObjects)
            {
                await DeleteAsync(item);
            }

            // One Delete operation for the directory itself follows the per-file Delete
            // operations, since the prefix vanishes with its last blob.
            var ops = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
            AddOperation(ops);
        }

        /// <summary>
        /// Collects files only; directories are descended into but not added, because their blobs
        /// are the files beneath them.
        /// </summary>
        private async Task RecursiveDirList(HashSet<IPosixSystemObject> posixSystemObjects, IPosixSystemObject posixSystemObject)
        {
            var children = await InternalDirectoryContentsAsync(posixSystemObject);
            foreach (var item in children)
            {
                if (item as PosixFile != null) posixSystemObjects.Add(item);
                if (item as PosixDirectory != null) await RecursiveDirList(posixSystemObjects, item);
            }
        }

        public async Task CopyFile(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        public async Task CopyDirectory(string from, string to, bool deleteOriginal)
        {
            throw new NotSupportedException();
        }

        public async Task RenameAsync(IPosixSystemObject posixSystemObject, string newName)
        {
            // create a new file/dir with the name
            // update everything that's within the original object to have the new path
            // delete the original
            var pathParts = posixSystemObject.FullPath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            // Both branches keep the object in its original container; only blob names change.
            var container = _cloudBlobClient.GetContainerReference(pathParts.First());
            if (posixSystemObject is PosixFile)
            {
                // For "/photos/2020/a.jpg" the source blob is "2020/a.jpg", and the target is the
                // list as ReplaceTheNameAtTheEnd leaves it, rejoined.
                pathParts.Remove(pathParts.First());
                var originalBlob = container.GetBlobReference(string.Join("/", pathParts.ToArray()));
                ReplaceTheNameAtTheEnd(newName, pathParts);
                var newBlob = container.GetBlobReference(string.Join("/", pathParts.ToArray()));
                await MoveBlob(originalBlob, newBlob, true);
            }

            if (posixSystemObject is PosixDirectory)
            {
                var posixDirectory = posixSystemObject as PosixDirectory;
                // pathParts still starts with the container here, so CreateDirectoryAsync receives
                // a container-qualified path for the new directory.
                ReplaceTheNameAtTheEnd(newName, pathParts);
                await CreateDirectoryAsync(string.Join("/", pathParts.ToArray()));
                var subDirsAndFiles = new HashSet<IPosixSystemObject>(new IGenericFileSystemObjectEqualityComparer());
                await RecursiveDirList(subDirsAndFiles, posixDirectory);
                // From here pathParts is the new directory prefix inside the container, the base
                // for every moved file's new name.
                pathParts.Remove(pathParts.First());
                foreach (var posixFile in subDirsAndFiles.Where(x => x.GetType() == typeof(PosixFile)))
                {
                    var fileParts = posixFile.FullPath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                    fileParts.Remove(fileParts.First());
                    var originalBlob = container.GetBlobReference(string.Join("/", fileParts.ToArray()));
                    // For directory "/photos/2020", new name parts ["2021"] and file
                    // "/photos/2020/x/a.jpg", the replaced part is "/x/a.jpg", which is combined
                    // with "2021".
                    var newBlobName = PosixPath.Combine(string.Join("/", pathParts.ToArray()),
                        posixFile.FullPath.Replace(posixDirectory.FullPath, string.Empty));
                    // A leading slash would become part of the blob name, so it is stripped before
                    // the reference is made.
                    if (newBlobName.StartsWith("/")) newBlobName = newBlobName.Substring(1, newBlobName.Length - 1);
                    var newBlob = container.GetBlobReference(newBlobName);
                    await MoveBlob(originalBlob, newBlob, true);
                }

                // hack to refresh the old path
                await
                    InternalDirectoryContentsAsync(
                        _posixFilesystemFactory.Produce<PosixDirectory>(
                            PathHelper.GetPosixUpperDirectory(posixDirectory.FullPath), 0, DateTime.MinValue, "", ""));
            }
        }

        /// <summary>
        /// Copies blob to newBlob while holding a lease on the source, then releases the lease and,
        /// if requested and the copy was made, deletes the source.
        /// </summary>
        private async Task MoveBlob(CloudBlob blob, CloudBlob newBlob, bool delete)
        {
            var copied = false;
            try
            {
                // Passing null for the lease time asks for an infinite lease, which holds the
                // source until the finally releases it.
                await blob.AcquireLeaseAsync(null, null);
                if (await blob.ExistsAsync())
                {
                    // Start the copy operation.
                    await newBlob.StartCopyAsync(blob.Uri);
                    // Set only after the copy request is accepted, so a failed lease or copy keeps
                    // the source from being deleted.
                    copied = true;
                }
            }
            catch (Exception ex)
            {
                // Lease and copy failures are logged; the source is then kept, since no copy of
                // it was made.
                logger.Error(string.Empty, ex);
            }
            finally
            {
                if (blob != null)
                {
                    // Refreshing the attributes makes Properties.LeaseState reflect the service's
                    // current value and not a stale local one.
                    await blob.FetchAttributesAsync();
                    if (blob.Properties.LeaseState != LeaseState.Available)
                    {
                        // A zero break period ends the lease at once, which lets the following
                        // delete go through on a blob that would otherwise still be leased.
                        await blob.BreakLeaseAsync(new TimeSpan(0));
                    }

                    if (delete && copied)
                    {
                        await blob.DeleteAsync();
                    }
                }
            }
        }

        ~AzureConnectionInfo()
        {
            // When the object is collected while still connected, a disconnect is started without
            // waiting for it.
            if (ConnectionIsActive) DisconnectAsync();
        }
    }
}
