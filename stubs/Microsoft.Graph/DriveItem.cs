// Stand-in for Microsoft.Graph 4.x (not restorable here): the Graph v1.0 resources the OneDrive connection reads and sends.
using System;
using System.Collections.Generic;

namespace Microsoft.Graph
{
    public class User
    {
        public string Id { get; set; }
    }

    public class DriveItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public long? Size { get; set; }

        public DateTimeOffset? LastModifiedDateTime { get; set; }

        /// <summary>
        /// Set on folders; an empty Folder on a new item asks Graph to create a folder.
        /// </summary>
        public Folder Folder { get; set; }

        public SpecialFolder SpecialFolder { get; set; }

        /// <summary>
        /// Filled when the request expanded "children".
        /// </summary>
        public DriveItemChildrenCollectionPage Children { get; set; }

        /// <summary>
        /// The address of the next page of the expanded children, when there is one.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("children@odata.nextLink")]
        internal string ChildrenNextLink { get; set; }
    }

    public class Folder
    {
    }

    public class SpecialFolder
    {
    }

    public class DriveItemChildrenCollectionPage : List<DriveItem>
    {
        public IList<DriveItem> CurrentPage => this;

        /// <summary>
        /// The request for the next page of children; null on the last page.
        /// </summary>
        public DriveItemChildrenCollectionRequest NextPageRequest { get; internal set; }
    }

    /// <summary>
    /// One page of children as Graph sends it: the items and the address of the next page.
    /// </summary>
    internal class DriveItemChildrenCollectionResponse
    {
        [Newtonsoft.Json.JsonProperty("value")]
        public List<DriveItem> Value { get; set; }

        [Newtonsoft.Json.JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
