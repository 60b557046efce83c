using System;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Controls.Events
{
    /// <summary>
    /// Carries the tab to focus.
    /// </summary>
    public class TabFocusEventArgs : EventArgs
    {
        public TabFocusEventArgs(ITab tab)
        {
            Tab = tab;
        }

        public ITab Tab { get; }
    }
}
