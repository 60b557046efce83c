/*
 * Holds the shape of a Gravatar profile reply: a response wraps an array of entries, and each
 * entry carries identity fields, profile and thumbnail links, and an array of photos with their
 * value and type.
 */
namespace DesktopOrganizer2.DataModels.Business
{
    public class GravatarResponse
    {
        public GravatarResponse()
        {
        }

        public Entry[] entry { get; set; }
    }

    public class Entry
    {
        public string id { get; set; }
        public string hash { get; set; }
        public string requestHash { get; set; }
        public string profileUrl { get; set; }
        public string preferredUsername { get; set; }
        public string thumbnailUrl { get; set; }
        public Photo[] photos { get; set; }
        public object[] name { get; set; }
        public string displayName { get; set; }
        public object[] urls { get; set; }
    }

    public class Photo
    {
        public string value { get; set; }
        public string type { get; set; }
    }
}
