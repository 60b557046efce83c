using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;
using SQLite;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// The file search index: one row per discovered path, searched by file name.
    /// </summary>
    public class SearchIndexRepository : ICustomApplicationRepository<WindowsFile>
    {
        /// <summary>
        /// Fewer entries than one batch of discovered paths (ExplorePc flushes more than 10000 at
        /// a time) means the PC has not been indexed yet.
        /// </summary>
        private const int MinimumUsableEntries = 10000;

        /// <summary>
        /// Files whose name contains the query, case-insensitively: both sides go through
        /// SQLite's lower(), the query as a parameter.
        /// </summary>
        public Task<IEnumerable<WindowsFile>> SearchQuery(string query)
        {
            return Task.Run(() =>
            {
                using (var db = Database.SearchIndex())
                {
                    IEnumerable<WindowsFile> result = db.Table<SearchIndexRow>().Where(x => x.Name.ToLower().Contains(query.ToLower())).ToList()
                        .Select(SearchIndexRow.ToFile).ToList();
                    return result;
                }
            });
        }

        public Task<bool> SearchIndexIsTooSmallToBeUsed()
        {
            return Task.Run(() =>
            {
                using (var db = Database.SearchIndex())
                {
                    return db.Table<SearchIndexRow>().Count() < MinimumUsableEntries;
                }
            });
        }

        public Task<bool> SearchIndexIsEmpty()
        {
            return Task.Run(() =>
            {
                using (var db = Database.SearchIndex())
                {
                    return db.Table<SearchIndexRow>().Count() == 0;
                }
            });
        }

        /// <summary>
        /// Adds the paths in one transaction; a path already in the index is kept as it is.
        /// </summary>
        public Task AddSearchIndexEntries(IEnumerable<string> paths)
        {
            return Task.Run(() =>
            {
                using (var db = Database.SearchIndex())
                {
                    db.InsertAll(paths.Select(SearchIndexRow.FromPath), "OR IGNORE");
                }
            });
        }
    }

    [Table("SearchIndex")]
    internal class SearchIndexRow
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        [Unique]
        public string FullPath { get; set; }

        /// <summary>
        /// The last part of the path, as WindowsFile names it.
        /// </summary>
        [Indexed]
        public string Name { get; set; }

        internal static SearchIndexRow FromPath(string path) =>
            new SearchIndexRow { Id = Guid.NewGuid(), FullPath = path, Name = path.GetDirectoryLastName() };

        internal static WindowsFile ToFile(SearchIndexRow row) => new WindowsFile(row.Id, row.FullPath);
    }
}
