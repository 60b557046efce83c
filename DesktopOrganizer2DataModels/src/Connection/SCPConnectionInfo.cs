/*
 * Gives a remote POSIX host's file system through SSH: shell commands sent over one SshClient
 * list, test, create, delete and rename paths, and a separate ScpClient moves file contents.
 * ConnectAsync must run first, since it builds the shared _info and _ssh that every later call
 * uses. Each transfer opens its own ScpClient from _info. Most operations report their outcome
 * through AddOperation as a ConnectionOperation. The server's host key is pinned through
 * Fingerprint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Fake;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using log4net;
using Renci.SshNet;
namespace DesktopOrganizer2.DataModels.Connection
{
	public class SCPConnectionInfo : ConnectionInfoAbstract, IConnectionInfo, IDisposable, IKeyFile
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof (SCPConnectionInfo).FullName);

		/// <summary>
		/// Defaults to 22 unless set before ConnectAsync builds _info.
		/// </summary>
		public override int Port {
			get;
			set;
		} = 22;
		private readonly PosixFilesystemFactory _factory;
		IRepository<ConnectionInfoAbstract> _connectionRepository;
		ISCPParseListing _SCPParseListing;

		public SCPConnectionInfo() : this(Guid.NewGuid())
		{
		}

		public SCPConnectionInfo(Guid id) : base(id)
		{
			// In design mode only the fake repository is set, so _factory and _SCPParseListing
			// stay null there.
			if (ViewModelBase.IsInDesignModeStatic)
			{
				this._connectionRepository = new FakeConnectionInfoAbstractRepository();
			}
			else
			{
				this._connectionRepository = Ioc.resolver.GetInstance<IRepository<ConnectionInfoAbstract>>();
				this._factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
				this._SCPParseListing = Ioc.resolver.GetInstance<ISCPParseListing>();
			}
		}
		
		public bool DirectoryStartsWithSlash {
			get { return true; }
		}

		/// <summary>
		/// Wraps the value in single quotes and turns each inner quote into '\'' so the shell reads
		/// it literally; null becomes ''. Example: O'Neil becomes 'O'\''Neil'. Commands quote the
		/// path once, then quote the whole command again for bash -c.
		/// </summary>
		private static string ShellQuote(string value)
		{
			return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
		}

		async Task<List<IPosixSystemObject>> ListDirectoryAsync(string path)
		{
			List<IPosixSystemObject> directories = new List<IPosixSystemObject>();
			// The listing's lines are split with empty ones dropped, and the first three non-empty
			// lines are skipped before the rest goes to the parser, which fills directories.
			using (var cmd = _ssh.CreateCommand("/bin/bash -c " + ShellQuote("ls " + ShellQuote(path) + " -all --full-time"))) {
				var data = (await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute)).Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().Skip(3);
				this._SCPParseListing.ParseListing(path, directories, data);
			}

			return directories;
		}

		public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
		{
			IEnumerable<IPosixSystemObject> content = new List<IPosixSystemObject>();
			// With no live connection an empty list is returned and no operation is recorded.
			if (!ConnectionIsActive)
			{
				return content;
			}
			content = await ListDirectoryAsync(posixSystemObject.FullPath);
			// The . and .. entries are filtered here as well, so callers only see real children.
			content = content.Where(x => x.Name != "." && x.Name != "..");
			ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.DirectoryOpened, posixSystemObject.FullPath);
			AddOperation(ops);
			return content;
		}

		public override async Task<bool> ExistsAsync(string path)
		{
			if (!this.ConnectionIsActive)
			{
				return false;
			}
			// Boolean.Parse relies on echo printing exactly true or false. Any other output on
			// stdout would make it throw. The -e test holds for files and folders alike, as FTP's
			// and SFTP's checks do.
			using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("[ -e " + ShellQuote(path) + " ] && /bin/echo \"true\" || /bin/echo \"false\""))) {
				return Boolean.Parse(await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute));
			}
		}

		public async Task<bool> DirectoryExistsAsync(string path)
		{
			if (!this.ConnectionIsActive)
			{
				return false;
			}
			// Same echo-and-parse pattern as ExistsAsync, but -d only holds for directories.
			using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("[ -d " + ShellQuote(path) + " ] && /bin/echo \"true\" || /bin/echo \"false\""))) {
				return Boolean.Parse(await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute));
			}
		}

		public override async Task<bool> ConnectAsync()
		{
			logger.Info("SSH/SCP Connection " + this.Hostname + " " + this.Username);
			// Password must be filled even when LoginMethod is KeyFile, or the warning is shown
			// and nothing connects.
			if (string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(this.Hostname) || string.IsNullOrEmpty(this.Password)) {
				this.task.ShowMessage(this.TextProvider.NameHostAndOrPasswordAreNotFilledIn, TextProvider.WindowTitle, TaskDialogCommonButtons.Ok, SystemTaskDialogIcon.Warning);
				return false;
			}

			// A LoginMethod other than these two leaves _info as it was.
			switch (this.LoginMethod) {
				case SSHLoginMethod.Password:
					this._info = new ConnectionInfo(this.Hostname, this.Port, this.Username, new PasswordAuthenticationMethod(this.Username, Password));
					break;
				case SSHLoginMethod.KeyFile:
					PrivateKeyFile keyFile = new PrivateKeyFile(this.KeyFileName);
					this._info = new ConnectionInfo(this.Hostname, this.Port, this.Username, new PrivateKeyAuthenticationMethod(this.Username, keyFile));
					break;
			}

			// Each attempt builds a fresh SshClient and detaches the handler from the old one, so
			// a retry never leaves two subscriptions. A failed Connect asks ActOnFail: true
			// retries, anything else returns false.
			while (true)
			{
				if (_ssh != null)
				{
					this._ssh.HostKeyReceived -= _scp_HostKeyReceived;
				}

				this._ssh = new SshClient(this._info);
				this._ssh.HostKeyReceived += _scp_HostKeyReceived;

				try
				{
					await Task.Run(() =>
					{
						_ssh.Connect();
					});
					break;
				}
				catch
				{
					if (ActOnFail() == true)
						continue;
					return false;
				}
			}

			// pwd reports the login directory; it is sanitized and stored as HomeDirectory with
			// size 0 and the current local time.
			if (_ssh.IsConnected)
				using (var cmd = this._ssh.CreateCommand("pwd"))
				{
					string path = await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute);
					HomeDirectory = _factory.Produce<PosixDirectory>(PosixPath.SanitizePath(path), 0L, DateTime.Now, "", "");
				}

			return _ssh.IsConnected;
		}

		~SCPConnectionInfo()
		{
			if (ConnectionIsActive)
			{
				// DisconnectAsync is started without awaiting, so the finalizer returns before the
				// disconnect finishes.
				DisconnectAsync();
			}
		}

		/// <summary>
		/// The first key seen is stored as base64 and pinned. A later key that differs gets
		/// CanTrust set to false and the user is warned; matching keys pass unchanged.
		/// </summary>
		private void _scp_HostKeyReceived(object sender, Renci.SshNet.Common.HostKeyEventArgs e)
		{
			logger.Info("SSH/SCP fingerprint " + Convert.ToBase64String(e.FingerPrint));
			if (string.IsNullOrEmpty(Fingerprint))
			{
				Fingerprint = Convert.ToBase64String(e.FingerPrint);
				return;
			}

			if (!string.Equals(Convert.ToBase64String(e.FingerPrint), Fingerprint))
			{
				e.CanTrust = false;
				this.task.ShowMessage(this.TextProvider.ServerFingerprintsDoNotMatch, TextProvider.WindowTitle, TaskDialogCommonButtons.Ok, SystemTaskDialogIcon.Warning);
			}
		}

		public override async Task DisconnectAsync()
		{
			logger.Info("SSH/SCP Close connection " + this.Hostname + " " + this.Username);
			// Running operations are cancelled before the list is cleared and the client is
			// disconnected on a worker thread.
			CancelExistingOperations();
			await Task.Run(() =>
			{
				ClearCurrentOperations();
				if (this._ssh != null && this._ssh.IsConnected)
				{
					this._ssh.Disconnect();
				}
			});
		}

		public async Task DownloadAsync(string from, string to)
		{
			await DoDownload(from, to, () =>
			{

				// Create truncates an existing local file, so no old bytes remain past the download.
				using (var file = System.IO.File.Create(to))
				using (ScpClient scpClient = this._scp = new ScpClient(this._info))
				{
					// The transfer client checks the host key against the same pinned Fingerprint
					// as the shell client.
					this._scp.HostKeyReceived += _scp_HostKeyReceived;
					this._scp.Connect();

					CancellableConnectionOperation ops = new CancellableConnectionOperation(ConnectionOperationType.Download, to);
					AddOperation(ops);

					this._scp.Downloading += (_, e) =>
					{
						// Cancellation is checked on every progress event; the file is closed and
						// the exception thrown from inside the handler ends the download.
						if (ops.IsCancelled)
						{
							file.Close();
							throw new OperationCanceledException();
						}
						var size = e.Size;
						// Progress is a percentage: for a 2000-byte file with 500 bytes received,
						// 100.0 / 2000 = 0.05, and 0.05 * 500 = 25.
						double perc = (100.0 / size);

						ops.Progress = perc * e.Downloaded;
					};

					this._scp.Download(from, file);
				}
			});
		}

		public async Task UploadAsync(string from, string to)
		{
			await DoUpload(from, to, () =>
			{

				using (var file = System.IO.File.OpenRead(from))
				using (ScpClient scpClient = this._scp = new ScpClient(this._info))
				{
					this._scp.HostKeyReceived += _scp_HostKeyReceived;
					this._scp.Connect();

					// Uploads record a plain ConnectionOperation, so unlike downloads they have no
					// cancel check.
					ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.Upload, to);
					AddOperation(ops);

					this._scp.Uploading += (_, e) =>
					{
						var size = e.Size;

						// Same percentage formula as the download.
						double perc = (100.0 / size);

						ops.Progress = perc * e.Uploaded;
					};
					this._scp.Upload(file, to);
				}
			});

		}

		public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
		{
			// Plain rm without -r, and the connection state is not checked first, so _ssh must
			// already exist. Success is recorded as DirectoryDeleted even for a file.
			using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("/bin/rm " + ShellQuote(posixSystemObject.FullPath))))
			{
				await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute);
				// Any text on stderr counts as failure and is recorded as an Error operation with
				// that text.
				if (!string.IsNullOrEmpty(cmd.Error))
				{
					ConnectionOperation opsError = new ConnectionOperation(ConnectionOperationType.Error, cmd.Error);
					AddOperation(opsError);
				}
				else
				{
					ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.DirectoryDeleted, posixSystemObject.FullPath);
					AddOperation(ops);
				}
			}
		}

		public async Task CreateDirectoryAsync(string path)
		{
			// An existing directory returns early with no operation recorded.
			if (await this.DirectoryExistsAsync(path))
				return;

			// -p also creates any missing parent directories.
			using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("mkdir -p " + ShellQuote(path))))
			{
				await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute);
				if (!string.IsNullOrEmpty(cmd.Error))
				{
					ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.Error, cmd.Error);
					AddOperation(ops);
				}
				else
				{
					ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.DirectoryCreated, path);
					AddOperation(ops);
				}
			}
		}

		public async Task CreateFileAsync(string path)
		{
			// touch on an existing file only updates its timestamp, and that is still recorded as
			// FileCreated.
			using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("touch " + ShellQuote(path))))
			{
				await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute);
				if (!string.IsNullOrEmpty(cmd.Error))
				{
					ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.Error, cmd.Error);
					AddOperation(ops);
				}
				else
				{
					ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.FileCreated, path);
					AddOperation(ops);
				}
			}
		}

		public override bool ConnectionIsActive {
			get {
				if (_ssh == null)
					return false;
				return _ssh.IsConnected;
			}
		}

		public string KeyFileName {
			get; set;
		}

		public SSHLoginMethod LoginMethod {
			get; set;
		}

		public string Fingerprint {
			get; set;
		}

		void ConnectInternal()
		{
			_ssh.Connect();
		}

		private IPosixSystemObject _currentDirectory;

		/// <summary>
		/// Returns only what SetWorkingDirectoryAsync stored; nothing is asked of the server, and
		/// null comes back while disconnected.
		/// </summary>
		public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
		{
			return await Task.Run(() =>
			{
				if (ConnectionIsActive)
					return this._currentDirectory;
				return null;
			});
		}

		public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
		{
			await Task.Run(() =>
			{
				this._currentDirectory = posixSystemObject;
			});
		}

		private ConnectionInfo _info;
		private SshClient _ssh;
		private ScpClient _scp;

		public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
		{
			// Nothing happens unless the path tests as a directory; rm -fr then removes it and all
			// its contents.
			if (await this.DirectoryExistsAsync(posixSystemObject.FullPath))
			{

				using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("rm -fr " + ShellQuote(posixSystemObject.FullPath))))
				{
					await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute);
					if (!string.IsNullOrEmpty(cmd.Error))
					{
						ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.Error, cmd.Error);
						AddOperation(ops);
					}
					else
					{
						ConnectionOperation ops = new ConnectionOperation(ConnectionOperationType.DirectoryDeleted, posixSystemObject.FullPath);
						AddOperation(ops);
					}
				}

			}
		}

		/// <summary>
		/// Since the method is async, the NotSupportedException surfaces when the returned task is
		/// awaited, not at the call.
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
			// The new path is the parent of the current path joined with newName, so the object
			// stays in the same directory.
			string newPath = PosixPath.Combine(PathHelper.GetAbsolutePosixUpperDirectory(posixSystemObject.FullPath), newName);
			using (var cmd = this._ssh.CreateCommand("/bin/bash -c " + ShellQuote("mv " + ShellQuote(posixSystemObject.FullPath) + " " + ShellQuote(newPath))))
			{
				// Neither stderr nor an operation is recorded, so a failed mv goes unreported.
				await Task.Factory.FromAsync(cmd.BeginExecute(), cmd.EndExecute);
			}
		}
	}
}
