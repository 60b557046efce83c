using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Connection
{
    /// <summary>
    /// Connection description that addresses the remote side over WebDAV; paths and entries are
    /// exchanged as IPosixSystemObject.
    /// </summary>
    public class WebDavConnectionInfo : ConnectionInfoAbstract
    {
        /// <summary>
        /// A parameterless construction gets a freshly generated id, so two instances never share
        /// an identity by default.
        /// </summary>
        public WebDavConnectionInfo() : this(Guid.NewGuid())
        {

        }

        /// <summary>
        /// Use this overload to rebuild an instance under an id that already exists, so it keeps
        /// its identity.
        /// </summary>
        public WebDavConnectionInfo(Guid id) : base(id)
        {

        }

        public override Task<bool> ConnectAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Paths here are plain strings, while delete, list and rename take IPosixSystemObject
        /// entries.
        /// </summary>
        public async Task CreateDirectoryAsync(string path)
        {
            throw new NotImplementedException();
        }

        public async Task CreateFileAsync(string path)
        {
            throw new NotImplementedException();
        }

        public async Task DeleteAsync(IPosixSystemObject posixSystemObject)
        {
            throw new NotImplementedException();
        }

        public async Task DeleteDirectoryAsync(IPosixSystemObject posixSystemObject)
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<IPosixSystemObject>> DirectoryContentsAsync(IPosixSystemObject posixSystemObject)
        {
            throw new NotImplementedException();
        }

        public override Task DisconnectAsync()
        {
            throw new NotImplementedException();
        }

        public async Task DownloadAsync(string from, string to)
        {
            throw new NotImplementedException();
        }

        public override async Task<bool> ExistsAsync(string from)
        {
            throw new NotImplementedException();
        }

        public async Task<IPosixSystemObject> GetWorkingDirectoryAsync()
        {
            throw new NotImplementedException();
        }

        public async Task SetWorkingDirectoryAsync(IPosixSystemObject path)
        {
            throw new NotImplementedException();
        }

        public async Task UploadAsync(string from, string to)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// When deleteOriginal is true the copy doubles as a move.
        /// </summary>
        public async Task CopyFile(string from, string to, bool deleteOriginal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the same deleteOriginal flag as CopyFile, but applies it to a whole directory.
        /// </summary>
        public async Task CopyDirectory(string from, string to, bool deleteOriginal)
        {

            throw new NotImplementedException();
        }

        public Task RenameAsync(IPosixSystemObject posixSystemObject, string newName)
        {
            throw new NotImplementedException();
        }

        public bool DirectoryStartsWithDash
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public override bool ConnectionIsActive
        {
            get
            {
                throw new NotImplementedException();
            }

        }
    }
}
