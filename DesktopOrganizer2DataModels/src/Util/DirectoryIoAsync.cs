/*
 * Async wrappers that run the blocking calls of one shared INativeFileOperations instance on the
 * thread pool. Each method resolves that instance from the Ioc container if no earlier call has,
 * then awaits Task.Run around a single native call and passes its result through unchanged.
 */
using System.Threading.Tasks;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.Infrastructure;
namespace DesktopOrganizer2.DataModels.Util
{
    public static class DirectoryIoAsync
    {
        /// <summary>
        /// Shared by all five methods and resolved lazily, so the container must be set up before
        /// the first call of any of them.
        /// </summary>
        private static INativeFileOperations _nativeFileOperations;
        public static async Task<string[]> GetFilesAsync(string path)
        {
            if (_nativeFileOperations == null)
                _nativeFileOperations = Ioc.resolver.GetInstance<INativeFileOperations>();
            // Task.Run keeps the blocking call off the caller's thread, such as a UI thread.
            return await Task.Run(delegate
            {
                return _nativeFileOperations.GetFiles(path);
            });
        }
        public static async Task<string[]> EnumerateDirectoriesAsync(string path)
        {
            if (_nativeFileOperations == null)
                _nativeFileOperations = Ioc.resolver.GetInstance<INativeFileOperations>();
            return await Task.Run(delegate
            {
                return _nativeFileOperations.GetSubDirectories(path);
            });
        }
        public static async Task<bool> HasSubDirectory(string path)
        {
            if (_nativeFileOperations == null)
                _nativeFileOperations = Ioc.resolver.GetInstance<INativeFileOperations>();
            return await Task.Run(delegate
            {
                return _nativeFileOperations.HasSubDirectory(path);
            });
        }
        public static async Task<bool> DeleteFile(string path)
        {
            if (_nativeFileOperations == null)
                _nativeFileOperations = Ioc.resolver.GetInstance<INativeFileOperations>();
            return await Task.Run(delegate
            {
                return _nativeFileOperations.DeleteFile(path);
            });
        }
        public static async Task<bool> DeleteDirectory(string path)
        {
            if (_nativeFileOperations == null)
                _nativeFileOperations = Ioc.resolver.GetInstance<INativeFileOperations>();
            return await Task.Run(delegate
            {
                return _nativeFileOperations.DeleteDirectory(path);
            });
        }
    }
}
