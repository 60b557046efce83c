/*
 * Checks PosixPath's string helpers against fixed inputs; each test calls one method and compares
 * its output with a literal.
 */
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Enum;
using Xunit;

namespace Desktop.Tech.Tests.DataModels
{
    /// <summary>
    /// The rights column of a remote listing and the remote paths built from listings and from
    /// a shell's output.
    /// </summary>
    public class PosixPathTests
    {
        /// <summary>
        /// The digits of the decimal chmod are read as the owner, group and other triplets, so 755
        /// gives rwx r-x r-x and 1 gives only the other-execute bit; the type picks the leading
        /// letter.
        /// </summary>
        [Theory]
        [InlineData(755, PosixFileSystemObjectType.Directory, "drwxr-xr-x")]
        [InlineData(644, PosixFileSystemObjectType.File, "-rw-r--r--")]
        [InlineData(777, PosixFileSystemObjectType.SymbolicLink, "lrwxrwxrwx")]
        [InlineData(660, PosixFileSystemObjectType.BlockDevice, "brw-rw----")]
        [InlineData(620, PosixFileSystemObjectType.CharacterDevice, "crw--w----")]
        [InlineData(600, PosixFileSystemObjectType.NamedPipe, "prw-------")]
        [InlineData(1, PosixFileSystemObjectType.Socket, "s--------x")]
        public void ChmodIsShownAsLsShowsIt(int chmod, PosixFileSystemObjectType type, string expected)
        {
            Assert.Equal(expected, PosixPath.PosixChmodToText(chmod, type));
        }

        [Fact]
        public void FtpAndSftpRightsAgree()
        {
            // FTP gives the chmod number, SFTP the nine flags of the same rights.
            var sftp = PosixPath.CalculateChmod(true, true, true, true, false, true, true, false, false);
            // The nine flags run owner, group, others, each as read, write, execute: rwx, r-x and
            // r-- give 7, 5 and 4.
            Assert.Equal(754, sftp);
            Assert.Equal("drwxr-xr--", PosixPath.PosixChmodToText(sftp, true));
            // Without a type the text starts with d, as with true; false gives the plain-file
            // dash.
            Assert.Equal("drwxr-xr--", PosixPath.PosixChmodToText(754));
            Assert.Equal("-rwxr-xr--", PosixPath.PosixChmodToText(754, false));
        }

        [Theory]
        [InlineData("/", "docs/", "/docs/")]
        [InlineData("/home/user/", "/-notes.txt", "/home/user/-notes.txt")]
        [InlineData("new", "/x/f", "new/x/f")]
        [InlineData("", "/x/f", "/x/f")]
        public void CombineJoinsWithOneSlash(string left, string right, string expected)
        {
            // An empty left side returns the right side unchanged, and a left side without a
            // leading slash keeps that form.
            Assert.Equal(expected, PosixPath.Combine(left, right));
        }

        [Theory]
        [InlineData("/home/user\n", "/home/user")]
        [InlineData(" /home//user/ \r\n", "/home/user")]
        [InlineData("/\n", "/")]
        public void ShellOutputIsSanitized(string output, string expected)
        {
            // Surrounding whitespace and line ends are removed, doubled slashes collapse, and a
            // trailing slash is dropped except on the root.
            Assert.Equal(expected, PosixPath.SanitizePath(output));
        }
    }
}
