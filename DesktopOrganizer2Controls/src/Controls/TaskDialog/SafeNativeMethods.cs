/*
 * Shows or hides a WPF window's close button and icon by editing Win32 window styles on the handle
 * from WindowInteropHelper. The close button follows the WS_SYSMENU bit of the normal style. The
 * icon is handled by the extended WS_EX_DLGMODALFRAME style on OS major version 6 or later, and by
 * the WM_SETICON message on older versions. Because the handle is zero until the window's source
 * exists, these calls only act on a window that has been shown or initialised.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace DesktopOrganizer2.Controls.TaskDialog
{
    internal class SafeNativeMethods
    {
        public static void SetWindowCloseButtonVisibility( Window window , bool showCloseButton )
        {
            var interopHelper = new WindowInteropHelper( window );
            // The current style is read first so only the WS_SYSMENU bit changes, and all other
            // bits stay as they are.
            var style = NativeMethods.GetWindowLong( interopHelper.Handle , NativeMethods.GWL_STYLE );

            if ( showCloseButton )
            {
                NativeMethods.SetWindowLong( interopHelper.Handle , NativeMethods.GWL_STYLE , style | NativeMethods.WS_SYSMENU );
            }
            else
            {
                NativeMethods.SetWindowLong( interopHelper.Handle , NativeMethods.GWL_STYLE , style & ~NativeMethods.WS_SYSMENU );
            }
        }

        public static void SetWindowIconVisibility( Window window , bool showIcon )
        {
            var interopHelper = new WindowInteropHelper( window );

            if ( Environment.OSVersion.Version.Major >= 6 )
            {
                if ( showIcon )
                {
                    var exStyle = NativeMethods.GetWindowLong( interopHelper.Handle , NativeMethods.GWL_EXSTYLE );
                    NativeMethods.SetWindowLong( interopHelper.Handle , NativeMethods.GWL_EXSTYLE , exStyle & ~(int) NativeMethods.ExtendedWindowStyles.WS_EX_DLGMODALFRAME );
                }
                else
                {
                    var exStyle = NativeMethods.GetWindowLong( interopHelper.Handle , NativeMethods.GWL_EXSTYLE );
                    NativeMethods.SetWindowLong( interopHelper.Handle , NativeMethods.GWL_EXSTYLE , exStyle | (int) NativeMethods.ExtendedWindowStyles.WS_EX_DLGMODALFRAME );
                }

                // Frame-style changes take effect only after SWP_FRAMECHANGED. The NOMOVE, NOSIZE
                // and NOZORDER flags make the zero position, size and handle arguments ignored.
                NativeMethods.SetWindowPos( interopHelper.Handle , IntPtr.Zero , 0 , 0 , 0 , 0 , (uint) ( NativeMethods.SetWindowPosFlags.SWP_NOMOVE | NativeMethods.SetWindowPosFlags.SWP_NOSIZE | NativeMethods.SetWindowPosFlags.SWP_NOZORDER | NativeMethods.SetWindowPosFlags.SWP_FRAMECHANGED ) );
            }
            else
            {
                if ( showIcon )
                {
                    // The small-icon handle sent here is whatever DefWindowProc returns for a
                    // WM_SETICON carrying a zero icon.
                    NativeMethods.SendMessage( interopHelper.Handle , NativeMethods.WM_SETICON , new IntPtr( NativeMethods.ICON_SMALL ) , NativeMethods.DefWindowProc( interopHelper.Handle , NativeMethods.WM_SETICON , new IntPtr( NativeMethods.ICON_SMALL ) , IntPtr.Zero ) );
                }
                else
                {
                    // A zero handle clears the small icon.
                    NativeMethods.SendMessage( interopHelper.Handle , NativeMethods.WM_SETICON , new IntPtr( NativeMethods.ICON_SMALL ) , IntPtr.Zero );
                }
            }
        }
    }
}
