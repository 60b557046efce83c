using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DataModels.Util
{
    /// <summary>
    /// Paths and permissions of remote POSIX file systems. A chmod value is written as its octal
    /// digits read in decimal (755 for rwxr-xr-x), as FTP listings give it.
    /// </summary>
    public static class PosixPath
    {
        /// <summary>
        /// Joins two parts with one slash between them; a trailing slash of the right part stays.
        /// </summary>
        public static string Combine(string left, string right)
        {
            return left.TrimEnd('/') + "/" + right.TrimStart('/');
        }

        /// <summary>
        /// Cleans a path read from a command's output: no surrounding white space or line break,
        /// no doubled slashes and no trailing slash except for the root.
        /// </summary>
        public static string SanitizePath(string path)
        {
            var clean = Regex.Replace(path.Trim(), "/{2,}", "/");
            if (clean.Length > 1)
            {
                clean = clean.TrimEnd('/');
            }
            return clean.Length == 0 ? "/" : clean;
        }

        /// <summary>
        /// The rights of a directory, as ls shows them (drwxr-xr-x).
        /// </summary>
        public static string PosixChmodToText(int chmod)
        {
            return PosixChmodToText(chmod, true);
        }

        public static string PosixChmodToText(int chmod, bool isDirectory)
        {
            return PosixChmodToText(chmod, isDirectory ? PosixFileSystemObjectType.Directory : PosixFileSystemObjectType.File);
        }

        /// <summary>
        /// The rights as ls shows them: the type letter, then read, write and execute for owner,
        /// group and others.
        /// </summary>
        public static string PosixChmodToText(int chmod, PosixFileSystemObjectType type)
        {
            var text = new StringBuilder();
            text.Append("-dlbcps"[(int)type]);
            foreach (var digit in (chmod % 1000).ToString("000").Select(x => x - '0'))
            {
                text.Append((digit & 4) != 0 ? 'r' : '-');
                text.Append((digit & 2) != 0 ? 'w' : '-');
                text.Append((digit & 1) != 0 ? 'x' : '-');
            }
            return text.ToString();
        }

        public static int CalculateChmod(bool ownerRead, bool ownerWrite, bool ownerExecute, bool groupRead,
            bool groupWrite, bool groupExecute, bool othersRead, bool othersWrite, bool othersExecute)
        {
            return 100 * Digit(ownerRead, ownerWrite, ownerExecute)
                   + 10 * Digit(groupRead, groupWrite, groupExecute)
                   + Digit(othersRead, othersWrite, othersExecute);
        }

        private static int Digit(bool read, bool write, bool execute)
        {
            return (read ? 4 : 0) + (write ? 2 : 0) + (execute ? 1 : 0);
        }
    }
}
