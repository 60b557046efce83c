/*
 * Declares the user32 calls and constants for reading and rewriting a window's style words,
 * redrawing its frame and setting its small icon; the class only holds the declarations and keeps
 * no state.
 */
using System;
using System.Runtime.InteropServices;

namespace DesktopOrganizer2.Controls.TaskDialog
{
    /// <summary>
    /// The user32 calls SafeNativeMethods uses to change a dialog window's frame.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Negative indexes for GetWindowLong and SetWindowLong: -16 selects the style word, -20
        /// the extended style word.
        /// </summary>
        public const int GWL_STYLE = -16;
        public const int GWL_EXSTYLE = -20;
        public const int WS_SYSMENU = 0x00080000;
        public const int WM_SETICON = 0x0080;
        public const int ICON_SMALL = 0;

        internal enum ExtendedWindowStyles
        {
            WS_EX_DLGMODALFRAME = 0x00000001
        }

        /// <summary>
        /// Flags, so the values can be combined; a style change written with SetWindowLong shows
        /// only after SetWindowPos is called with SWP_FRAMECHANGED.
        /// </summary>
        [Flags]
        internal enum SetWindowPosFlags : uint
        {
            SWP_NOSIZE = 0x0001,
            SWP_NOMOVE = 0x0002,
            SWP_NOZORDER = 0x0004,
            SWP_FRAMECHANGED = 0x0020
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
