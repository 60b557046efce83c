/*
 * Turns each line of a POSIX directory listing into a file system object. A regular expression
 * splits the line, the date and time zone become a local time, and the first character of the
 * rights picks which type the injected factory produces. The objects are appended to the caller's
 * list in the order of the lines, so the list must exist before the call and may already hold
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Reads the lines of `ls -all --full-time` into file system objects, for example
    /// "drwxr-xr-x 2 jane users 4096 2020-01-31 12:00:00.000000000 +0100 docs".
    /// </summary>
    public class SCPParseListing : ISCPParseListing
    {
        /// <summary>
        /// Rights, links, owner, group, size (devices give "major, minor" before it), date, time,
        /// time zone and the name, which may hold spaces.
        /// </summary>
        private static readonly Regex Line = new Regex(@"^(?<rights>\S+)\s+\d+\s+\S+\s+\S+\s+(?:\d+,\s*)?(?<size>\d+)\s+(?<date>\S+)\s+(?<time>\d{2}:\d{2}:\d{2})\S*\s+(?<zone>[+-]\d{4})\s(?<name>.+)$");

        private readonly PosixFilesystemFactory _factory;

        public SCPParseListing(PosixFilesystemFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Lines that are no entry, such as "total 8", are skipped.
        /// </summary>
        public void ParseListing(string path, List<IPosixSystemObject> directories, IEnumerable<string> data)
        {
            foreach (var text in data)
            {
                // Text split on newlines alone keeps a trailing carriage return, which the name
                // group would otherwise take into the name.
                var match = Line.Match(text.TrimEnd('\r'));
                if (!match.Success)
                    continue;

                var rights = match.Groups["rights"].Value;
                // For a device line such as "8, 1" the major number is skipped, so the size is 1.
                var size = long.Parse(match.Groups["size"].Value, CultureInfo.InvariantCulture);
                var zone = match.Groups["zone"].Value;
                // The zone "+0100" becomes "+01:00" to fit the zzz format, and the fraction of the
                // seconds was already dropped by the pattern; a matching line whose date is not
                // yyyy-MM-dd throws a FormatException here.
                var date = DateTimeOffset.ParseExact(match.Groups["date"].Value + " " + match.Groups["time"].Value + " " + zone.Insert(3, ":"),
                    "yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture).LocalDateTime;
                var name = match.Groups["name"].Value;

                // A link is listed as "name -> target".
                if (rights[0] == 'l' && name.Contains(" -> "))
                    name = name.Substring(0, name.IndexOf(" -> ", StringComparison.Ordinal));

                var fullPath = PosixPath.Combine(path, name);

                // The type is chosen by the first character of the rights; "-" and any letter not
                // listed give a plain file.
                switch (rights[0])
                {
                    case 'd':
                        directories.Add(_factory.Produce<PosixDirectory>(fullPath, size, date, rights));
                        break;
                    case 'l':
                        directories.Add(_factory.Produce<PosixSymbolicLink>(fullPath, size, date, rights));
                        break;
                    case 'b':
                        directories.Add(_factory.Produce<PosixBlockDevice>(fullPath, size, date, rights));
                        break;
                    case 'c':
                        directories.Add(_factory.Produce<PosixCharacterDevice>(fullPath, size, date, rights));
                        break;
                    case 'p':
                        directories.Add(_factory.Produce<PosixNamedPipe>(fullPath, size, date, rights));
                        break;
                    case 's':
                        directories.Add(_factory.Produce<PosixSocket>(fullPath, size, date, rights));
                        break;
                    default:
                        directories.Add(_factory.Produce<PosixFile>(fullPath, size, date, rights));
                        break;
                }
            }
        }
    }
}
