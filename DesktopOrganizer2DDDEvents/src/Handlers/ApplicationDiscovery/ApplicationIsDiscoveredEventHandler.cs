/*
 * Turns each discovery event into one call on the injected repository, passing the event's Path
 * and waiting for the task it returns.
 */
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Handlers.ApplicationDiscovery
{
    /// <summary>
    /// Adds each batch of files found on this computer to the search index.
    /// </summary>
    public class ApplicationIsDiscoveredEventHandler : IHandler<ApplicationIsDiscoveredEvent>
    {
        private readonly ICustomApplicationRepository<WindowsFile> _searchIndex;

        public ApplicationIsDiscoveredEventHandler(ICustomApplicationRepository<WindowsFile> searchIndex)
        {
            _searchIndex = searchIndex;
        }

        public void Handle(ApplicationIsDiscoveredEvent raisedEvent)
        {
            // Wait holds the raising thread until the entries are stored, and a failure comes back
            // wrapped in an AggregateException.
            _searchIndex.AddSearchIndexEntries(raisedEvent.Path).Wait();
        }
    }
}
