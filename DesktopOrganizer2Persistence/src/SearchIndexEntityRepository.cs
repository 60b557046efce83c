/*
 * Exposes the search index table as a generic repository of Entity objects; each method opens its
 * own connection through Database.SearchIndex and disposes it before returning. Reads build
 * WindowsFile objects with SearchIndexRow.ToFile, and writes cast the entity to WindowsFile and
 * map it back with ToRow, so any other Entity type fails the cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// The file search index seen as a whole; HasValues tells whether the PC has been indexed.
    /// Its entries are WindowsFile entities.
    /// </summary>
    public class SearchIndexEntityRepository : IRepository<Entity>
    {
        public Entity GetById(Guid id)
        {
            using (var db = Database.SearchIndex())
            {
                var row = db.Find<SearchIndexRow>(id);
                // Find gives null when no row has that key, and that null is passed on to the
                // caller.
                return row == null ? null : SearchIndexRow.ToFile(row);
            }
        }

        public IEnumerable<Entity> List()
        {
            using (var db = Database.SearchIndex())
            {
                // Both ToList calls run the query and the mapping before the using block disposes
                // the connection.
                return db.Table<SearchIndexRow>().ToList().Select(SearchIndexRow.ToFile).ToList();
            }
        }

        public bool HasValues()
        {
            using (var db = Database.SearchIndex())
            {
                // A single row is enough here, unlike SearchIndexRepository, which wants 10000.
                return db.Table<SearchIndexRow>().Count() > 0;
            }
        }

        public void Add(Entity entity)
        {
            using (var db = Database.SearchIndex())
            {
                // OR IGNORE skips an entity whose Id or FullPath is already stored instead of
                // throwing.
                db.Insert(ToRow((WindowsFile)entity), "OR IGNORE");
            }
        }

        public void Delete(Entity entity)
        {
            using (var db = Database.SearchIndex())
            {
                db.Delete<SearchIndexRow>(entity.Id);
            }
        }

        public void Edit(Entity entity)
        {
            using (var db = Database.SearchIndex())
            {
                db.Update(ToRow((WindowsFile)entity));
            }
        }

        private static SearchIndexRow ToRow(WindowsFile file) =>
            new SearchIndexRow { Id = file.Id, FullPath = file.FullPath, Name = file.Name };
    }
}
