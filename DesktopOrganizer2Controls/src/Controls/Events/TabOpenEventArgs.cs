using System;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Controls.Events
{
    /// <summary>
    /// Carries the tab to open.
    /// </summary>
    public class TabOpenEventArgs : EventArgs
    {
        public TabOpenEventArgs(ITab tab)
        {
            Tab = tab;
        }

        public ITab Tab { get; }
    }
}
