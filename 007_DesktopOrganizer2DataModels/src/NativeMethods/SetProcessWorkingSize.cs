using System;
using System.Runtime.InteropServices;

namespace DesktopOrganizer2.DataModels.NativeMethods
{
    /// <summary>
    /// Win32 call that sets the minimum and maximum working set size of a process.
    /// </summary>
    public static class SetProcessWorkingSize
    {
        /// <summary>
        /// Returns false on failure; the sizes are int, so values above the int range cannot be
        /// passed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern bool SetProcessWorkingSetSize(IntPtr hProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);
    }
}
