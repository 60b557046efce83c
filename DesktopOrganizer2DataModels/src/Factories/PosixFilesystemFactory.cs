/*
 * Turns listing entries from S3, FTP, SFTP, Azure Blob storage, Google Drive, Dropbox and OneDrive
 * into the program's POSIX-style file objects. Most overloads choose an object kind from the
 * source entry, work out path, size, date, rights text and an optional metadata string, then pass
 * them to the generic Produce<Y>, which builds the object with a fresh Guid. The Azure container,
 * Dropbox and OneDrive overloads call the constructors directly instead. An entry that fits no
 * supported kind raises ArgumentException. The class keeps no state, so its calls need no
 * particular order.
 */
using System;
using Amazon.S3.Model;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Interfaces;
using FluentFTP;
using Dropbox.Api.Files;
using SshNet = Renci.SshNet;
using Google.Apis.Drive.v3.Data;

namespace DesktopOrganizer2.DataModels.Factories

{
    public class PosixFilesystemFactory
    {
        /// <summary>
        /// Copies the response's bucket, key, date and content length into an S3Object, so the
        /// S3Object overload's directory rule and path building apply unchanged.
        /// </summary>
        public IPosixSystemObject Produce(GetObjectResponse item)
        {
            return Produce(new S3Object
            {
                BucketName = item.BucketName,
                LastModified = item.LastModified,
                Key = item.Key,
                Size = item.ContentLength
            });
        }

        /// <summary>
        /// A bucket becomes an object whose path is the bucket name, with size 0 and the creation
        /// date; no rights text is given.
        /// </summary>
        public IPosixSystemObject Produce(S3Bucket item)
        {
            return Produce<PosixS3Bucket>(item.BucketName, 0, item.CreationDate);
        }

        public IPosixSystemObject Produce(S3Object item)
        {
            // A key ending in "/" counts as a directory of size 0. Example: bucket "b", key
            // "docs/" gives directory "b/docs/"; key "docs/a.txt" of 10 bytes gives file
            // "b/docs/a.txt" with size 10. Both keep the ETag as metadata and get empty rights.
            return item.Key.EndsWith("/")
                ? Produce<PosixDirectory>(item.BucketName + "/" + item.Key, 0, item.LastModified, string.Empty, item.ETag)
                : Produce<PosixFile>(item.BucketName + "/" + item.Key, item.Size, item.LastModified, string.Empty, item.ETag);
        }

        /// <summary>
        ///     Converts a fluent FTP listing item to a posix filesystem object
        /// </summary>
        /// <param name="item">FluentFTP listing item</param>
        /// <returns>IPosixSystemObject</returns>
        public IPosixSystemObject Produce(FtpListItem item)
        {
            // The directory, file and link branches differ in the PosixChmodToText overload they
            // call; any other listing type falls through to the exception.
            if (item.Type == FtpFileSystemObjectType.Directory)
                return Produce<PosixDirectory>(item.FullName, item.Size, item.Modified,
                    PosixPath.PosixChmodToText(item.Chmod));

            if (item.Type == FtpFileSystemObjectType.File)
                return Produce<PosixFile>(item.FullName, item.Size, item.Modified,
                    PosixPath.PosixChmodToText(item.Chmod, false));

            if (item.Type == FtpFileSystemObjectType.Link)
                return Produce<PosixSymbolicLink>(item.FullName, item.Size, item.Modified,
                    PosixPath.PosixChmodToText(item.Chmod, Enum.PosixFileSystemObjectType.SymbolicLink));

            throw new ArgumentException("Not a supported path");
        }

        /// <summary>
        ///     Converts SSH.NET SFTPFile to POSIX File System Object
        /// </summary>
        /// <param name="item">SSH.NET SFTP File</param>
        /// <returns>IPosixSystemObject</returns>
        public IPosixSystemObject Produce(SshNet.Sftp.SftpFile item)
        {
            // Packs the nine owner, group and others read/write/execute flags into one chmod
            // value, which every branch below turns into rights text.
            var chmod = PosixPath.CalculateChmod(item.OwnerCanRead, item.OwnerCanWrite, item.OwnerCanExecute, item.GroupCanRead,
                item.GroupCanWrite,
                item.GroupCanExecute, item.OthersCanRead, item.OthersCanWrite, item.OthersCanExecute);

            // The attribute checks run in this order and the first one that is true decides the
            // kind; an entry matching none of them throws.
            if (item.Attributes.IsSymbolicLink)
            {
                var rights = PosixPath.PosixChmodToText(chmod, Enum.PosixFileSystemObjectType.SymbolicLink);
                return Produce<PosixSymbolicLink>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            if (item.Attributes.IsBlockDevice)
            {
                var rights = PosixPath.PosixChmodToText(chmod, Enum.PosixFileSystemObjectType.BlockDevice);
                return Produce<PosixBlockDevice>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            if (item.Attributes.IsCharacterDevice)
            {
                var rights = PosixPath.PosixChmodToText(chmod, Enum.PosixFileSystemObjectType.CharacterDevice);
                return Produce<PosixCharacterDevice>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            if (item.Attributes.IsNamedPipe)
            {
                var rights = PosixPath.PosixChmodToText(chmod, Enum.PosixFileSystemObjectType.NamedPipe);
                return Produce<PosixNamedPipe>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            if (item.Attributes.IsSocket)
            {
                var rights = PosixPath.PosixChmodToText(chmod, Enum.PosixFileSystemObjectType.Socket);
                return Produce<PosixSocket>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            if (item.Attributes.IsRegularFile)
            {
                var rights = PosixPath.PosixChmodToText(chmod, Enum.PosixFileSystemObjectType.File);
                return Produce<PosixFile>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            if (item.Attributes.IsDirectory)
            {
                // The directory branch uses the boolean overload with true rather than an
                // object-type value.
                var rights = PosixPath.PosixChmodToText(chmod, true);
                return Produce<PosixDirectory>(item.FullName, item.Length, item.LastWriteTime, rights);
            }
            throw new ArgumentException("Not a supported path");
        }

        public IPosixSystemObject Produce(Microsoft.WindowsAzure.Storage.Blob.IListBlobItem item)
        {
            // The URI path is unescaped, so "/box/my%20file.txt" becomes "/box/my file.txt".
            var path = Uri.UnescapeDataString(item.Uri.AbsolutePath);

            // Virtual directories have no size or date, so 0 and DateTime.MinValue stand in.
            if(item is Microsoft.WindowsAzure.Storage.Blob.CloudBlobDirectory) 
            {
                return Produce<PosixDirectory>(path, 0, DateTime.MinValue);
            }

            if(item is Microsoft.WindowsAzure.Storage.Blob.CloudBlob blob) 
            {
                // A blob keeps its length; its last-modified time is converted to local time, or
                // is DateTime.MinValue when unset.
                return Produce<PosixFile>(path, blob.Properties.Length, (blob.Properties.LastModified.HasValue? blob.Properties.LastModified.Value.LocalDateTime: DateTime.MinValue));
            }

            throw new ArgumentException("Not a supported path");
        }

        public IPosixSystemObject Produce(Microsoft.WindowsAzure.Storage.Blob.CloudBlobContainer item)
        {
            // Builds the container object directly, passing an empty string, the container name,
            // the local last-modified time (DateTime.MinValue when unset) and the ETag.
            return new PosixMicrosoftAzureBlobContainer(Guid.NewGuid(), string.Empty, item.Name, (item.Properties.LastModified.HasValue) ? item.Properties.LastModified.Value.LocalDateTime : DateTime.MinValue, item.Properties.ETag);
        }

        /// <summary>
        ///     Converts Google Drive File to POSIX File System Object
        /// </summary>
        /// <param name="item">Google Drive File</param>
        /// <returns>IPosixSystemObject</returns>
        public IPosixSystemObject Produce(File item, string path)
        {
            // Every Drive entry, folder or file, gets the same rights text from the fixed value
            // 666 with the File type.
            var rights = PosixPath.PosixChmodToText(666, Enum.PosixFileSystemObjectType.File);
            
            // A folder is recognised only by this MIME type; anything else becomes a file. Size
            // falls back to 0 and time to DateTime.MinValue, and the Drive id travels as metadata.
            if(item.MimeType == "application/vnd.google-apps.folder") {
                return Produce<PosixDirectory>(PosixPath.Combine(path, item.Name), (item.Size.HasValue)? item.Size.Value: 0, (item.ModifiedTime.HasValue)? item.ModifiedTime.Value: DateTime.MinValue, rights, item.Id);
            }
            
            return Produce<PosixFile>(PosixPath.Combine(path, item.Name), (item.Size.HasValue)? item.Size.Value: 0, (item.ModifiedTime.HasValue)? item.ModifiedTime.Value: DateTime.MinValue, rights, item.Id);
        }

        /// <summary>
        ///     Converts Dropbox File to POSIX File System Object
        /// </summary>
        /// <param name="item">Dropbox File</param>
        /// <returns>IPosixSystemObject</returns>
        public IPosixSystemObject Produce(Metadata item)
        {
            // Dropbox entries get the same fixed rights text as Drive entries, whatever their
            // kind.
            var rights = PosixPath.PosixChmodToText(666, Enum.PosixFileSystemObjectType.File);
            
            // A file needs IsFile, a non-null AsFile and a FileMetadata runtime type; an entry
            // that is none of file or folder reaches the exception.
            if(item.IsFile && item.AsFile != null) {
                if(item is FileMetadata meta) {
                    // Convert.ToInt64 turns the unsigned Dropbox size into long and throws
                    // OverflowException above long.MaxValue; PathDisplay is used as the path and
                    // the id as metadata.
                    return new PosixFile(Guid.NewGuid(), meta.PathDisplay, Convert.ToInt64(meta.Size), meta.ServerModified, rights, meta.Id);    
                }
            }
            
            if(item.IsFolder && item.AsFolder != null) {
                if(item is FolderMetadata meta) {
                    // Folders carry no date here, so DateTime.MinValue is used.
                    return new PosixDirectory(Guid.NewGuid(), meta.PathDisplay, DateTime.MinValue, rights, meta.Id);
                }
            }

            throw new ArgumentException("Not a supported path");
        }

        /// <summary>
        ///     Converts Onedrive File to POSIX File System Object
        /// </summary>
        /// <param name="item">Onedrive File</param>
        /// <param name="path">Path</param>
        /// <returns>IPosixSystemObject</returns>
        public IPosixSystemObject Produce(Microsoft.Graph.DriveItem item, string path)
        {
            // When the modified time is missing, the current local time is used instead of
            // DateTime.MinValue; DateTimeOffset.DateTime keeps the clock time without converting
            // the offset.
            var date = item.LastModifiedDateTime.HasValue? item.LastModifiedDateTime.Value.DateTime: DateTime.Now;
            var rights = PosixPath.PosixChmodToText(666, Enum.PosixFileSystemObjectType.File);
            
            // An item with neither Folder nor SpecialFolder is a file, with size 0 when unknown;
            // otherwise it is a directory. Both join the parent path and the item name and keep
            // the item id as metadata.
            if(item.Folder == null && item.SpecialFolder == null) {
                return new PosixFile(Guid.NewGuid(), PosixPath.Combine(path, item.Name), (item.Size.HasValue)? item.Size.Value: 0, date, rights, item.Id);
            }
            
            if(item.Folder != null || item.SpecialFolder != null) {
                return new PosixDirectory(Guid.NewGuid(), PosixPath.Combine(path, item.Name), date, rights, item.Id);
            }

            throw new ArgumentException("Not a supported path");
        }


        /// <summary>
        ///     Method to create PosixDirectories and Posix Files.
        /// </summary>
        /// <typeparam name="Y">Type can be PosixDirectory or PosixFile</typeparam>
        /// <param name="path">Path</param>
        /// <param name="size">Size</param>
        /// <param name="date">Date</param>
        /// <returns>IPosixSystemObject</returns>
        public IPosixSystemObject Produce<Y>(string path, long size, DateTime date, string rights = "", string metaData = "")
            where Y : IPosixSystemObject
        {
            // Matching compares exact types, so a subclass of a listed type falls through to the
            // exception. Size is ignored for directories and buckets, and metaData reaches only
            // PosixDirectory and PosixFile.
            if (typeof(Y) == typeof(PosixDirectory))
            {
                return new PosixDirectory(Guid.NewGuid(), path, date, rights, metaData);
            }

            if (typeof(Y) == typeof(PosixS3Bucket))
            {
                return new PosixS3Bucket(Guid.NewGuid(), path, date, rights);
            }

            if (typeof(Y) == typeof(PosixFile))
            {
                return new PosixFile(Guid.NewGuid(), path, size, date, rights, metaData);
            }

            if (typeof(Y) == typeof(PosixCharacterDevice))
            {
                return new PosixCharacterDevice(Guid.NewGuid(), path, size, date, rights);
            }

            if (typeof(Y) == typeof(PosixBlockDevice))
            {
                return new PosixBlockDevice(Guid.NewGuid(), path, size, date, rights);
            }


            if (typeof(Y) == typeof(PosixNamedPipe))
            {
                return new PosixNamedPipe(Guid.NewGuid(), path, size, date, rights);
            }

            if (typeof(Y) == typeof(PosixSocket))
            {
                return new PosixSocket(Guid.NewGuid(), path, size, date, rights);
            }

            if (typeof(Y) == typeof(PosixSymbolicLink))
            {
                return new PosixSymbolicLink(Guid.NewGuid(), path, size, date, rights);
            }

            throw new ArgumentException("Not a supported path");
        }
    }
}
