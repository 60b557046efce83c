using System;
using System.IO;
using DesktopOrganizer2.DataModels.Registry;
using SQLite;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// Opens the SQLite databases under the user's application data folder. Each call opens a new
    /// connection that the caller disposes, so no file stays locked between calls (the debug view
    /// deletes the search index folder while the program runs).
    /// </summary>
    internal static class Database
    {
        /// <summary>
        /// Applications, categories, start-page tiles and saved connections.
        /// </summary>
        internal static SQLiteConnection UserData()
        {
            var db = Open(ApplicationStrings.GetApplicationUserSettingsDirectory(), "DesktopOrganizer.db");
            db.CreateTables<ApplicationRow, ApplicationCategoryRow, ApplicationTileRow, ConnectionRow>();
            return db;
        }

        /// <summary>
        /// The file search index, in the SearchIndex folder that the debug view deletes.
        /// </summary>
        internal static SQLiteConnection SearchIndex()
        {
            var db = Open(Path.Combine(ApplicationStrings.GetApplicationUserSettingsDirectory(), "SearchIndex"), "SearchIndex.db");
            db.CreateTable<SearchIndexRow>();
            return db;
        }

        private static SQLiteConnection Open(string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            // Discovered paths arrive in parallel batches, so a writer waits for the one before.
            return new SQLiteConnection(Path.Combine(folder, fileName)) { BusyTimeout = TimeSpan.FromSeconds(30) };
        }
    }
}
