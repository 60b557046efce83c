/*
 * Runs the repositories against files under a fresh temporary folder. It covers the application
 * repository's add, list, get and delete, the search index that
 * ApplicationIsDiscoveredEventHandler fills, and a search that ignores case. xUnit creates the
 * class once per test, so the constructor points XDG_CONFIG_HOME at a new folder for each test,
 * and Dispose restores the variable and removes the folder. The search test also swaps Ioc's
 * private resolver by reflection to supply native file operations, and clears it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.ApplicationDiscovery;
using DesktopOrganizer2.DDD.Handlers.ApplicationDiscovery;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.Persistence;
using SimpleInjector;
using Xunit;

namespace Desktop.Tech.Tests.Persistence
{
    /// <summary>
    /// The repositories against a temporary application-data folder (XDG_CONFIG_HOME under Mono).
    /// Not here: the root category (ApplicationCategory) and saved connections
    /// (ConnectionInfoAbstract) resolve from Ioc.resolver when constructed, and start-page tiles
    /// (ApplicationTile, a Tile) need WPF's PresentationCore. Search results (WindowsFile) take
    /// only the native file operations from it, which a container of their own provides.
    /// </summary>
    [Collection("ApplicationData")]
    public class PersistenceTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, so every test starts with empty storage.
        /// </summary>
        private readonly string _applicationData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public PersistenceTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _applicationData);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previous);
            // A test that writes nothing leaves no folder behind.
            if (Directory.Exists(_applicationData)) Directory.Delete(_applicationData, true);
        }

        [Fact]
        public void ApplicationsAreAddedListedAndDeleted()
        {
            var category = Guid.NewGuid();
            // Guid.Empty is the category that picks this application out of the list below.
            var favourite = new Application(Guid.NewGuid(), "Editor", @"c:\windows\notepad.exe", Guid.Empty);
            // Each add uses a new repository instance, so the listing below must come from what
            // was stored, not from one object's memory.
            new ApplicationRepository().Add(favourite);
            new ApplicationRepository().Add(new Application(Guid.NewGuid(), "Shell", @"c:\windows\explorer.exe", category));

            var repository = new ApplicationRepository();
            var stored = repository.List().Single(x => x.Category == Guid.Empty);
            Assert.Equal((favourite.Id, "Editor", @"c:\windows\notepad.exe"), (stored.Id, stored.Title, stored.ExecutionPath));
            Assert.Equal(2, repository.List().Count());

            // Deletes through the object returned by GetById. Only the application in the other
            // category should remain.
            repository.Delete(repository.GetById(favourite.Id));

            Assert.Equal(new[] { category }, new ApplicationRepository().List().Select(x => x.Category));
            // The database file sits in a DesktopOrganizer folder under the application-data
            // folder.
            Assert.True(File.Exists(Path.Combine(_applicationData, "DesktopOrganizer", "DesktopOrganizer.db")));
        }

        [Fact]
        public async Task DiscoveredPathsFillTheSearchIndexOnceEach()
        {
            var index = new SearchIndexRepository();
            var files = new SearchIndexEntityRepository();
            var handler = new ApplicationIsDiscoveredEventHandler(index);
            var firstBatch = Enumerable.Range(0, 5000).Select(x => @"c:\data\file" + x + ".txt").ToArray();
            Assert.True(await index.SearchIndexIsEmpty());
            Assert.False(files.HasValues());

            handler.Handle(new ApplicationIsDiscoveredEvent { Path = firstBatch, Number = firstBatch.Length });
            // The same 5000 paths a second time must not add entries again.
            handler.Handle(new ApplicationIsDiscoveredEvent { Path = firstBatch, Number = firstBatch.Length });

            Assert.False(await index.SearchIndexIsEmpty());
            Assert.True(files.HasValues());
            // 5000 distinct paths still count as too small. After 5000 more the index becomes
            // usable, so the test needs the threshold to lie between those amounts.
            Assert.True(await index.SearchIndexIsTooSmallToBeUsed());

            var secondBatch = Enumerable.Range(0, 5000).Select(x => @"c:\other\file" + x + ".txt").ToArray();
            handler.Handle(new ApplicationIsDiscoveredEvent { Path = secondBatch, Number = secondBatch.Length });
            Assert.False(await index.SearchIndexIsTooSmallToBeUsed());

            // The debug view deletes the index folder; the index starts again empty.
            Directory.Delete(Path.Combine(_applicationData, "DesktopOrganizer", "SearchIndex"), true);
            // With its folder gone, the index reports empty again.
            Assert.True(await index.SearchIndexIsEmpty());
        }

        [Fact]
        public async Task ASearchFindsAFileNamedInAnotherCase()
        {
            var resolver = typeof(Ioc).GetField("_resolver", BindingFlags.NonPublic | BindingFlags.Static);
            var container = new Container();
            container.Register<INativeFileOperations, NativeFileOperations>();
            resolver.SetValue(null, container);
            try
            {
                var index = new SearchIndexRepository();
                new ApplicationIsDiscoveredEventHandler(index).Handle(new ApplicationIsDiscoveredEvent { Path = new[] { @"c:\docs\README.txt", @"c:\docs
otes.txt" }, Number = 2 });

                // "ReadMe" differs in case from README.txt, and only that file is expected back.
                Assert.Equal(new[] { @"c:\docs\README.txt" }, (await index.SearchQuery("ReadMe")).Select(x => x.FullPath));
            }
            finally
            {
                resolver.SetValue(null, null);
            }
        }
    }
}
