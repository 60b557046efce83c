using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Starts what a plain process start can't, such as a file with no program.
    /// </summary>
    public class SpecialStartProcess : ISpecialStartProcess
    {
        /// <summary>
        /// Opens Windows' "open with" choice for the file.
        /// </summary>
        public void LaunchOpenAs(string path)
        {
            ShellNativeMethods.Execute("openas", path);
        }
    }
}
