using DesktopOrganizer2.DataModels.Business;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>
    /// Used to search the index / database for custom querys
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICustomApplicationRepository<T> where T : DataModels.Abstract.Entity
    {
        /// <summary>
        /// File search query
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>results of the query</returns>
        Task<IEnumerable<WindowsFile>> SearchQuery(string query);

        /// <summary>
        /// Members without docs are implemented by the concrete repository.
        /// </summary>
        Task<bool> SearchIndexIsTooSmallToBeUsed();
        /// <summary>
        /// True when the index holds no entries at all.
        /// </summary>
        Task<bool> SearchIndexIsEmpty();
        /// <summary>
        /// Takes plain path strings to be added to the search index.
        /// </summary>
        Task AddSearchIndexEntries(IEnumerable<string> paths);
    }
}
