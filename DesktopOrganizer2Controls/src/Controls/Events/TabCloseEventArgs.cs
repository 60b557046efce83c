using System;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Controls.Events
{
    /// <summary>
    /// Carries the tab to close.
    /// </summary>
    public class TabCloseEventArgs : EventArgs
    {
        public TabCloseEventArgs(ITab tab)
        {
            Tab = tab;
        }

        public ITab Tab { get; }
    }
}
