/*
 * Groups found files under their directory; the constructor makes FileNames an empty list, so a
 * new result holds no null.
 */
using System.Collections.Generic;
using DesktopOrganizer2.DataModels.Business;

namespace DesktopOrganizer2.DataModels.Dto
{
    public class SearchResultByDirectoryDto
    {
        public SearchResultByDirectoryDto()
        {
            FileNames = new List<WindowsFile>();
        }

        public string DirectoryName { get; set; }
        public IEnumerable<WindowsFile> FileNames { get; set; }
    }
}
