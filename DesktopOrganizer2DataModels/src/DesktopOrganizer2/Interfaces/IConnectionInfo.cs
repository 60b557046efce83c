using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>
    /// Interface for any kind of connection connection
    /// </summary>
    public interface IConnectionInfo : IDisposable
    {
    /// <summary>
        /// Will be set after constructor call
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// How is the connection status
        /// </summary>
        bool ConnectionIsActive { get; }

        /// <summary>
        /// Hostname to reference the remote connection to
        /// </summary>
        string Hostname { get; set; }

        /// <summary>
        /// Username for the remote connection
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Password for the remote connection
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Homedirectory of the remote user, if applicable
        /// </summary>
        IPosixSystemObject HomeDirectory { get; }

        /// <summary>
        /// Port to be connected to, some connection have default values, thus it is initialize to 0
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Not implemented by ConnectionInfoAbstract, so each concrete connection must supply it.
        /// </summary>
        bool DirectoryStartsWithSlash { get; }

        /// <summary>
        /// Sets the connection to open state, or creates and sets a connection to an open state if it couldnt be opened in the first place.
        /// </summary>
        /// <returns></returns>
        Task<bool> ConnectAsync();

        /// <summary>
        /// Certificate can be used for the connection if required
        /// </summary>
        byte[] Certificate { get; }

        /// <summary>
        /// List the content of the directory in the remote connection
        /// </summary>
        /// <param name="posixSystemObject">The directory</param>
        /// <returns>Items inside the given directory</returns>
        Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject);

        /// <summary>
        /// Disconnect form the remote connection
        /// </summary>
        Task DisconnectAsync();

        /// <summary>
        /// Checks if the given path exists on the remote connection
        /// </summary>
        /// <param name="path">Path to be checked</param>
        /// <returns>Return if the given path exists</returns>
        Task<bool> ExistsAsync(string path);

        /// <summary>
        /// Method to start a download operation
        /// </summary>
        /// <param name="from">The file to download</param>
        /// <param name="to">The target of the download</param>
        Task DownloadAsync(string from, string to);

        /// <summary>
        /// Method to star ta upload operation
        /// </summary>
        /// <param name="from">The file to upload</param>
        /// <param name="to">The target of the upload</param>
        Task UploadAsync(string from, string to);

        /// <summary>
        /// Collection of every started operation
        /// </summary>
        ObservableCollection<IOperationDescription> CurrentOperations { get; }

        /// <summary>
        /// Delete a given object from the remote filesystem
        /// </summary>
        /// <param name="posixSystemObject">object to delete</param>
        Task DeleteAsync(IPosixSystemObject posixSystemObject);

        /// <summary>
        /// Create a new directory on the remote connection
        /// </summary>
        /// <param name="path">Path where the client has to create the directory</param>
        Task CreateDirectoryAsync(string path);

        /// <summary>
        /// Create a new file on the remote connection
        /// </summary>
        /// <param name="path">Path where the client has to create the file</param>
        Task CreateFileAsync(string path);

        /// <summary>
        /// Retrieve the currently set working directory
        /// </summary>
        Task<IPosixSystemObject> GetWorkingDirectoryAsync();

        /// <summary>
        /// Set the working directory the ssh connection
        /// </summary>
        Task SetWorkingDirectoryAsync(IPosixSystemObject posixSystemObject);

        /// <summary>
        /// Separate from DeleteAsync; whether DeleteAsync also handles directories is left to the
        /// implementation.
        /// </summary>
        Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject);

        /// <summary>
        /// Copy the file with the extension to the specified path
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        Task CopyFile(string from, string to, bool deleteOriginal);

        /// <summary>
        /// Copy directories recursively
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        Task CopyDirectory(string from, string to, bool deleteOriginal);

        /// <summary>
        /// newName is a bare name; ConnectionInfoAbstract.ReplaceTheNameAtTheEnd swaps only the
        /// last path part.
        /// </summary>
        Task RenameAsync(IPosixSystemObject posixSystemObject, string newName);
    }
}
