/*
 * Stores start page tiles in the user data SQLite database, one ApplicationTileRow per tile. Every
 * method opens a connection and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesktopOrganizer2.DataModels.UI.Tiles;
using DesktopOrganizer2.Interfaces;
using SQLite;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// The files and folders the user dropped on the start page.
    /// </summary>
    public class ApplicationTileRepository : IRepository<ApplicationTile>
    {
        public ApplicationTile GetById(Guid id)
        {
            using (var db = Database.UserData())
            {
                var row = db.Find<ApplicationTileRow>(id);
                // ToTile does not accept null, so the missing row is checked here.
                return row == null ? null : ToTile(row);
            }
        }

        public IEnumerable<ApplicationTile> List()
        {
            using (var db = Database.UserData())
            {
                return db.Table<ApplicationTileRow>().ToList().Select(ToTile).ToList();
            }
        }

        public bool HasValues()
        {
            using (var db = Database.UserData())
            {
                // Count is sent to the database as a query, so no rows are loaded to answer it.
                return db.Table<ApplicationTileRow>().Count() > 0;
            }
        }

        public void Add(ApplicationTile entity)
        {
            using (var db = Database.UserData())
            {
                db.Insert(ToRow(entity));
            }
        }

        public void Delete(ApplicationTile entity)
        {
            using (var db = Database.UserData())
            {
                // Deleting an id that is not stored removes nothing and raises no error.
                db.Delete<ApplicationTileRow>(entity.Id);
            }
        }

        public void Edit(ApplicationTile entity)
        {
            using (var db = Database.UserData())
            {
                db.Update(ToRow(entity));
            }
        }

        /// <summary>
        /// Only the id, name, path and description are stored. The ApplicationTile constructor
        /// supplies Visible and the application icon again, so nothing else needs saving.
        /// </summary>
        private static ApplicationTile ToTile(ApplicationTileRow row) =>
            new ApplicationTile(row.Id, row.Name, row.FullPath, row.Description);

        /// <summary>
        /// The tile's Title goes into the Name column, which ToTile hands back as the constructor's
        /// name.
        /// </summary>
        private static ApplicationTileRow ToRow(ApplicationTile entity) =>
            new ApplicationTileRow { Id = entity.Id, Name = entity.Title, FullPath = entity.FullPath, Description = entity.Description };
    }

    [Table("ApplicationTile")]
    internal class ApplicationTileRow
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string FullPath { get; set; }

        public string Description { get; set; }
    }
}
