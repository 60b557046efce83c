/*
 * Keeps Application entities in the user data SQLite database, one ApplicationRow each. Every
 * method opens its own connection and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;
using SQLite;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// Launchable applications; Category holds the owning category's id (Guid.Empty for the
    /// favourites at the top level).
    /// </summary>
    public class ApplicationRepository : IRepository<Application>
    {
        public Application GetById(Guid id)
        {
            using (var db = Database.UserData())
            {
                // sqlite-net's Find returns null for an unknown id, and ToApplication passes that
                // null on.
                return ToApplication(db.Find<ApplicationRow>(id));
            }
        }

        public IEnumerable<Application> List()
        {
            using (var db = Database.UserData())
            {
                // The first ToList runs the query while the connection is open. The second makes
                // the result a list before the using block closes the connection.
                return db.Table<ApplicationRow>().ToList().Select(ToApplication).ToList();
            }
        }

        public bool HasValues()
        {
            using (var db = Database.UserData())
            {
                return db.Table<ApplicationRow>().Count() > 0;
            }
        }

        public void Add(Application entity)
        {
            using (var db = Database.UserData())
            {
                // Insert does not replace a row: adding an id that is already stored breaks the
                // primary key and throws.
                db.Insert(ToRow(entity));
            }
        }

        public void Delete(Application entity)
        {
            using (var db = Database.UserData())
            {
                db.Delete<ApplicationRow>(entity.Id);
            }
        }

        public void Edit(Application entity)
        {
            using (var db = Database.UserData())
            {
                // Update matches rows by primary key. An id that is not stored changes no row and
                // is not added.
                db.Update(ToRow(entity));
            }
        }

        /// <summary>
        /// It is internal so that the category repository can build its applications from rows.
        /// </summary>
        internal static Application ToApplication(ApplicationRow row) =>
            row == null ? null : new Application(row.Id, row.Title, row.ExecutionPath, row.Category);

        private static ApplicationRow ToRow(Application entity) =>
            new ApplicationRow { Id = entity.Id, Title = entity.Title, ExecutionPath = entity.ExecutionPath, Category = entity.Category };
    }

    [Table("Application")]
    internal class ApplicationRow
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public string Title { get; set; }

        public string ExecutionPath { get; set; }

        [Indexed]
        public Guid Category { get; set; }
    }
}
