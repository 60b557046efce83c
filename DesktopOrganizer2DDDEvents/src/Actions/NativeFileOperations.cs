using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using DesktopOrganizer2.Interfaces;
using Microsoft.Win32.SafeHandles;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// File system calls for the explorer, the index of this computer and the file views. Errors
    /// of the listing calls reach the caller, which decides what to skip.
    /// </summary>
    public class NativeFileOperations : INativeFileOperations
    {
        public string[] GetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        public string[] GetSubDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        /// <summary>
        /// A folder that can't be read, such as a protected one or a drive that is not ready, has
        /// no subdirectory to show.
        /// </summary>
        public bool HasSubDirectory(string path)
        {
            try
            {
                return Directory.EnumerateDirectories(path).Any();
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when the file could not be deleted.
        /// </summary>
        public bool DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the directory with everything in it; false when that failed.
        /// </summary>
        public bool DeleteDirectory(string path)
        {
            try
            {
                Directory.Delete(path, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public long FileSize(string path)
        {
            return new FileInfo(path).Length;
        }

        /// <summary>
        /// Opens a handle to the file or directory and returns the path it resolves to, with links
        /// and junctions followed. An empty string means the path can't be opened.
        /// </summary>
        public Task<string> ResolvePathAsync(string path)
        {
            return Task.Run(() =>
            {
                using (var handle = CreateFile(path, 0, FileShareAll, IntPtr.Zero, OpenExisting, FileFlagBackupSemantics, IntPtr.Zero))
                {
                    if (handle.IsInvalid)
                        return string.Empty;

                    var finalPath = new StringBuilder(MaxPath);
                    var length = GetFinalPathNameByHandle(handle, finalPath, finalPath.Capacity, 0);
                    if (length == 0 || length >= finalPath.Capacity)
                        return string.Empty;

                    // The result carries the \\?\ prefix of long paths; UNC paths come as \\?\UNC\.
                    var resolved = finalPath.ToString();
                    if (resolved.StartsWith(@"\\?\UNC\"))
                        return @"\\" + resolved.Substring(8);
                    return resolved.StartsWith(@"\\?\") ? resolved.Substring(4) : resolved;
                }
            });
        }

        #region NonAPIBinding
        private const int MaxPath = 32767;
        private const uint FileShareAll = 0x00000007;
        private const uint OpenExisting = 3;
        private const uint FileFlagBackupSemantics = 0x02000000;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetFinalPathNameByHandle(SafeFileHandle file, StringBuilder filePath, int filePathLength, uint flags);
        #endregion
    }
}
