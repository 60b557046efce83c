using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.Interfaces;
using Newtonsoft.Json;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Lists the shares of a server through the Windows share list at level 1, which any user may
    /// read: the names, types and remarks. A share's path is its UNC path.
    /// </summary>
    public class NetworkInformation : INetworkInformation
    {
        /// <summary>
        /// Returns the JSON of a NetworkShareInfo. ErrorCode is the result of the share listing,
        /// zero on success.
        /// </summary>
        public string ListNetworkShares(string server)
        {
            var info = new NetworkShareInfo { Shares = new Share[0] };
            var shares = new List<Share>();
            int resumeHandle = 0;
            IntPtr buffer;

            server = server.TrimEnd('\\');
            info.ErrorCode = NetShareEnum(server, 1, out buffer, MaxPreferredLength, out int entriesRead, out int totalEntries, ref resumeHandle);
            if (info.ErrorCode == 0)
            {
                try
                {
                    var size = Marshal.SizeOf(typeof(ShareInfo1));
                    for (int i = 0; i < entriesRead; i++)
                    {
                        var item = (ShareInfo1)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(ShareInfo1));
                        shares.Add(new Share
                        {
                            shi502_netname = item.shi1_netname,
                            shi502_type = item.shi1_type,
                            shi502_remark = item.shi1_remark,
                            shi502_path = server + @"\" + item.shi1_netname
                        });
                    }
                    info.Shares = shares.ToArray();
                }
                finally
                {
                    NetApiBufferFree(buffer);
                }
            }

            return JsonConvert.SerializeObject(info);
        }

        #region NonAPIBinding
        private const int MaxPreferredLength = -1;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ShareInfo1
        {
            public string shi1_netname;
            public uint shi1_type;
            public string shi1_remark;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareEnum(string serverName, int level, out IntPtr buffer, int preferredMaximumLength, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);
        #endregion
    }
}
