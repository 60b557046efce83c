using System;
using System.Windows;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Interfaces;
using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.DataModels.UI.Tiles
{
    /// <summary>
    /// A tile that stands for a type: a tab to open or a language to choose. The view hands Type
    /// on through the tile's Tag.
    /// </summary>
    public class TypeTile : Tile, ITileWithType
    {
        public TypeTile(Guid id, string title, string description, Visibility visible, PackIconModernKind icon,
            PackIconModernKind secondIcon, Type type) : base(id, title, description, visible, icon)
        {
            SecondIcon = secondIcon;
            Type = type;
        }

        public PackIconModernKind SecondIcon { get; }

        public Type Type { get; }
    }
}
