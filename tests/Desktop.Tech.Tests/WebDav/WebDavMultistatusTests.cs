/*
 * Feeds a fixed WebDAV multistatus answer to WebDavConnectionInfo.ParseMultistatus and checks the
 * items it builds: paths relative to the server URL and percent-decoded, directories taken from
 * the collection resource type, and a file's size and modification time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DesktopOrganizer2.DataModels.Connection;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Business;
using Xunit;

namespace Desktop.Tech.Tests.WebDav
{
    public class WebDavMultistatusTests
    {
        /// <summary>
        /// Three responses: the server root itself, a folder whose href is percent-encoded, and a
        /// file whose href is absolute. The root's second propstat reports its content length with
        /// a 404 status.
        /// </summary>
        private const string Answer = @"<?xml version=""1.0"" encoding=""utf-8""?>
<d:multistatus xmlns:d=""DAV:"">
  <d:response>
    <d:href>/remote.php/dav/files/</d:href>
    <d:propstat><d:prop><d:resourcetype><d:collection/></d:resourcetype><d:getlastmodified>Tue, 03 Mar 2020 10:00:00 GMT</d:getlastmodified></d:prop><d:status>HTTP/1.1 200 OK</d:status></d:propstat>
    <d:propstat><d:prop><d:getcontentlength/></d:prop><d:status>HTTP/1.1 404 Not Found</d:status></d:propstat>
  </d:response>
  <d:response>
    <d:href>/remote.php/dav/files/My%20Photos/</d:href>
    <d:propstat><d:prop><d:resourcetype><d:collection/></d:resourcetype></d:prop><d:status>HTTP/1.1 200 OK</d:status></d:propstat>
  </d:response>
  <d:response>
    <d:href>https://dav.example.org/remote.php/dav/files/notes.txt</d:href>
    <d:propstat><d:prop><d:resourcetype/><d:getcontentlength>1234</d:getcontentlength><d:getlastmodified>Wed, 04 Mar 2020 12:30:00 GMT</d:getlastmodified></d:prop><d:status>HTTP/1.1 200 OK</d:status></d:propstat>
  </d:response>
</d:multistatus>";

        [Fact]
        public void MultistatusGivesPathsBelowTheServerUrlWithTypeSizeAndDate()
        {
            var items = WebDavConnectionInfo.ParseMultistatus(new PosixFilesystemFactory(),
                new Uri("https://dav.example.org/remote.php/dav/files/"), new MemoryStream(Encoding.UTF8.GetBytes(Answer)));

            // The root href becomes "/", trailing slashes are dropped, %20 becomes a space, and
            // the absolute href is cut to the part below the server URL.
            Assert.Equal(new[] { "/", "/My Photos", "/notes.txt" }, items.Select(x => x.FullPath));
            Assert.IsType<PosixDirectory>(items[0]);
            Assert.IsType<PosixDirectory>(items[1]);
            var file = Assert.IsType<PosixFile>(items[2]);
            Assert.Equal(1234, file.Size);
            // The GMT time 12:30 is compared after ToUniversalTime, so Date may be held in local
            // time.
            Assert.Equal(new DateTime(2020, 3, 4, 12, 30, 0, DateTimeKind.Utc), file.Date.ToUniversalTime());
        }
    }
}
