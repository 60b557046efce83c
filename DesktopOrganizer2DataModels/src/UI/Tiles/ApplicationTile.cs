using System;
using System.Windows;
using DesktopOrganizer2.DataModels.Abstract;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.DataModels.UI.Tiles
{
    /// <summary>
    /// A file or directory the user dropped on the start page; FullPath is what the tile starts.
    /// </summary>
    public class ApplicationTile : Tile
    {
        public ApplicationTile(Guid id, string name, string fullPath, string description)
            : base(id, name, description, Visibility.Visible, PackIconModernKind.Application)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
