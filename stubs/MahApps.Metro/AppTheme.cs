// Stand-in for MahApps.Metro: the base theme (one light theme; the window colours are the system's).
namespace MahApps.Metro
{
    public class AppTheme
    {
        public AppTheme(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
