using System;
using System.IO;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// Gives the target of a shortcut (.lnk), through the Windows Script Host shell; any other
    /// file is its own target.
    /// </summary>
    public class ShortcutParser : IShortcutParser
    {
        public string ParseShortcut(string path)
        {
            if (!string.Equals(Path.GetExtension(path), ".lnk", StringComparison.OrdinalIgnoreCase))
                return path;

            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            return shell.CreateShortcut(path).TargetPath;
        }
    }
}
