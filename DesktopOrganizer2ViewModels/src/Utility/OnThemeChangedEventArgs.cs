/*
 * Event data carrying the base theme and accent of a theme change; both can be reassigned after
 * construction.
 */
using System;
using MahApps.Metro;

namespace DesktopOrganizer2.ViewModels.Utility
{
    public class OnThemeChangedEventArgs : EventArgs
    {
        public OnThemeChangedEventArgs(AppTheme appTheme, Accent accent)
        {
            AppTheme = appTheme;
            Accent = accent;
        }

        public AppTheme AppTheme { get; set; }
        public Accent Accent { get; set; }
    }
}
