using DesktopOrganizer2.Interfaces;
using MahApps.Metro.IconPacks;
using System;
using System.Windows;

namespace DesktopOrganizer2.DataModels.Abstract
{
    /// <summary>
    /// This class holds the properties used to identify and manage the Tile objects
    /// </summary>
    public abstract class Tile : Entity, ITile
    {
        /// <summary>
        /// Only Title can be changed after construction; Description, visibility and icon are
        /// fixed.
        /// </summary>
        public Tile(Guid id, string title, string description, Visibility visible, PackIconModernKind icon) : base(id)
        {
            this.Title = title;
            this.Description = description;
            this.Visible = visible;
            this.Icon = icon;
        }


        public string Title { get; set; }


        /// <summary>
        /// Getter-only, so UI bindings to this value cannot write it back.
        /// </summary>
        public string Description { get; }


        public Visibility Visible { get; }


        public PackIconModernKind Icon { get; }
    }
}
