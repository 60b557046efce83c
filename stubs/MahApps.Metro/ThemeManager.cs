// Stand-in for MahApps.Metro: the accents on offer and the one in use, whose brushes are written into
// the application's resources (Styles/Colors.xaml holds the default, "Blue").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public static class ThemeManager
    {
        private static readonly List<Accent> AccentList = new List<Accent>
        {
            new Accent("Red", Color.FromRgb(0xD3, 0x2F, 0x2F)),
            new Accent("Green", Color.FromRgb(0x38, 0x8E, 0x3C)),
            new Accent("Blue", Color.FromRgb(0x19, 0x76, 0xD2)),
            new Accent("Purple", Color.FromRgb(0x7B, 0x1F, 0xA2)),
            new Accent("Orange", Color.FromRgb(0xF5, 0x7C, 0x00)),
            new Accent("Teal", Color.FromRgb(0x00, 0x79, 0x6B)),
            new Accent("Cyan", Color.FromRgb(0x00, 0x97, 0xA7)),
            new Accent("Pink", Color.FromRgb(0xC2, 0x18, 0x5B)),
            new Accent("Brown", Color.FromRgb(0x5D, 0x40, 0x37)),
            new Accent("Steel", Color.FromRgb(0x54, 0x6E, 0x7A))
        };

        private static AppTheme _theme = new AppTheme("BaseLight");
        private static Accent _accent = GetAccent("Blue");

        public static IEnumerable<Accent> Accents => AccentList;

        /// <summary>The accent of that name, or null when there is none.</summary>
        public static Accent GetAccent(string accentName)
        {
            return AccentList.FirstOrDefault(a => string.Equals(a.Name, accentName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The theme and accent in use; the application's, shared by all its windows.</summary>
        public static Tuple<AppTheme, Accent> DetectAppStyle(Window window)
        {
            return Tuple.Create(_theme, _accent);
        }

        /// <summary>Writes the accent's brushes into the application's resources, over the default ones.</summary>
        public static void ChangeAppStyle(Window window, Accent newAccent, AppTheme newTheme)
        {
            foreach (var key in newAccent.Resources.Keys)
            {
                Application.Current.Resources[key] = newAccent.Resources[key];
            }

            _accent = newAccent;
            _theme = newTheme;
        }
    }
}
