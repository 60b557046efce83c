using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// The shell32 windows for a file system object. Each call runs on its own STA thread, since
    /// shell extensions may need one.
    /// </summary>
    internal static class ShellNativeMethods
    {
        private const uint SeeMaskInvokeIdList = 0x0000000C;
        private const int SwShow = 5;
        private const uint ShopFilePath = 0x00000002;

        /// <summary>
        /// Runs the shell verb ("properties", "openas", "runas") on the object at path.
        /// </summary>
        public static void Execute(string verb, string path)
        {
            RunOnStaThread(() =>
            {
                var info = new ShellExecuteInfo
                {
                    cbSize = Marshal.SizeOf(typeof(ShellExecuteInfo)),
                    fMask = SeeMaskInvokeIdList,
                    lpVerb = verb,
                    lpFile = path,
                    nShow = SwShow
                };
                ShellExecuteEx(ref info);
            });
        }

        /// <summary>
        /// Opens the properties of the object at path on the named page, e.g. "Security".
        /// </summary>
        public static void ShowPropertiesPage(string path, string page)
        {
            RunOnStaThread(() => SHObjectProperties(IntPtr.Zero, ShopFilePath, path, page));
        }

        private static void RunOnStaThread(Action action)
        {
            var thread = new Thread(() => action()) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ShellExecuteInfo
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShellExecuteEx(ref ShellExecuteInfo info);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SHObjectProperties(IntPtr hwnd, uint objectType, string objectName, string propertyPage);
    }
}
