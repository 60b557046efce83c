/*
 * Exposes a OneDrive drive, reached through the Microsoft Graph client, as a POSIX-style
 * connection. Paths such as "/docs/a.txt" are turned into drive item ids by GetItemId, and
 * id-based Graph requests then create, list, delete, rename, upload and download. ConnectAsync has
 * to succeed first, because it sets graphServiceClient and HomeDirectory, which the other methods
 * rely on. Most public operations first check ConnectionIsActive and log each completed action
 * through AddOperation. CreateDirectoryAsync builds missing ancestor folders by calling itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using Microsoft.Graph;

namespace DesktopOrganizer2.DataModels.Connection
{
	// see https://developer.microsoft.com/en-us/graph/graph-explorer
	public class OneDriveConnectionInfo : ConnectionInfoAbstract, IConnectionInfo
	{
		/// <summary>
		/// The parameterless form gives the connection a fresh random id.
		/// </summary>
		public OneDriveConnectionInfo() : this(Guid.NewGuid())
		{

		}

		public OneDriveConnectionInfo(Guid id) : base(id)
		{
			_microsoftGraphAuthenticationHelper = new MicrosoftGraphAuthenticationHelper();
			// The factory builds the home PosixDirectory and turns each listed DriveItem into a
			// POSIX object.
			_factory = Ioc.resolver.GetInstance<PosixFilesystemFactory>();
		}

		/// <summary>
		/// Stays null until ConnectAsync gets an authenticated client; every Graph call below goes
		/// through it.
		/// </summary>
		GraphServiceClient graphServiceClient;
		public bool DirectoryStartsWithSlash
		{
			get
			{
				return true;
			}
		}

		public override bool ConnectionIsActive
		{
			get
			{
				// Runs the helper's async check on a pool thread and blocks for its result, so a
				// synchronous property can report it.
				return Task.Run<bool>(async () =>
				{
					return await _microsoftGraphAuthenticationHelper.HasValidConnectionAsync();
				}).Result;
			}
		}

		MicrosoftGraphAuthenticationHelper _microsoftGraphAuthenticationHelper;
		PosixFilesystemFactory _factory;
		IPosixSystemObject _workingDirectory;

		public override async Task<bool> ConnectAsync()
		{
			try
			{
				graphServiceClient = _microsoftGraphAuthenticationHelper.GetAuthenticatedClient();
				if (graphServiceClient != null)
				{
					// The user request has to succeed before HomeDirectory is set and true is
					// returned; an MsalException anywhere in this block yields false.
					var me = await graphServiceClient.Me.Request().GetAsync();
					// Home is the drive root "/", and later relative paths are combined with its
					// FullPath.
					HomeDirectory = _factory.Produce<PosixDirectory>("/", 0, DateTime.Now, "", "");
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Microsoft.Identity.Client.MsalException ex)
			{
				return false;
			}
		}

		private async Task<string> GetItemId(string path)
		{
			// An empty path and "/" both resolve straight to the drive root, with no path lookup.
			if (string.IsNullOrEmpty(path) || path == "/")
			{
				var root = await graphServiceClient.Drive.Root.Request().GetAsync();
				return root.Id;
			}
			try
			{
				var remotePathBaseItem = await graphServiceClient.Drive.Root.ItemWithPath(PosixPath.Combine(HomeDirectory.FullPath, path)).Request().GetAsync();
				return remotePathBaseItem.Id;
			}
			catch (ServiceException ex)
			{
				// A missing item comes back as an empty string, which every caller reads as "does
				// not exist"; exceptions other than ServiceException still propagate.
				return string.Empty;
			}
		}

		public async Task CreateDirectoryAsync(string path)
		{
			if (!ConnectionIsActive) return;

			string upperDir = PathHelper.GetPosixUpperDirectory(path);

			// The parent's id picks the branch: empty means the parent itself is missing, so the
			// whole chain is walked below.
			string itemId = await GetItemId(upperDir);

			if (itemId == string.Empty)
			{
				// if folder itself not exist, we need to create this folder together with it's parent
				var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				var length = pathParts.Count();

				string pathToCreate = "/";

				// Trace for "/a/b/c" with parts [a, b, c]: i=0 looks up "/" and adds "a", i=1
				// looks up "/a" and adds "b", i=2 looks up "/a/b" and adds "c"; levels that
				// already exist are skipped.
				for (int i = 0; i < length; i++)
				{
					// The parent of level i is the prefix of its first i parts, or the root when i
					// is 0.
					itemId = await GetItemId(i == 0 ? "/" : PosixPath.Combine("/", string.Join("/", pathParts.Take(i).ToArray())));
					if (itemId == string.Empty)
					{
						string nonExistDir = PosixPath.Combine("/", string.Join("/", pathParts.Take(i).ToArray()));
						// The recursive call builds that prefix and its own parents, and the id is
						// then read again.
						await CreateDirectoryAsync(nonExistDir);
						// and this folder and the parents have been all created now!
						itemId = await GetItemId(nonExistDir);
					}

					pathToCreate = PosixPath.Combine("/", string.Join("/", pathParts.Take(i + 1).ToArray()));
					// A folder is added only when it is absent and its parent id was found;
					// otherwise the level is skipped without error.
					if (!await ExistsAsync(pathToCreate) && itemId != string.Empty)
					{
						// considering multi task periods, after await CreateDirectoryAsync(nonExistDir), itemId may still be invalid, we need to check it here
						await graphServiceClient.Drive.Items[itemId].Children.Request().AddAsync(new DriveItem
						{
							Name = pathParts[i],
							Folder = new Folder()
						});
						ConnectionOperation createOperation = new ConnectionOperation(ConnectionOperationType.CreateDirectory, pathToCreate);
						AddOperation(createOperation);
					}
				}
			}
			else if (!await ExistsAsync(path))
			{
				// The parent exists here, so only the last path segment is created under it.
				var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				var folderName = pathParts.Last();
				await graphServiceClient.Drive.Items[itemId].Children.Request().AddAsync(new DriveItem
				{
					Name = folderName,
					Folder = new Folder()
				});
				ConnectionOperation createOperation = new ConnectionOperation(ConnectionOperationType.CreateDirectory, path);
				AddOperation(createOperation);
			}
		}

		public async Task CreateFileAsync(string path)
		{
			if (!ConnectionIsActive) return;

			var pathParts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			var fileName = pathParts.Last();

			// An empty stream makes the new file zero bytes long.
			using (var stream = GenerateStreamFromString(""))
			{
				string itemId = await GetItemId(PathHelper.GetPosixUpperDirectory(path));
				// Content is PUT at the file's last name under the parent's item id.
				await graphServiceClient.Drive.Items[itemId]
						.ItemWithPath(PathHelper.GetPosixDirectoryLastName(path)).Content
					.Request()
					.PutAsync<DriveItem>(stream);
			}
			ConnectionOperation createOperation = new ConnectionOperation(ConnectionOperationType.CreateFile, path);
			AddOperation(createOperation);
		}

		public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
		{
			if (!ConnectionIsActive) return;

			string id = string.Empty;
			// When set, MetaData holds the Graph item id and saves a path lookup; without it the
			// id is resolved from FullPath.
			if (string.IsNullOrEmpty(posixSystemObject.MetaData))
			{
				id = await GetItemId(posixSystemObject.FullPath);
			}
			else
			{
				id = posixSystemObject.MetaData;
			}
			await graphServiceClient.Drive.Items[id].Request().DeleteAsync();
			ConnectionOperation deleteOperation = new ConnectionOperation(ConnectionOperationType.Delete, posixSystemObject.FullPath);
			AddOperation(deleteOperation);
		}

		public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
		{
			// Files and folders go through the same item delete.
			await DeleteAsync(posixSystemObject);
		}

		public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
		{
			if (!ConnectionIsActive) return new List<IPosixSystemObject>();

			DriveItem result = null;
			if (string.IsNullOrEmpty(posixSystemObject.FullPath) || posixSystemObject.FullPath == "/")
			{
				// Expanding children returns the first page of entries together with the folder
				// item.
				result = await graphServiceClient.Drive.Root.Request().Expand("children").GetAsync();
			}
			else
			{
				result = await graphServiceClient.Drive.Root.ItemWithPath(PosixPath.Combine(HomeDirectory.FullPath, posixSystemObject.FullPath))
					.Request().Expand("children")
					.GetAsync();
			}

			List<IPosixSystemObject> children = new List<IPosixSystemObject>();
			// Children come in pages; every page but the last holds the request for the next one,
			// so large folders are listed complete.
			var page = result.Children;
			while (page != null)
			{
				foreach (var item in page.CurrentPage)
				{
					// Each child is produced with the listed folder's path, so its own path lies
					// under it.
					children.Add(_factory.Produce(item, posixSystemObject.FullPath));
				}
				page = page.NextPageRequest != null ? await page.NextPageRequest.GetAsync() : null;
			}

			ConnectionOperation directoryContentsOperation = new ConnectionOperation(ConnectionOperationType.DirectoryContents, posixSystemObject.FullPath);
			AddOperation(directoryContentsOperation);
			return children;
		}

		public override async Task DisconnectAsync()
		{
			if (!ConnectionIsActive) return;

			await _microsoftGraphAuthenticationHelper.SignOutAsync();
		}

		public override async Task<bool> ExistsAsync(string path)
		{
			try
			{
				// Any exception, including one from a client that was never connected, is reported
				// as "does not exist".
				var itemId = await GetItemId(path);
				return !string.IsNullOrEmpty(itemId);
			}
			catch
			{
				return false;
			}
		}

		public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
		{
			// Returns the value last passed to SetWorkingDirectoryAsync, or null if none was set.
			if (!ConnectionIsActive) return null;

			return await Task.Run<IPosixSystemObject>(() => {
				return _workingDirectory;
			});
		}

		public async Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject)
		{
			if (!ConnectionIsActive) return;

			await Task.Run(() => {
				_workingDirectory = posixSystemObject;
			});
		}

		public async Task DownloadAsync(string from, string to)
		{
			// The transfer runs inside the lambda given to DoDownload.
			await DoDownload(from, to, async () => {
				try
				{
					string itemId = await GetItemId(from);
					using (var stream = await graphServiceClient.Drive.Items[itemId]
							.Content
							.Request()
							.GetAsync())
					{
						// FileMode.Create replaces any existing local file at the destination.
						using (var outputStream = new FileStream(to, FileMode.Create))
						{
							var ops = new IndefiniteConnectionOperation(ConnectionOperationType.Download, from);
							AddOperation(ops);
							// The copy reports no progress of its own, so the operation goes
							// straight from 0 to 100 once the stream is copied.
							ops.Progress = 0;
							await stream.CopyToAsync(outputStream);
							ops.Progress = 100;
						}
					}
				}
				catch (Exception ex)
				{
					// A failure is logged as an Error operation holding the exception message, and
					// the caller sees no exception.
					ConnectionOperation errorOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
					AddOperation(errorOperation);
				}
			});
		}

		public async Task UploadAsync(string from, string to)
		{
			await DoUpload(from, to, async () =>
			{
				// Opened for reading only, so a read-only file, or one another program reads, can be sent.
				using (FileStream fileStream = new FileStream(from, FileMode.Open, FileAccess.Read))
				{
					var ops = new IndefiniteConnectionOperation(ConnectionOperationType.Upload, from);
					AddOperation(ops);
					ops.Progress = 0;
					try
					{
						// The upload goes to the destination's last name under its parent folder's
						// item id, just as CreateFileAsync writes its file.
						string itemId = await GetItemId(PathHelper.GetPosixUpperDirectory(to));
						await graphServiceClient.Drive.Items[itemId]
								.ItemWithPath(PathHelper.GetPosixDirectoryLastName(to)).Content
							.Request()
							.PutAsync<DriveItem>(fileStream);
					}
					catch (ServiceException ex)
					{
						ConnectionOperation errorOperation = new ConnectionOperation(ConnectionOperationType.Error, ex.Message);
						AddOperation(errorOperation);
					}
					// Progress reaches 100 even after a ServiceException; the failure appears only
					// as the separate Error operation.
					ops.Progress = 100;
				}
			});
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
			// Renaming works by item id alone, so objects without MetaData are left as they are;
			// unlike the other changes, no operation is logged.
			if (string.IsNullOrEmpty(posixSystemObject.MetaData)) return;

			await graphServiceClient.Drive.Items[posixSystemObject.MetaData]
				.Request()
				.UpdateAsync(new DriveItem()
				{
					Name = newName
				});
		}
	}
}
