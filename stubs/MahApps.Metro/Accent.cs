// Stand-in for MahApps.Metro: a named accent colour and the brushes it puts in the application's resources.
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public class Accent
    {
        public Accent(string name, Color color)
        {
            Name = name;
            Resources = new ResourceDictionary
            {
                ["AccentColorBrush"] = Frozen(color),
                ["AccentColorBrush3"] = Frozen(Color.FromArgb(0x66, color.R, color.G, color.B)),
                ["AccentBorderColorBrush"] = Frozen(color)
            };
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }

        private static Brush Frozen(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
