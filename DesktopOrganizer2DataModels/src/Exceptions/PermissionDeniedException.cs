/*
 * Exception that keeps the path for which access was denied, readable through Path.
 */
using System;

namespace DesktopOrganizer2.DataModels.Exceptions
{
    public class PermissionDeniedException : Exception
    {
        public PermissionDeniedException(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
