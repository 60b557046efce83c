using System.Web;

namespace DesktopOrganizer2.DataModels.Util
{
    public static class MimeType
    {
        /// <summary>
        /// The content type of a file extension, given with or without its dot; the framework's
        /// table answers, with application/octet-stream for an unknown extension.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            return MimeMapping.GetMimeMapping("file." + extension.TrimStart('.'));
        }
    }
}
