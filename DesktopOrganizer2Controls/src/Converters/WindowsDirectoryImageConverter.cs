/*
 * Extends the shell icon converter with folder handling and a static icon cache shared by all
 * instances. Convert returns null unless the path exists as a directory or file; otherwise it
 * reaches the overridden GetRegisteredIcon through the inherited GetShellIcon. Directories use the
 * icon named in their desktop.ini, or else one generic icon cached under a fixed key. Files use
 * one cached icon per extension.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;

namespace DesktopOrganizer2.Converters
{
    [ValueConversion(typeof (string), typeof (ImageSource))]
    public class WindowsDirectoryImageConverter : ImageConverter, IValueConverter
    {

        /// <summary>
        /// Runs when the type is first used. Converting c:\\Windows creates the cache and may store
        /// the shared folder icon before any binding asks for one.
        /// </summary>
        static WindowsDirectoryImageConverter()
        {
            var magicInitialization = new WindowsDirectoryImageConverter();
            magicInitialization.Convert("c:\\Windows", typeof(ImageSource), null,
                          System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Cache key for the shared generic directory icon, kept apart from the extension keys.
        /// </summary>
        private static readonly string _folderKey = "***//***FOLDER";
        /// <summary>
        /// Created on the first GetRegisteredIcon call.
        /// </summary>
        private static Dictionary<string, Icon> _iconCache;
        public override Icon GetRegisteredIcon(string filePath)
        {
                        #region Cache icon resources.

            if (_iconCache == null)
            {
                _iconCache = new Dictionary<string, Icon>();
            }

            #endregion
            // GetAttributes throws for a missing or unreadable path, and such a path then gets the
            // base class result, which is not cached.
            try
            {
                File.GetAttributes(filePath);
            }
            catch (Exception e)
            {
                return base.GetRegisteredIcon(filePath);
            }

            Icon generated = null;

            if (PathHelper.IsDirectory(filePath))
            {
                string[] lines;
                #region Try to parse desktop.ini file.
                if (File.Exists(Path.Combine(filePath, "desktop.ini")))
                {
                    // Splitting on CR and LF with empty entries dropped gives one entry per line.
                    lines = File.ReadAllText(Path.Combine(filePath, "desktop.ini")).Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    if (lines.Where(x => x.StartsWith("IconResource")).FirstOrDefault() != null)
                    {
                        {

                            // Example: IconResource=icons.dll,-12 splits at the comma into the
                            // source after the last '=' (icons.dll) and the index -12. Without a
                            // comma, the whole value serves as both, so the index fails to parse
                            // and becomes 0.
                            var text = lines.Where(x => x.StartsWith("IconResource")).First();
                            var parts = text.Split(',').ToList();
                            var dllSource = parts.First().Split('=').Last();
                            var dllIndex = parts.Last().Split('=').Last();
                            generated = TryResolveIcon(filePath, dllSource, dllIndex);
                        }
                    }
                    if (lines.Where(x => x.StartsWith("IconFile")).FirstOrDefault() != null)
                    {
                        // IconFile counts only when an IconIndex line is also present. That pair
                        // overrides any IconResource result and returns at once, uncached.
                        if (lines.Where(x => x.StartsWith("IconIndex")).FirstOrDefault() != null)
                        {
                            var dllSource = lines.Where(x => x.StartsWith("IconFile")).FirstOrDefault().Split('=').Last();
                            var dllIndex = lines.Where(x => x.StartsWith("IconIndex")).FirstOrDefault().Split('=').Last();
                            generated = TryResolveIcon(filePath, dllSource, dllIndex);
                            return generated;
                        }
                    }
                    // Without that pair, an icon resolved from IconResource is returned, uncached
                    // as well.
                    if (generated != null)
                    {
                        return generated;
                    }
                }

                #endregion
                #region Fallback to generic directory icon.
                // Other directories share the icon cached under _folderKey, which is loaded from
                // index -4 of imageres.dll the first time it is needed.
                if (!_iconCache.ContainsKey(_folderKey))
                {
                    generated = TryResolveIcon("%windir%\\system32\\imageres.dll", "-4");
                    _iconCache.Add(_folderKey, generated);
                    return generated;
                }
                else
                {
                    return _iconCache[_folderKey];
                }
                #endregion
            }
            //Try to get icon for file extension (on windows).
            var cacheType = filePath.Split('.').Last();
            // The key is the text after the last dot, with its case kept, so report.pdf gives pdf.
            // exe, ico and lnk are always looked up again, because such files can each show their
            // own icon.
            if (_iconCache.ContainsKey(cacheType) && cacheType!="exe" && cacheType!="ico" && cacheType!="lnk")
            {
                return _iconCache[cacheType];
            }

            {
                var fileInfo = new SHfileInfo();
                // A failed lookup leaves hIcon zero, which Icon.FromHandle rejects with an
                // exception, so the blank 24x24 icon is used instead.
                Win32.SHGetFileInfo(filePath, 0,
                                                ref fileInfo,
                                                (uint) Marshal.SizeOf(fileInfo),
                                                Win32.SHGFI_ICON);
                Icon clone = null;
                try
                {
                    clone = Icon.FromHandle(fileInfo.hIcon);
                }
                catch (Exception e)
                {
                    var bitmap = new Bitmap(24, 24);
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.FillRectangle(System.Drawing.Brushes.Transparent, 0, 0, 24, 24);
                    }
                    clone = Icon.FromHandle(bitmap.GetHicon());
                }
                generated = (Icon) clone.Clone();
                Win32.DestroyIcon(fileInfo.hIcon);
                // Only the first icon for each key is stored; later fresh lookups for exe, ico and
                // lnk are returned without replacing it.
                if (!_iconCache.ContainsKey(cacheType))
                {
                    _iconCache.Add(cacheType, generated);
                }
                return generated;
            }
        }

        public override object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Null tells the binding to show no image.
            if (!Directory.Exists(value.ToString()) && !File.Exists(value.ToString()))
            {
                return null;
            } //Check that file or directory really exist!
            return GetShellIcon(value.ToString());
        }



        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
