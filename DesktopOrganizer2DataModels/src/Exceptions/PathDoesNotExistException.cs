/*
 * Exception that keeps the path that did not exist, readable through Path.
 */
using System;

namespace DesktopOrganizer2.DataModels.Exceptions
{
    public class PathDoesNotExistException : Exception
    {
        public PathDoesNotExistException(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
