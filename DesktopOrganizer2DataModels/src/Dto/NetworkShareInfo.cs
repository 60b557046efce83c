namespace DesktopOrganizer2.DataModels.Dto
{
    /*
            shi502_netname       - Shared resource name (type STYPE_DISKTREE, STYPE_PRINTQ, STYPE_DEVICE, or STYPE_IPC only)
            shi502_type          - Shared resource type
            shi502_remark        - Comment regarding the shared resource
            shi502_permissions   - Shared resource permissions
            shi502_max_uses      - Maximum number of concurrent connections for the shared resource. Can be SHI_USES_UNLIM if the number of connections is not limited.
            shi502_current_uses  - Number of current connections to the resource
            shi502_path          - Local path for the shared resource. This member is NULL when used with the NetShareSetInfo function if level is 502.
            shi502_passwd        - Password for a shared resource
            shi502_reserved      - Reserved. Must be zero.
            shi502_security_descriptor - Security information for the shared resource.
    */

    public class NetworkShareInfo
    {
        public int ErrorCode { get; set; }
        public Share[] Shares { get; set; }
    }

    /// <summary>
    /// Properties mirror the SHARE_INFO_502 fields one-to-one. The names are kept as they are, and
    /// the numeric fields are widened to long.
    /// </summary>
    public class Share
    {
        public long shi502_current_uses { get; set; }

        public long shi502_max_uses { get; set; }

        public string shi502_netname { get; set; }

        /// <summary>
        /// The share password is held in plain text here.
        /// </summary>
        public string shi502_passwd { get; set; }

        public string shi502_path { get; set; }

        public long shi502_permissions { get; set; }

        public string shi502_remark { get; set; }

        public long shi502_reserved { get; set; }

        public long shi502_type { get; set; }
    }
}
