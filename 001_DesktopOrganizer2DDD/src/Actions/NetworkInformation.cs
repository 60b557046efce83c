using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.Interfaces;
using Newtonsoft.Json;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Lists the shares of a server through the Windows share list at level 502.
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

            info.ErrorCode = NetShareEnum(server.TrimEnd('\\'), 502, out buffer, MaxPreferredLength, out int entriesRead, out int totalEntries, ref resumeHandle);
            if (info.ErrorCode == 0)
            {
                try
                {
                    var size = Marshal.SizeOf(typeof(ShareInfo502));
                    for (int i = 0; i < entriesRead; i++)
                    {
                        var item = (ShareInfo502)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(ShareInfo502));
                        shares.Add(new Share
                        {
                            shi502_netname = item.shi502_netname,
                            shi502_type = item.shi502_type,
                            shi502_remark = item.shi502_remark,
                            shi502_permissions = item.shi502_permissions,
                            shi502_max_uses = item.shi502_max_uses,
                            shi502_current_uses = item.shi502_current_uses,
                            shi502_path = item.shi502_path,
                            shi502_passwd = item.shi502_passwd,
                            shi502_reserved = item.shi502_reserved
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
        private struct ShareInfo502
        {
            public string shi502_netname;
            public uint shi502_type;
            public string shi502_remark;
            public int shi502_permissions;
            public int shi502_max_uses;
            public int shi502_current_uses;
            public string shi502_path;
            public string shi502_passwd;
            public int shi502_reserved;
            public IntPtr shi502_security_descriptor;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareEnum(string serverName, int level, out IntPtr buffer, int preferredMaximumLength, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);
        #endregion
    }
}
