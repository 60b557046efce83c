// Stand-in for Squirrel: checks an update folder or URL holding a RELEASES file, downloads the newest full
// package into <root>\packages and unpacks its lib content into a new <root>\app-<version> folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using NuGet;

namespace Squirrel
{
    public class UpdateManager : IDisposable
    {
        private readonly string _updateUrlOrPath;
        private readonly string _appDirectory;
        private readonly string _rootDirectory;

        public UpdateManager(string urlOrPath)
        {
            _updateUrlOrPath = urlOrPath;
            // The program runs from <root>\app-<version>; update.exe and the packages folder sit in <root>.
            _appDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            _rootDirectory = Path.GetDirectoryName(_appDirectory);
        }

        private string PackagesDirectory => Path.Combine(_rootDirectory, "packages");

        /// <summary>
        /// Reads the RELEASES file; the newest full release is to be applied when it is newer than the
        /// version in the name of the running app-&lt;version&gt; folder.
        /// </summary>
        public async Task<UpdateInfo> CheckForUpdate()
        {
            var text = new StreamReader(new MemoryStream(await Fetch("RELEASES").ConfigureAwait(false))).ReadToEnd();
            // Delta releases are skipped and only the newest full package is picked in this stub,
            // unlike Squirrel, which can bring the program up to date through delta packages.
            var newest = ReleaseEntry.ParseReleaseFile(text)
                .Where(x => !x.IsDelta)
                .OrderByDescending(x => x.Version)
                .FirstOrDefault();

            // The running version is read here from the app-<version> folder name, whereas
            // Squirrel compares against the local RELEASES file in the packages folder.
            var folder = Path.GetFileName(_appDirectory);
            SemanticVersion current = null;
            if (folder.StartsWith("app-", StringComparison.OrdinalIgnoreCase))
            {
                SemanticVersion.TryParse(folder.Substring(4), out current);
            }

            var toApply = new List<ReleaseEntry>();
            if (newest != null && (current == null || newest.Version > current))
            {
                toApply.Add(newest);
            }

            return new UpdateInfo(toApply);
        }

        /// <summary>Copies each package into the packages folder, checking its size and SHA1 first.</summary>
        public async Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload)
        {
            Directory.CreateDirectory(PackagesDirectory);
            foreach (var release in releasesToDownload)
            {
                var target = Path.Combine(PackagesDirectory, Path.GetFileName(release.Filename));
                if (File.Exists(target) && Matches(File.ReadAllBytes(target), release))
                {
                    continue;
                }

                var data = await Fetch(release.Filename).ConfigureAwait(false);
                if (!Matches(data, release))
                {
                    throw new InvalidDataException("Checksum or size does not match RELEASES: " + release.Filename);
                }

                File.WriteAllBytes(target, data);
            }
        }

        /// <summary>Unpacks the lib content of the newest downloaded package into &lt;root&gt;\app-&lt;version&gt;.</summary>
        public Task<string> ApplyReleases(UpdateInfo updateInfo)
        {
            var release = updateInfo.ReleasesToApply.OrderByDescending(x => x.Version).FirstOrDefault();
            if (release == null)
            {
                return Task.FromResult(_appDirectory);
            }

            var target = Path.Combine(_rootDirectory, "app-" + release.Version);
            using (var package = ZipFile.OpenRead(Path.Combine(PackagesDirectory, Path.GetFileName(release.Filename))))
            {
                foreach (var entry in package.Entries)
                {
                    // "lib/<framework>/<path>": the framework folder is dropped.
                    var parts = Uri.UnescapeDataString(entry.FullName).Split('/');
                    if (parts.Length < 3 || parts[0] != "lib" || entry.Name.Length == 0)
                    {
                        continue;
                    }

                    var file = Path.Combine(target, Path.Combine(parts.Skip(2).ToArray()));
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var source = entry.Open())
                    using (var destination = File.Create(file))
                    {
                        source.CopyTo(destination);
                    }
                }
            }

            return Task.FromResult(target);
        }

        /// <summary>
        /// Does nothing in this stub, unlike Squirrel, whose UpdateManager releases its update lock
        /// here.
        /// </summary>
        public void Dispose()
        {
        }

        private static bool Matches(byte[] data, ReleaseEntry release)
        {
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                var hash = BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", string.Empty);
                return data.LongLength == release.Filesize && string.Equals(hash, release.SHA1, StringComparison.OrdinalIgnoreCase);
            }
        }

        private async Task<byte[]> Fetch(string fileName)
        {
            if (_updateUrlOrPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                _updateUrlOrPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using (var client = new WebClient())
                {
                    return await client.DownloadDataTaskAsync(new Uri(new Uri(_updateUrlOrPath.TrimEnd('/') + "/"), fileName)).ConfigureAwait(false);
                }
            }

            return File.ReadAllBytes(Path.Combine(_updateUrlOrPath, fileName));
        }
    }
}
