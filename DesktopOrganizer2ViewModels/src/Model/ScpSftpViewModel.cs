/*
 * Keeps a list of SFTP connections and the chosen active one for an SCP/SFTP view, and hands
 * connect requests to the connection object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class ScpSftpViewModel : DesktopOrganizerViewModelBase
    {
        private readonly List<SFTPConnectionInfo> _connections;

        public ScpSftpViewModel()
        {
            _connections = new List<SFTPConnectionInfo>();
        }

        public SFTPConnectionInfo ActiveConnection { get; set; }

        /// <summary>
        /// Returns a new copy of the list on each read; the list starts empty.
        /// </summary>
        public ObservableCollection<SFTPConnectionInfo> Connections => new ObservableCollection<SFTPConnectionInfo>(_connections);

        /// <summary>
        /// Does not set ActiveConnection; the caller acts on the returned success flag.
        /// </summary>
        public async Task<bool> ConnectAsync(SFTPConnectionInfo connection)
        {
            return await connection.ConnectAsync();
        }
    }
}
