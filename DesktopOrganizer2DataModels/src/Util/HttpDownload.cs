/*
 * Downloads a client's response body into memory and returns it decoded as text.
 */
using NuGet;
using System.IO;
using DesktopOrganizer2.Infrastructure;
namespace DesktopOrganizer2.DataModels.Util
{
    public class HttpDownload
    {
        public static string HttpToString(HttpClient client)
        {
            string str = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                client.DownloadData(ms);
                // The download leaves the position at the end, where the reader would find
                // nothing.
                ms.Position = 0;
                str = new StreamReader(ms).ReadToEnd();
            }
            return str;
        }
    }
}
