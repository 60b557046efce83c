using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.UI.DropDownTextBoxPart;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Turns a path into the parts of the breadcrumb: the root as StartPart, each folder between as
    /// MiddlePart and the last folder as EndPart.
    /// </summary>
    public class PathTransformer : IPathTransformer
    {
        public Task<List<IDropdownTextboxPart>> ConvertDirectoryPathToUIListAsync(string path)
        {
            return Task.Run(() =>
            {
                // A path with no root, such as the drive view marker, has no parts.
                var root = string.IsNullOrEmpty(path) ? string.Empty : Path.GetPathRoot(path);
                if (string.IsNullOrEmpty(root))
                    return new List<IDropdownTextboxPart>();

                return ToParts(root.TrimEnd('\\'), root, path.Substring(root.Length).Split(new[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries), "\\");
            });
        }

        public List<IDropdownTextboxPart> ConvertPosixDirectoryPathToUIList(string path)
        {
            if (string.IsNullOrEmpty(path))
                return new List<IDropdownTextboxPart>();

            return ToParts("/", "/", path.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries), "/");
        }

        /// <summary>
        /// Null when the path is not an existing folder, so the caller can try it as a network
        /// host.
        /// </summary>
        public Task<DirectoryInfo> TryGetDirectoryInfoAsync(string path)
        {
            return Task.Run(() => Directory.Exists(path) ? new DirectoryInfo(path) : null);
        }

        private static List<IDropdownTextboxPart> ToParts(string rootName, string root, string[] names, string separator)
        {
            var parts = new List<IDropdownTextboxPart> { new StartPart { Name = rootName, FullPath = root } };
            var fullPath = root;

            for (int i = 0; i < names.Length; i++)
            {
                fullPath = fullPath.EndsWith(separator) ? fullPath + names[i] : fullPath + separator + names[i];

                if (i == names.Length - 1)
                    parts.Add(new EndPart { Name = names[i], FullPath = fullPath });
                else
                    parts.Add(new MiddlePart { Name = names[i], FullPath = fullPath });
            }

            return parts;
        }
    }
}
