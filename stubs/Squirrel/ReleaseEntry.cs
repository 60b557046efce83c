// Stand-in for Squirrel: one line of a RELEASES file ("SHA1 file-name size").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NuGet;

namespace Squirrel
{
    public class ReleaseEntry
    {
        private ReleaseEntry(string sha1, string filename, long filesize, bool isDelta, SemanticVersion version)
        {
            SHA1 = sha1;
            Filename = filename;
            Filesize = filesize;
            IsDelta = isDelta;
            Version = version;
        }

        public SemanticVersion Version { get; }

        internal string SHA1 { get; }

        internal string Filename { get; }

        internal long Filesize { get; }

        internal bool IsDelta { get; }

        /// <summary>
        /// Reads every non-empty line of a RELEASES file. The version is taken from the package name
        /// "&lt;id&gt;-&lt;version&gt;[-full|-delta].nupkg".
        /// </summary>
        internal static List<ReleaseEntry> ParseReleaseFile(string text)
        {
            return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => line.Trim().Length > 0)
                .Select(ParseLine)
                .ToList();
        }

        private static ReleaseEntry ParseLine(string line)
        {
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Squirrel strips a trailing "#" comment from each line before parsing; this stub does
            // not, so a commented line has more than three parts and throws InvalidDataException.
            if (parts.Length != 3 || parts[0].Length != 40 || !long.TryParse(parts[2], out var size))
            {
                throw new InvalidDataException("Not a RELEASES line: " + line);
            }

            var name = Path.GetFileNameWithoutExtension(parts[1]);
            var isDelta = name.EndsWith("-delta", StringComparison.OrdinalIgnoreCase);
            if (isDelta || name.EndsWith("-full", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.LastIndexOf('-'));
            }

            // The version starts at the first "-" that is followed by a digit.
            var start = Enumerable.Range(0, name.Length - 1).FirstOrDefault(i => name[i] == '-' && char.IsDigit(name[i + 1]));
            if (start == 0 || !SemanticVersion.TryParse(name.Substring(start + 1), out var version))
            {
                throw new InvalidDataException("No version in package name: " + parts[1]);
            }

            return new ReleaseEntry(parts[0], parts[1], size, isDelta, version);
        }
    }
}
