/*
 * Matches Windows file-system objects by full path with an exact, case-sensitive string
 * comparison, so C:\A and c:\a differ. A null argument on either side is never equal.
 */
using System.Collections.Generic;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Comparers
{
    public class IWindowsFileSystemObjectIEqualityComparer : IEqualityComparer<IWindowsFileSystemObject>
    {
        public bool Equals(IWindowsFileSystemObject x, IWindowsFileSystemObject y)
        {
            if (x == null)
                return false;
            if (y == null)
                return false;
            return string.Equals(x.FullPath, y.FullPath);
        }

        public int GetHashCode(IWindowsFileSystemObject obj)
        {
            return obj.FullPath.GetHashCode();
        }
    }
}
