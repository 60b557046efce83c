/*
 * Wraps a FluentFTP client so an FTP server can be browsed and changed through the program's
 * common connection contract. ConnectAsync must succeed before the other calls do anything: it
 * copies host, port and credentials into the client, retries while ActOnFail allows, then records
 * the home directory. Most operations report their outcome by adding a ConnectionOperation to the
 * base class's list, either a typed success entry or an Error entry carrying the exception
 * message, instead of throwing. Transfers go through the base DoDownload and DoUpload wrappers.
 * DisconnectAsync cancels and clears those operations.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using FluentFTP;

#endregion

namespace DesktopOrganizer2.DataModels.Connection
{
    public class FTPConnectionInfo : ConnectionInfoAbstract, IConnectionInfo, IDisposable
    {
        /// <summary>
        /// One logger is shared by all instances; it logs host and username on connect and close,
        /// never the password.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(FTPConnectionInfo).FullName);

        /// <summary>
        /// Resolved from the container in the constructor; turns directory paths and listing items
        /// into IPosixSystemObject values.
        /// </summary>
        private PosixFilesystemFactory _factory;

        /// <summary>
        /// Each instance owns one client, and its IsConnected flag is what ConnectionIsActive
        /// reports.
        /// </summary>
        private FtpClient _ftpClient;

        /// <summary>
        /// A parameterless instance gets a fresh random id.
        /// </summary>
        public FTPConnectionInfo() : this(Guid.NewGuid())
        {
        }

        public FTPConnectionInfo(Guid id) : base(id)
        {
            _factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
            _ftpClient = new FtpClient();
            // Defaults to the standard FTP control port; callers can change it any time before
            // ConnectAsync copies it into the client.
            Port = 21;
        }

        public bool DirectoryStartsWithSlash
        {
            // Remote paths on this connection are always rooted at "/".
            get { return true; }
        }

        public override bool ConnectionIsActive
        {
            get { return _ftpClient.IsConnected; }
        }

        public override async Task<bool> ConnectAsync()
        {
            logger.Info($"FTP Connection {Hostname} {Username}");
            // An empty or null username, hostname or password stops the connect with a dialog and
            // no network traffic.
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Hostname) || string.IsNullOrEmpty(Password))
            {
                task.ShowMessage(TextProvider.NameHostAndOrPasswordAreNotFilledIn,
                    TextProvider.WindowTitle, TaskDialogCommonButtons.Cancel,
                    SystemTaskDialogIcon.None);
                return false;
            }

            _ftpClient.Host = Hostname;
            _ftpClient.Port = Port;
            _ftpClient.Credentials = new NetworkCredential(Username, Password);

            // A connect that returns without being connected and a connect that throws are treated
            // alike: ActOnFail returning true retries from the top, false ends with a result of
            // false.
            while (true)
            {
                try
                {
                    await _ftpClient.ConnectAsync();
                    if (!ConnectionIsActive)
                    {
                        if (ActOnFail()) continue;
                        return false;
                    }
                    break;
                }
                catch (Exception exception)
                {
                    logger.Error($"FTP Connection error {Hostname} {Username} ", exception);
                    if (ActOnFail()) continue;
                    return false;
                }
            }

            // HomeDirectory is only replaced after a successful connect, so a failed attempt
            // leaves the previous value.
            if (ConnectionIsActive)
            {
                HomeDirectory = await GetWorkingDirectoryAsync();
            }

            return ConnectionIsActive;
        }

        /// <summary>
        /// Returns null when disconnected; otherwise the server's current directory becomes a
        /// directory object with size 0, the local time as its timestamp and empty strings for the
        /// last two fields.
        /// </summary>
        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            if (ConnectionIsActive)
            {
                var wd = await _ftpClient.GetWorkingDirectoryAsync();

                return _factory.Produce<PosixDirectory>(wd, 0, DateTime.Now, "", "");
            }

            return null;
        }

        /// <summary>
        /// Never throws for listing failures: when disconnected, on a timeout, or on any other
        /// error, it returns the list as built so far, empty in the first two cases.
        /// </summary>
        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            var ret = new List<IPosixSystemObject>();
            if (!ConnectionIsActive)
            {
                return ret;
            }
            try
            {
                FtpListItem[] listDirectoryDetails;
                try
                {
                    listDirectoryDetails = await _ftpClient.GetListingAsync(posixSystemObject.FullPath);
                }
                catch (TimeoutException e)
                {
                    // A timeout records an Error and returns before the Content entry, so a
                    // Content entry is only logged for a listing that came back.
                    AddOperation(new ConnectionOperation(ConnectionOperationType.Error, e.Message));
                    return ret;
                }
                var operation = new ConnectionOperation(ConnectionOperationType.Content, posixSystemObject.FullPath);
                AddOperation(operation);
                foreach (var info in listDirectoryDetails)
                {
                    ret.Add(_factory.Produce(info));
                }
            }
            catch (Exception exception)
            {
                var operation = new ConnectionOperation(ConnectionOperationType.Error, exception.Message);
                AddOperation(operation);
            }
            return ret;
        }

        /// <summary>
        /// Running transfers are cancelled first, so their progress callbacks see the flag. The
        /// disconnect is started before the list is cleared and only awaited afterwards.
        /// </summary>
        public override async Task DisconnectAsync()
        {
            logger.Info($"FTP Close connection {Hostname} {Username}");
            CancelExistingOperations();

            var disconnectTask = _ftpClient.DisconnectAsync();
            ClearCurrentOperations();
            await disconnectTask;
        }

        public override async Task<bool> ExistsAsync(string path)
        {
            if (!ConnectionIsActive)
            {
                return false;
            }

            // Checks for a file first and asks about a directory only when no file matches, so the
            // result is true if either exists.
            var exists = await _ftpClient.FileExistsAsync(path);
            if (!exists)
            {
                exists = await _ftpClient.DirectoryExistsAsync(path);
            }

            return exists;
        }

        public async Task DownloadAsync(string from, string to)
        {
            // The synchronous Download runs inside the delegate handed to DoDownload, with the
            // whole remote file written from offset 0 into the local stream.
            await DoDownload(from, to, () =>
            {
                // Create truncates an existing local file, so no old bytes remain past the download.
                using (Stream file = File.Create(to))
                {
                    var operation = new CancellableConnectionOperation(ConnectionOperationType.Download, to);

                    AddOperation(operation);
                    _ftpClient.Download(file, from, 0, p =>
                    {
                        try
                        {
                            // A cancelled operation closes the local stream inside the progress
                            // callback; otherwise the callback copies the percentage into the
                            // operation.
                            if (operation.IsCancelled)
                            {
                                file.Close();
                                throw new OperationCanceledException();
                            }
                            operation.Progress = p.Progress;
                        }
                        catch
                        {
                            // ignored
                        }
                    });
                }
            });
        }

        public async Task UploadAsync(string from, string to)
        {
            await DoUpload(from, to, async () =>
            {
                try
                {
                    using (Stream file = File.OpenRead(from))
                    {
                        var operation = new ConnectionOperation(ConnectionOperationType.Upload, to);
                        AddOperation(operation);
                        // An existing remote file is overwritten, and the true argument lets
                        // FluentFTP create missing remote directories on the way.
                        await _ftpClient.UploadAsync(file, to, FtpRemoteExists.Overwrite, true, new Progress<FtpProgress>(p =>
                        {
                            operation.Progress = p.Progress;
                        }));
                    }
                }
                catch (Exception e)
                {
                    while (e.InnerException != null) e = e.InnerException;
                    // The message comes from the innermost exception, since wrapper exceptions
                    // tend to hide the server's actual reason.
                    var operation = new ConnectionOperation(ConnectionOperationType.Error, e.Message);
                    AddOperation(operation);
                }
            });
        }

        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            try
            {
                var fullPath = posixSystemObject.FullPath;
                // Only files are removed here; the Delete entry is added only after the server
                // accepted the command.
                await _ftpClient.DeleteFileAsync(fullPath);
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.Delete, fullPath);
                AddOperation(operation);
            }
            catch (Exception e)
            {
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.Error, e.Message);
                AddOperation(operation);
            }
        }

        public async Task CreateDirectoryAsync(string path)
        {
            try
            {
                await _ftpClient.CreateDirectoryAsync(path);
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.MakeDirectory, path);
                AddOperation(operation);
            }
            catch (Exception e)
            {
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.Error, e.Message);
                AddOperation(operation);
            }
        }

        public async Task CreateFileAsync(string path)
        {
            try
            {
                // Opening a write stream and closing it at once with nothing written creates an
                // empty remote file. The server's transfer reply is read after the close, or the
                // next command would take it as its own reply.
                using (var stream = await _ftpClient.OpenWriteAsync(path))
                {
                    stream.Close();
                }
                await _ftpClient.GetReplyAsync(default(CancellationToken));
                // The CreateFile entry is only recorded once the transfer reply has been read
                // without error.
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.CreateFile, path);
                AddOperation(operation);
            }
            catch (Exception e)
            {
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.Error, e.Message);
                AddOperation(operation);
            }
        }

        public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            // The synchronous client call runs on a thread-pool thread; exceptions are not caught
            // here and reach the awaiting caller.
            await Task.Run(() => _ftpClient.SetWorkingDirectory(posixSystemObject.FullPath));
        }

        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            try
            {
                // A directory that does not exist is skipped without adding any operation.
                // AllFiles makes the listing include hidden entries, so those are removed along
                // with the rest of the contents.
                if (_ftpClient.DirectoryExists(posixSystemObject.FullPath))
                {
                    await _ftpClient.DeleteDirectoryAsync(posixSystemObject.FullPath, FtpListOption.AllFiles);
                    ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
                    AddOperation(operation);
                }
            }
            catch (Exception e)
            {
                ConnectionOperation operation = new ConnectionOperation(ConnectionOperationType.Error, e.Message);
                AddOperation(operation);
            }
        }

        /// <summary>
        /// This connection type reports copy requests as not supported.
        /// </summary>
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
            // The new path is newName joined to the result of GetAbsolutePosixUpperDirectory on
            // the current path; any failure from the rename propagates to the caller unrecorded.
            var fullPath = PosixPath.Combine(posixSystemObject.FullPath.GetAbsolutePosixUpperDirectory(), newName);
            await _ftpClient.RenameAsync(posixSystemObject.FullPath, fullPath);
        }

        /// <summary>
        /// When collected while still connected, the finalizer starts a disconnect without waiting
        /// for it to finish.
        /// </summary>
        ~FTPConnectionInfo()
        {
            if (ConnectionIsActive)
            {
                DisconnectAsync();
            }
        }
    }
}
