/*
 * Keeps the settings for one SFTP server and works on its files through SSH.NET. ConnectAsync
 * builds the login details from the host, port and user name, using either a password or a private
 * key file. It then makes a new SftpClient for each attempt, retrying whenever ActOnFail returns
 * true. A host key handler pins the server's fingerprint on first use and saves it through the
 * repository. Most file operations run the blocking client calls with Task.Run or bridge Begin/End
 * pairs with FromAsync, and they report each step through AddOperation. Nearly all of them use the
 * client built by ConnectAsync, so a successful ConnectAsync must come first; renames open their
 * own SshClient from the same login details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Exceptions;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using log4net;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Fake;
using DesktopOrganizer2.DataModels.Business;
 
namespace DesktopOrganizer2.DataModels.Connection
{
    /// <summary>
    /// Holds the saved login settings and the live client for one SFTP server; the connection
    /// methods work on the shared _sftp and _info fields.
    /// </summary>
    public class SFTPConnectionInfo : ConnectionInfoAbstract, IConnectionInfo, IDisposable, IKeyFile
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SFTPConnectionInfo).FullName);

        /// <summary>
        /// Used only to save this object once a host fingerprint is first learned; in design mode
        /// it is a fake repository.
        /// </summary>
        private IRepository<ConnectionInfoAbstract> _connectionRepository;
        /// <summary>
        /// Turns listed SftpFile entries and plain paths into IPosixSystemObject values; it is
        /// never set in design mode, so it stays null there.
        /// </summary>
        private PosixFilesystemFactory _factory;
        /// <summary>
        /// Built by ConnectAsync and reused by RenameAsync for its separate SshClient, so renaming
        /// needs a prior ConnectAsync.
        /// </summary>
        private ConnectionInfo _info;
        /// <summary>
        /// Null until the first ConnectAsync; each connect attempt replaces it with a new client.
        /// </summary>
        private SftpClient _sftp;
 
        /// <summary>
        /// Gives each newly created connection its own new Guid.
        /// </summary>
        public SFTPConnectionInfo() : this(Guid.NewGuid())
        {

        }
 
        public override int Port
        {
            get;
            set;
        } = 22;

        /// <summary>
        /// In the designer only a fake repository is set and the method returns early, so nothing
        /// is resolved from the container.
        /// </summary>
        public SFTPConnectionInfo(Guid id) : base(id)
        {
            if (ViewModelBase.IsInDesignModeStatic)
            {
                _connectionRepository = new FakeConnectionInfoAbstractRepository();
                return;
            }
            _connectionRepository = Ioc.resolver.GetInstance<IRepository<ConnectionInfoAbstract>>();
            _factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();

        }

        /// <summary>
        /// Paths on this connection are absolute POSIX paths that start at the root.
        /// </summary>
        public bool DirectoryStartsWithSlash
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns an empty list when not connected. Otherwise it records a ListDirectory
        /// operation, lists the directory and converts each entry through the factory. The SSH.NET
        /// permission and not-found errors are raised again as this program's own exceptions; other
        /// errors pass through unchanged.
        /// </summary>
        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            List<IPosixSystemObject> list = new List<IPosixSystemObject>();
            if (ConnectionIsActive)
            {
                var operation = new ConnectionOperation(ConnectionOperationType.ListDirectory, posixSystemObject.FullPath);

                AddOperation(operation);

                IEnumerable<SftpFile> files = new List<SftpFile>();
                try
                {
                    files = await Task.Factory.FromAsync(
                                      _sftp.BeginListDirectory(posixSystemObject.FullPath, null, new object()),
                                      _sftp.EndListDirectory);

                    // Drops the self and parent entries, so a listing of ".", ".." and "a.txt"
                    // yields only "a.txt".
                    files = files.Where(x => x.Name != "."
                                        && x.Name != "..")
                                        .ToList();

                }
                catch (Exception e) when (e is Renci.SshNet.Common.SftpPermissionDeniedException)
                {
                    throw new PermissionDeniedException(posixSystemObject.FullPath);
                }
                catch (Exception e) when (e is Renci.SshNet.Common.SftpPathNotFoundException)
                {
                    throw new PathDoesNotExistException(posixSystemObject.FullPath);
                }

                foreach (var x in files)
                {
                    list.Add(_factory.Produce(x));
                }

             
            }
            return list;
        }

        public async Task CreateDirectoryAsync(string path)
        {
            // Normalises the path: "a/b/" becomes "/a/b". Only one trailing slash is removed, so
            // "a//" becomes "/a/".
            if (!path.StartsWith("/"))
            {
                path = "/" + path;
            }

            if (path.EndsWith("/"))
            {
                path = path.Substring(0, path.Length - 1);
            }
            //If upper dir doesn't exist, create it
            if (!await DirectoryExists(PathHelper.GetAbsolutePosixUpperDirectory(path)))
            {
                await CreateDirectoryAsync(PathHelper.GetAbsolutePosixUpperDirectory(path));
            }
            // The operation is recorded before the attempt, so a failure shows both a
            // CreateDirectory and an OperationError entry; the error is not thrown.
            var operation = new ConnectionOperation(ConnectionOperationType.CreateDirectory, path);
            AddOperation(operation);
            

            try
            {
                _sftp.CreateDirectory(path);
            }
            catch (Exception e)
            {
                AddOperation(new ConnectionOperation(ConnectionOperationType.OperationError, e.Message));


            }
      
        }

        

        /// <summary>
        /// A missing connection gives false instead of an error; otherwise the path is checked on a
        /// pool thread.
        /// </summary>
        public override async Task<bool> ExistsAsync(string path)
        {
            if(!ConnectionIsActive)
            {
                return false;
            }
            return await Task.Run(() =>
            {

                return _sftp.Exists(path);

                
            });
        }

        /// <summary>
        /// Probes a directory by changing into it, then restores the previous working directory in
        /// finally so the client's current directory is unchanged. Only a not-found error means
        /// false; other errors are passed on.
        /// </summary>
        private async Task<bool> DirectoryExists(string path)
        {
            return await Task.Run(() =>
            {
                bool result = false;
                var workingDirectory = _sftp.WorkingDirectory;
                try
                {
                    _sftp.ChangeDirectory(path);
                    result = true;
                }
                catch (Exception e) when (e is Renci.SshNet.Common.SftpPathNotFoundException)
                {
                    result = false;
                }
                finally
                {
                    _sftp.ChangeDirectory(workingDirectory);
                }
               
         
                return result;
            });
        }

        /// <summary>
        /// Refuses to connect and shows a message unless user name, host name and password are all
        /// filled in. Password is checked even for key-file login.
        /// </summary>
        public override async Task<bool> ConnectAsync()
        {
            logger.Info("SFTP Connection " + Hostname + " " + Username);
            if (string.IsNullOrEmpty(Username)
                || string.IsNullOrEmpty(Hostname)
                || string.IsNullOrEmpty(Password))
            {
                task.ShowMessage(TextProvider.NameHostAndOrPasswordAreNotFilledIn,
                                 TextProvider.WindowTitle,
                                 Enum.TaskDialogCommonButtons.OK,
                                 Enum.SystemTaskDialogIcon.None);
                return false;
            }

            switch (LoginMethod)
            {
                case SSHLoginMethod.Password:
                    _info = new ConnectionInfo(Hostname, Port, Username,
                                   new PasswordAuthenticationMethod(Username, Password));
                    break;
                case SSHLoginMethod.KeyFile:
                    // Loads the key named by KeyFileName with no passphrase.
                    PrivateKeyFile keyfile = new PrivateKeyFile(KeyFileName);
                    _info = new ConnectionInfo(Hostname, Port, Username,
                                 new PrivateKeyAuthenticationMethod(Username, keyfile));
                    break;

            }
            // Each attempt gets a fresh client. The handler is removed from the old client so it
            // no longer reports host keys. A failure or an unconnected result loops again when
            // ActOnFail returns true and returns false otherwise; success breaks out.
            do
            {

                if (_sftp != null)
                {
                    _sftp.HostKeyReceived -= _sftp_HostKeyReceived;
                }
                _sftp = new SftpClient(_info);
                _sftp.HostKeyReceived += _sftp_HostKeyReceived;
                try
                {
                    await Task.Run(() =>
                    {
                        _sftp.Connect();
                    });

                    // Connect returning without an exception is not taken as success on its own;
                    // IsConnected is checked as well.
                    if (!ConnectionIsActive)
                    {
                        if (ActOnFail())
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }

                    }
                }
                catch (Exception e)
                {
                    logger.Error("SFTP Connection error " + Hostname + " " + Username + " ", e);
                    if (ActOnFail())
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }


                }
                break;
            } while (true);

            if (_sftp.IsConnected)
            {
                // The home directory is the server's working directory right after login, given
                // size 0, the current time and empty strings.
                HomeDirectory = _factory.Produce<PosixDirectory>(_sftp.WorkingDirectory, 0, DateTime.Now, "", "");
            }

            return _sftp.IsConnected;
        }

        /// <summary>
        /// Trust on first use. With no stored fingerprint, the Base64 form of the presented one is
        /// stored and saved through the repository. A match leaves CanTrust as it is; a mismatch
        /// refuses the key and shows a message. RenameAsync's SshClient uses this handler too.
        /// </summary>
        private void _sftp_HostKeyReceived(object sender, Renci.SshNet.Common.HostKeyEventArgs e)
        {
            logger.Info("SFTP fingerprint " + Convert.ToBase64String(e.FingerPrint));
            if (string.IsNullOrEmpty(Fingerprint))
            {
                Fingerprint = Convert.ToBase64String(e.FingerPrint);
                _connectionRepository.Edit(this);
            }
            else if (!string.Equals(Convert.ToBase64String(e.FingerPrint), Fingerprint))
            {
                e.CanTrust = false;
                task.ShowMessage(TextProvider.ServerFingerprintsDoNotMatch,
                                 TextProvider.WindowTitle,
                                 Enum.TaskDialogCommonButtons.OK,
                                 Enum.SystemTaskDialogIcon.None);
            }


        }

        public string KeyFileName { get; set; }
        public SSHLoginMethod LoginMethod { get; set; }

        /// <summary>
        /// Base64 text of the server's host key fingerprint; empty means none has been pinned yet.
        /// </summary>
        public string Fingerprint { get; set; 
        }

        /// <summary>
        /// Cancels pending operations first, then clears them and disconnects on a pool thread.
        /// _sftp is kept, so ConnectionIsActive turns false afterwards.
        /// </summary>
        public override async Task DisconnectAsync()
        {
            logger.Info("SFTP Close connection " + Hostname + " " + Username);
            CancelExistingOperations();
            await Task.Run(() =>
            {

                ClearCurrentOperations();
                if (_sftp != null && _sftp.IsConnected)
                {
                    _sftp.Disconnect();
                }
            });
   
        }

        /// <summary>
        /// Hands DoDownload an action that creates the local file, reads the remote size, registers
        /// a cancellable operation and streams the file with progress reports.
        /// </summary>
        public async Task DownloadAsync(string from, string to)
        {


            await DoDownload(from, to,
                () =>
                {
                    // Create truncates an existing local file, so no old bytes remain past the download.
                    using (Stream file = File.Create(to))
                    {

                        long filesize = Convert.ToInt64(_sftp.GetAttributes(from).Size);
                        // Percent per byte: a 2000-byte file gives 0.05, so 1000 bytes downloaded
                        // report 50. A zero-byte file gives Infinity here, as double division does
                        // not throw.
                        var baseFloat = 100.0 / filesize;
                        var ops = new CancellableConnectionOperation(ConnectionOperationType.DownloadingFile, to);
                        AddOperation(ops);

                        // The progress callback receives the number of bytes downloaded so far.
                        _sftp.DownloadFile(from, file, (progress) =>
                         {

                             try
                             {
                                 // The OperationCanceledException thrown here is caught by the
                                 // empty catch in the same callback; the transfer stops because
                                 // the stream is closed.
                                 if (ops.IsCancelled)
                                 {
                                     file.Close();
                                     throw new OperationCanceledException();
                                 }

                                 var percentage = (baseFloat * progress);
                                 ops.Progress = percentage;
                             }
                             catch (Exception)
                             {
                               
                             }



                         });
                    }
                });

          
        }
 
        /// <summary>
        /// Runs only when connected and when the local source exists as a directory or file
        /// according to PathHelper; otherwise it returns without recording anything.
        /// </summary>
        public async Task UploadAsync(string from, string to)
        {
            if (ConnectionIsActive
                && ((PathHelper.IsDirectory(from) && Directory.Exists(from))
                || (PathHelper.IsFile(from) && File.Exists(from))))
            {
                try
                {
                    using (var file = File.OpenRead(from))
                    {
                        var filesize = file.Length;
                        // Same percent-per-byte factor as the download: a 400-byte file gives 0.25
                        // per byte.
                        double baseFloat = 100.0 / filesize;
                        var ops = new DesktopOrganizer2.DataModels.Dto.CancellableConnectionOperation(ConnectionOperationType.UploadingFile, to);
                        AddOperation(ops);
                        await Task.Factory.FromAsync(
                                    _sftp.BeginUploadFile(file,
                                                          to,
                                                          null, new object(),
                                                          (progress) =>
                                                          {
                                                              // As in the download: SSH.NET calls this on a pool
                                                              // thread, so the cancel must not leave the callback.
                                                              // Closing the file is what stops the upload.
                                                              if(ops.IsCancelled)
                                                              {
                                                                  file.Close();
                                                                  return;
                                                              }

                                                              var percentage = (baseFloat * progress);
                                                              // Sends an update only when the value has changed,
                                                              // and does so through UpdateOperation by the
                                                              // operation's Id.
                                                              if (ops.Progress != percentage)
                                                              {
                                                                  UpdateOperation(ops.Id, percentage);
                                                              }
                                                          }),
                                    _sftp.EndUploadFile);

                    }
                }
                catch (Exception e)
                {
                    // This is an exact type check. A cancel is not recorded as an error, but types
                    // derived from OperationCanceledException are. A cancel closes the file, so the
                    // upload ends on the closed file, as a cancelled download does.
                    if (e.GetType() != typeof(OperationCanceledException) && !(e is ObjectDisposedException))
                    {
                        var operation = new ConnectionOperation(ConnectionOperationType.OperationError, e.Message);
                        AddOperation(operation);
                    }
                }
                finally
                {
                    // Runs after success, cancel or error, keyed by the remote destination path.
                    DownloadIsFinished(to);
                }
            }
        }

        /// <summary>
        /// Deletes one file. The Delete operation is recorded only after success; errors become an
        /// OperationError entry and are not thrown.
        /// </summary>
        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            await Task.Run(() =>
            {
                try
                {

                    _sftp.DeleteFile(posixSystemObject.FullPath);
                    var operation = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);

                    AddOperation(operation);
                }catch(Exception e)
                {
                    var operation = new ConnectionOperation(ConnectionOperationType.OperationError, e.Message);
                    AddOperation(operation);
                }
            });

        }

        /// <summary>
        /// Opens the remote path for text writing and flushes an empty write. Errors here are not
        /// caught and reach the caller.
        /// </summary>
        public async Task CreateFileAsync(string path)
        {
            await Task.Run(async () =>
            {
                using (var file = _sftp.CreateText(path))
                {
                    file.Write(string.Empty);
                    await file.FlushAsync();
                }
                var operation = new ConnectionOperation(ConnectionOperationType.CreateFile, path);
                AddOperation(operation);
            });

        }

        /// <summary>
        /// False before the first ConnectAsync, when no client exists yet.
        /// </summary>
        public override bool ConnectionIsActive
        {
            get
            {
                if(_sftp == null)
                {
                    return false;
                }
                return _sftp.IsConnected;
            }
            
        }
        /// <summary>
        /// Returns null when not connected; otherwise it wraps the server's current directory.
        /// </summary>
        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            if (ConnectionIsActive)
            {
                return await Task.Run(() =>
                {
                    return _factory.Produce<PosixDirectory>(_sftp.WorkingDirectory, 0, DateTime.Now,
                                                          "", "");
                    
                });

            }
            return null;
        }

        /// <summary>
        /// Has no connection check. The new directory is what GetWorkingDirectoryAsync returns
        /// afterwards.
        /// </summary>
        public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            await Task.Run(() =>
            {
                _sftp.ChangeDirectory(posixSystemObject.FullPath);
            });
        }

        /// <summary>
        /// Removes only the regular files directly inside the directory, then the directory itself.
        /// If subdirectories remain, DeleteDirectory fails and the error is recorded as an
        /// OperationError. A missing path does nothing and records nothing.
        /// </summary>
        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            await Task.Run(() =>
            {
                try
                {

                    if (_sftp.Exists(posixSystemObject.FullPath))
                    {

                        foreach (var x in _sftp.ListDirectory(posixSystemObject.FullPath)
                            .Where(x => x.IsRegularFile))
                        {
                            _sftp.Delete(x.FullName);
                        }

                        _sftp.DeleteDirectory(posixSystemObject.FullPath);
                        var operation = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);

                        AddOperation(operation);
                    }
                }
                catch (Exception e)
                {
                    var operation = new ConnectionOperation(ConnectionOperationType.OperationError, e.Message);
                    AddOperation(operation);
                 }
            });
        }

        /// <summary>
        /// Being async, the NotSupportedException is stored in the returned task and surfaces when
        /// that task is awaited.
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
            // The new name stays in the same parent. For example, if the upper directory of
            // "/home/u/a.txt" is "/home/u", renaming it to "b.txt" gives "/home/u/b.txt".
            string newPath = PosixPath.Combine(PathHelper.GetAbsolutePosixUpperDirectory(posixSystemObject.FullPath), newName);

            // Renames through a separate SSH shell session. The same fingerprint handler is
            // attached, so the pinned key is checked again.
            var client = new SshClient(_info);
            client.HostKeyReceived += _sftp_HostKeyReceived;
            try
            {

                client.Connect();


                if (client.IsConnected)
                {
                    // Each path is single-quoted, then the whole mv line is quoted again as the
                    // single argument to bash -c. "--" stops option parsing, so a name beginning
                    // with "-" is not read as an option.
                    var command =
                        client.CreateCommand("/bin/bash -c " + ShellQuote("mv -- " + ShellQuote(posixSystemObject.FullPath) + " " + ShellQuote(newPath)));


                    // Waits for the command to finish; its output is not used.
                    await Task<string>.Factory.FromAsync(
           command.BeginExecute(),
           command.EndExecute);

                }

            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }

            }
        }

        /// <summary>
        /// Wraps the value in single quotes and turns each quote into '\'' so the shell keeps it
        /// literal: "it's" becomes 'it'\''s'. Null is treated as empty and yields ''.
        /// </summary>
        private static string ShellQuote(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// A finalizer on a still-connected object starts DisconnectAsync without waiting for it.
        /// </summary>
        ~SFTPConnectionInfo()
        {
            if (ConnectionIsActive)
            {
                DisconnectAsync();
            }
        }
    }
}
