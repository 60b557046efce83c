/*
 * Carries the paths being dragged together with the connection they belong to.
 */
using System.Collections.Generic;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Dto
{
    public class DragDropDto
    {
        public IConnectionInfo ConnectionInfo { get; set; }
        public IEnumerable<string> Items { get; set; }
    }
}
