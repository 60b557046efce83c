/*
 * Calls a native library function that writes a path into a caller-supplied buffer and returns
 * that text as a string.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace DesktopOrganizer2.DataModels.Util
{
    public class GetDataUnderCursor
    {
        [DllImport("Desktop.Tech.Register.KeyCheck.dll",EntryPoint = "GetPathUnderCursor", 
            CallingConvention = CallingConvention.Cdecl)]
        static extern void GetPathUnderCursor(StringBuilder output);
        public static string GetDirectoryUnderCursor()
        {
            // The capacity is the buffer size handed to the native side.
            StringBuilder builder = new StringBuilder(2048);
            GetPathUnderCursor(builder);
            return builder.ToString();
        }
    }
}
