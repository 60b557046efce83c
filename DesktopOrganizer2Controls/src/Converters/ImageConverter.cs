/*
 * Turns a path string into a WPF ImageSource of the icon that the Windows shell registers for it.
 * Convert passes the string to GetShellIcon, which takes an Icon from GetRegisteredIcon and
 * renders it through ToImageSource. GetRegisteredIcon asks SHGetFileInfo first and falls back to
 * an imageres.dll resource or a blank 24x24 icon. The TryResolveIcon overloads load icons from
 * .ico files or from DLL resources, and subclasses override Convert and GetRegisteredIcon while
 * reusing these helpers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DesktopOrganizer2.Converters
{
    [ValueConversion(typeof (string), typeof (ImageSource))]
    public class ImageConverter : IValueConverter
    {
        /// <summary>
        /// Mirror of the native SHFILEINFO. Its field order and its 260- and 80-character string
        /// sizes must match the native layout, because Marshal.SizeOf of this struct is passed as
        /// the buffer size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SHfileInfo
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        internal sealed class Win32
        {
            /// <summary>
            /// SHGFI_LARGEICON is zero, so passing SHGFI_ICON alone asks for the large icon.
            /// </summary>
            public const uint SHGFI_ICON = 0x000000100;
            public const uint SHGFI_LARGEICON = 0x000000000;
            public const uint SHGFI_SMALLICON = 0x000000001;

            [DllImport("shell32.dll")]
            public static extern int SHGetFileInfo(string pszPath
                , uint dwFileAttributes
                , ref SHfileInfo psfi
                , uint cbSizeFileInfo
                , uint uFlags);

            [DllImport("shell32.dll", CharSet = CharSet.Auto)]
            public static extern uint ExtractIconEx(string szFileName, int nIconIndex,
                out IntPtr phiconLarge, out IntPtr phiconSmall, uint nIcons);


            [DllImport("User32.dll", CharSet = CharSet.Unicode)]
            public static extern int DestroyIcon(IntPtr hIcon);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);
        }

        public virtual Icon GetRegisteredIcon(string filePath)
        {
            var fileInfo = new SHfileInfo();
            Icon clone = null;
            // SHGetFileInfo returns 0 on failure, and the icon at index -4 of imageres.dll is then
            // used instead.
            if (
                Win32.SHGetFileInfo(filePath, 0, ref fileInfo,
                    (uint) Marshal.SizeOf(fileInfo),
                    Win32.SHGFI_ICON) == 0)
            {
                clone = TryResolveIcon("%windir%\\system32\\imageres.dll", "-4");
            }

            if (clone == null && fileInfo.hIcon != IntPtr.Zero)
            {
                clone = Icon.FromHandle(fileInfo.hIcon);
            }
            else if (clone == null && fileInfo.hIcon == IntPtr.Zero)
            {
                // The shell succeeded but gave no icon handle, so a transparent 24x24 bitmap
                // stands in; every branch leaves clone non-null.
                var bitmap = new Bitmap(24, 24);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(System.Drawing.Brushes.Transparent, 0, 0, 24, 24);
                }
                clone = Icon.FromHandle(bitmap.GetHicon());
            }
            // The copy is taken before the shell's handle is destroyed below. DestroyIcon runs
            // only when the shell returned a handle, so fallback icons are left untouched.
            var icon = (Icon) clone.Clone();
            if (fileInfo.hIcon != IntPtr.Zero)
            {
                Win32.DestroyIcon(fileInfo.hIcon);
            }
            return icon;
        }

        public ImageSource GetShellIcon(string value)
        {
            return ToImageSource(GetRegisteredIcon(value));
        }

        /// <summary>
        /// The image source copies the pixels, so the GDI bitmap is deleted afterwards.
        /// </summary>
        protected ImageSource ToImageSource(Icon icon)
        {
            IntPtr hBitmap = icon.ToBitmap().GetHbitmap();
            try
            {
                // Int32Rect.Empty converts the whole bitmap, and IntPtr.Zero passes no palette.
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                    IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                Win32.DeleteObject(hBitmap);
            }
        }

        protected Icon TryResolveIcon(string dllSource, string dllIndex)
        {
            // An empty filePath makes Path.Combine leave an .ico name exactly as given.
            return TryResolveIcon(string.Empty, dllSource, dllIndex);
        }

        protected Icon TryResolveIcon(string filePath, string dllSource, string dllIndex)
        {
            // An index that is missing or not a number reads as 0, the first icon.
            int.TryParse(dllIndex, out int index);
            return TryResolveIcon(filePath, dllSource, index);
        }

        protected Icon TryResolveIcon(string filePath, string dllSource, int dllIndex)
        {
            Icon ico;
            try
            {
                // A name ending in .ico (a case-sensitive test) is loaded as an icon file under
                // filePath, and a rooted name replaces filePath in Path.Combine. Any other name is
                // treated as a module whose icon at dllIndex is extracted, and filePath is not
                // used.
                if (dllSource.EndsWith(".ico"))
                {
                    ico = new Icon(Path.Combine(filePath, dllSource));
                }
                else
                {
                    IntPtr large;
                    IntPtr small;
                    Win32.ExtractIconEx(dllSource, dllIndex, out large, out small, 1);
                    ico = (Icon) Icon.FromHandle(large).Clone(); //Get first icon.
                    // Both handles are destroyed once the large icon has been cloned; the small
                    // one is not used here.
                    Win32.DestroyIcon(large);
                    Win32.DestroyIcon(small);
                }
            }
            catch (Exception e)
            {
                // Any exception while loading yields a transparent 24x24 icon instead of a
                // failure.
                var bitmap = new Bitmap(24, 24);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(System.Drawing.Brushes.Transparent, 0, 0, 24, 24);
                }
                ico = Icon.FromHandle(bitmap.GetHicon());
            }
            return ico;
        }

        public virtual object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound object becomes the path through ToString(), so a null value throws here.
            return GetShellIcon(value.ToString());
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
