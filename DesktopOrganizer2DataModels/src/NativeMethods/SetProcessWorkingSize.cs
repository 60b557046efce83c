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
        /// Returns false on failure; the sizes are pointer-sized (SIZE_T), so -1 reaches a 64-bit
        /// process as -1 and trims its working set.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern bool SetProcessWorkingSetSize(IntPtr hProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);
    }
}
