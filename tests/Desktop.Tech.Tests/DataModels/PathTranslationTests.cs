using System;
using System.IO;
using DesktopOrganizer2.DataModels.Util;
using Xunit;

namespace Desktop.Tech.Tests.DataModels
{
    /// <summary>
    /// The transfer tab maps a local path under the local start directory to the remote upload
    /// path, and a remote path under the remote start directory to the local download path.
    /// </summary>
    public class PathTranslationTests
    {
        [Theory]
        [InlineData(@"C:\sync\docs\-notes.txt", @"C:\sync", "home/user", true, "/home/user/docs/-notes.txt")]
        [InlineData(@"C:\sync\-draft", @"C:\sync\", "/home/user/", true, "/home/user/-draft")]
        [InlineData(@"C:\sync\docs\a.txt", @"C:\sync", "bucket", false, "bucket/docs/a.txt")]
        public void LocalFilesMapToTheirUploadPath(string path, string localStart, string remote, bool startsWithSlash, string expected)
        {
            Assert.Equal(expected, path.TranslateLocalToUploadPath(localStart, remote, startsWithSlash));
        }

        [Fact]
        public void ALocalDirectoryMapsToAnUploadPathEndingInASlash()
        {
            var localStart = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var directory = Directory.CreateDirectory(Path.Combine(localStart, "-photos")).FullName;
            try
            {
                Assert.Equal("/home/user/-photos/", directory.TranslateLocalToUploadPath(localStart, "home/user"));
            }
            finally
            {
                Directory.Delete(localStart, true);
            }
        }

        [Theory]
        [InlineData("/home/user/docs/-notes.txt", @"D:\sync", "/home/user", @"D:\sync\docs\-notes.txt")]
        [InlineData("/home/user/-a/b.txt", @"D:\sync\", "/home/user/", @"D:\sync\-a\b.txt")]
        [InlineData("/Photos/a.jpg", @"D:\sync", "/", @"D:\sync\Photos\a.jpg")]
        public void RemoteFilesMapToTheirDownloadPath(string remotePath, string localStart, string remoteStart, string expected)
        {
            Assert.Equal(expected, remotePath.TranslateRemoteToDownloadPath(localStart, remoteStart));
        }

        [Theory]
        [InlineData("/home/jane/docs/a.txt", "/home/jane/docs/b.txt")]
        [InlineData("/a.txt", "/b.txt")]
        public void ARenamedRemoteFileStaysInItsFolder(string path, string expected)
        {
            // FTP, SFTP, SCP and Dropbox rename to the new name under the file's parent.
            Assert.Equal(expected, PosixPath.Combine(path.GetAbsolutePosixUpperDirectory(), "b.txt"));
        }

        [Theory]
        [InlineData("/home/jane/docs/a.txt", "/home/jane/docs")]
        [InlineData("bucket/photos/a.jpg", "bucket/photos")]
        public void AParentKeepsTheFormOfItsPath(string path, string expected)
        {
            // OneDrive, WebDAV, Azure and Google Drive look parents up by absolute path; S3 paths
            // start with the bucket.
            Assert.Equal(expected, path.GetPosixUpperDirectory());
        }

        [Fact]
        public void AMissingStartPathIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => @"C:\sync\a.txt".TranslateLocalToUploadPath(string.Empty, "/home"));
            Assert.Throws<ArgumentNullException>(() => "/home/a.txt".TranslateRemoteToDownloadPath(@"D:\sync", null));
        }
    }
}
