/*
 * Extension methods on strings that reshape Windows, POSIX and S3-style paths and classify local
 * paths. Most split on a single separator with empty entries removed, edit the segment list and
 * join it again, so doubled separators collapse and leading ones are lost. GetDirectory,
 * GetUpperDirectory and TranslateLocalToUploadPath ask the file system through IsFile or
 * IsDirectory, so their result depends on whether the path exists. The S3 and POSIX helpers are
 * purely textual.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace System
{
    public static class PathHelper
    {
        /// <summary>
        /// Marker compared by equality; each predicate below returns false for it without touching
        /// the file system.
        /// </summary>
        private const string _driveView = @"****//****Drives!";
        /// <summary>
        /// Only an existing file loses its last segment, so "C:\a\b.txt" gives "C:\a\" and "C:\a"
        /// gives "C:\a\".
        /// </summary>
        public static string GetDirectory(this string path)
        {
            var splitted = path.Split(@"\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            if (path.IsFile())
                splitted.RemoveAt(splitted.Count - 1);
            return string.Join(@"\", splitted.ToArray()) + @"\";
        }
        /// <summary>
        /// One segment is always dropped and a second for an existing file: "C:\a\b\" gives
        /// "C:\a\". An empty path leaves an empty list and RemoveAt throws.
        /// </summary>
        public static string GetUpperDirectory(this string path)
        {
            var splitted = path.Split(@"\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            splitted.RemoveAt(splitted.Count - 1);
            if (path.IsFile())
                splitted.RemoveAt(splitted.Count - 1);
            return string.Join(@"\", splitted.ToArray()) + @"\";
        }
        public static string TranslateRemoteToDownloadPath(this string remotePath, string localStartPath, string remoteStartPath)
        {
            if (string.IsNullOrEmpty(remotePath) || string.IsNullOrEmpty(localStartPath) || string.IsNullOrEmpty(remoteStartPath))
                throw new ArgumentNullException();
            // Only a leading remoteStartPath is removed: with "/" a replace would drop every slash.
            var path = remotePath.StartsWith(remoteStartPath, StringComparison.Ordinal) ? remotePath.Substring(remoteStartPath.Length) : remotePath;
            while (path.Contains("/"))
                path = path.Replace("/", @"\");
            // Example: "/home/u/a/b.txt" from "/home/u" into "C:\dl" becomes "\a\b.txt", then
            // "C:\dl\\a\b.txt", which the loop below turns into "C:\dl\a\b.txt"; looping matters
            // because one Replace leaves two of a run of three backslashes.
            path = localStartPath + @"\" + path;
            while (path.Contains(@"\\"))
                path = path.Replace(@"\\", @"\");
            return path;
        }
        public static string TranslateLocalToUploadPath(this string path, string localStartPath, string remotePath, bool startsWithSlash = true)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(localStartPath) || string.IsNullOrEmpty(remotePath))
                throw new ArgumentNullException();
            var slash = startsWithSlash ? "/" : string.Empty;
            // Every occurrence of localStartPath is removed, not only a leading one.
            var withoutStart = path.Replace(localStartPath, string.Empty);
            while (withoutStart.Contains(@"\"))
                withoutStart = withoutStart.Replace('\\', '/');
            // Example: "C:\docs\a\b.txt" under "C:\docs" with remote "backup" becomes
            // "/backup//a/b.txt" here, and the loop below collapses it to "/backup/a/b.txt"; an
            // existing directory also gets a trailing slash.
            if (path.IsDirectory())
                withoutStart = slash + remotePath + @"/" + withoutStart + @"/";
            else
                withoutStart = slash + remotePath + @"/" + withoutStart;
            while (withoutStart.Contains("//"))
                withoutStart = withoutStart.Replace("//", "/");
            return withoutStart;
        }
        public static string FixDrivePath(this string path)
        {
            // A bare "C:" names the current directory on that drive, so the backslash turns it
            // into the drive root.
            if (path.EndsWith(":"))
                path = path + @"\";
            return path;
        }
        public static string GetDirectoryLastName(this string path)
        {
            // "C:\a\b\" gives "b"; a path with no segments makes Last throw.
            return path.Split(@"\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Last();
        }
        public static string GetS3DirectoryFromKey(this string path)
        {
            var splitted = path.Split(@"/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            // "bucket/a/b.txt" gives "bucket/a/", and a single segment gives "/".
            splitted.RemoveAt(splitted.Count - 1);
            return string.Join(@"/", splitted.ToArray()) + @"/";
        }
        public static string GetS3DirectoryMinusBucket(this string path)
        {
            var splitted = path.Split(@"/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            // The first segment is taken as the bucket: "bucket/a/b" gives "a/b/".
            splitted.Remove(splitted.First());
            return string.Join(@"/", splitted.ToArray()) + @"/";
        }
        public static string GetS3ObjectMinusBucket(this string path)
        {
            var splitted = path.Split(@"/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            splitted.Remove(splitted.First());
            return string.Join(@"/", splitted.ToArray());
        }
        public static string GetS3Bucket(this string path)
        {
            return path.Split(@"/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().First();
        }
        public static string GetPosixDirectoryLastName(this string path)
        {
            var splitted = path.Split(@"/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // An empty path or "/" alone has no segments and is treated as the root.
            if (!splitted.Any())
                return @"/";
            return splitted.Last();
        }
        public static string GetPosixUpperDirectory(this string path)
        {
            var splitted = path.Split(@"/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!splitted.Any())
                return @"/";
            splitted.RemoveAt(splitted.Count - 1);
            // A single segment such as "/home" leaves nothing and also maps to the root.
            if (!splitted.Any())
                return @"/";
            // An absolute path keeps its leading slash: "/home/a/b" gives "/home/a", while an S3
            // path such as "bucket/a/b" gives "bucket/a".
            return (path.StartsWith("/") ? "/" : string.Empty) + string.Join(@"/", splitted.ToArray());
        }
        /// <summary>
        /// The parent of a remote path as an absolute path, for the servers that take only
        /// absolute paths: "/home/jane/a.txt" gives "/home/jane", "/a.txt" gives "/".
        /// </summary>
        public static string GetAbsolutePosixUpperDirectory(this string path)
        {
            // The leading slash is trimmed first so it is not doubled; "bucket/a/b" gives
            // "/bucket/a".
            return "/" + path.GetPosixUpperDirectory().TrimStart('/');
        }
        public static bool IsDirectory(this string path)
        {
            if (path == _driveView)
                return false;
            // The existence check comes first so GetAttributes is only reached for a path that
            // exists.
            if (!Directory.Exists(path))
                return false;
            return (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory;
        }
        public static bool IsFile(this string path)
        {
            if (path == _driveView)
                return false;
            if (!File.Exists(path))
                return false;
            return (File.GetAttributes(path) & FileAttributes.Directory) != FileAttributes.Directory;
        }
        public static bool IsSymbolic(this string path)
        {
            if (path == _driveView)
                return false;
            FileInfo pathInfo = new FileInfo(path);
            // ReparsePoint is set for symbolic links and junctions alike.
            return pathInfo.Attributes.HasFlag(FileAttributes.ReparsePoint);
        }
        public static bool IsDrive(this string path)
        {
            if (path == _driveView)
                return false;
            // Purely textual: "C:" and "C:\" count as drives, "C:\a" does not; a path with no
            // segments makes Last throw.
            return path.Split(@"\".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries).Last().EndsWith(":");
        }
        public static bool IsNetworkShare(this string path)
        {
            if (path == _driveView)
                return false;
            // Textual check for a UNC prefix such as "\\server\share".
            return path.StartsWith(@"\\");
        }
    }
}
