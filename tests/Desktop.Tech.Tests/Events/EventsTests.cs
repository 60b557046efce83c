/*
 * Calls domain event handlers directly rather than through Raise. It covers saving and deleting
 * configuration settings in a temporary config folder, Domain.Init finding handler classes, the
 * bootstrap handler passing a queued memory-mapped message on as a new-main-window event, and
 * parsing an scp directory listing into posix objects. Tests that touch settings point
 * XDG_CONFIG_HOME at a fresh temporary folder and restore the earlier value in finally. Tests that
 * listen on the bus register under their own owner id and announce its death at the end, so no
 * handler outlives its test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.BackgroundTask;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DDD.Handlers.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Handlers.Configuration;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using Xunit;

namespace Desktop.Tech.Tests.Events
{
    /// <summary>
    /// The domain bus and the application-data folder belong to the whole process, so these tests
    /// run one after another, in the collection of the other tests that move that folder.
    /// </summary>
    [Collection("ApplicationData")]
    public class EventsTests
    {
        [Fact]
        public void ChangedSettingsAreMergedIntoTheSavedOnesThenDeleted()
        {
            // A folder named by a new GUID has no settings file yet, so the saved settings start
            // empty.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            var owner = Guid.NewGuid();
            var completed = 0;
            // Counts completion events. Two change calls and one delete should raise it three
            // times.
            Domain.Register<ConfigurationSettingsChangedCompleted>(owner, e => completed++);
            try
            {
                // All three handler calls share one SaveSettings over one container, so each sees
                // what the earlier ones saved.
                var config = new ConfigurationContainer();
                var save = new SaveSettings(config);

                new ConfigurationSettingsChangedEventHandler(save).Handle(new ConfigurationSettingsChangedEvent
                {
                    settingChanged = new Dictionary<ConfigurationSettings, string> { { ConfigurationSettings.Language, "eng" }, { ConfigurationSettings.Email, "jane@mail.example" } }
                });
                // Changes only Language. Email from the first call must survive, which shows a
                // merge and not a replace.
                new ConfigurationSettingsChangedEventHandler(save).Handle(new ConfigurationSettingsChangedEvent
                {
                    settingChanged = new Dictionary<ConfigurationSettings, string> { { ConfigurationSettings.Language, "deu" } }
                });

                // Confirms the settings path lies under the temporary folder, so the user's real
                // settings file is left alone.
                Assert.StartsWith(folder, DesktopOrganizer2.DataModels.Registry.ApplicationStrings.GetApplicationUserSettingsPath());
                Assert.Equal("deu", config.SavedSettings[ConfigurationSettings.Language]);
                Assert.Equal("jane@mail.example", config.SavedSettings[ConfigurationSettings.Email]);

                // Deletes one key; the asserts below check that Email stays.
                new ConfigurationSettingsDeleteEventHandler(save).Handle(new ConfigurationSettingsDeleteEvent { Setting = ConfigurationSettings.Language });

                Assert.False(config.SavedSettings.ContainsKey(ConfigurationSettings.Language));
                Assert.Equal("jane@mail.example", config.SavedSettings[ConfigurationSettings.Email]);
                Assert.Equal(3, completed);
            }
            finally
            {
                Domain.AnnounceDeath(owner);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                // The folder exists only if a handler wrote the settings file.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnEmptySettingsFileReadsAsNoSettingsAndTakesNewOnes()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                // Writes a zero-length file, not a missing one, so reading must treat empty
                // content as no settings.
                Directory.CreateDirectory(DesktopOrganizer2.DataModels.Registry.ApplicationStrings.GetApplicationUserSettingsDirectory());
                File.WriteAllText(DesktopOrganizer2.DataModels.Registry.ApplicationStrings.GetApplicationUserSettingsPath(), "");
                var config = new ConfigurationContainer();

                Assert.Empty(config.SavedSettings);

                new ConfigurationSettingsChangedEventHandler(new SaveSettings(config)).Handle(new ConfigurationSettingsChangedEvent
                {
                    settingChanged = new Dictionary<ConfigurationSettings, string> { { ConfigurationSettings.Language, "eng" } }
                });

                Assert.Equal("eng", config.SavedSettings[ConfigurationSettings.Language]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                // No existence check is needed here, since the folder was created at the start of
                // the try.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void InitFindsTheHandlersAsTheContainerRegistersThem()
        {
            // Init fills Domain's private static list of handler types, which is read back by
            // reflection below.
            Domain.Init();

            var handlers = (List<Type>)typeof(Domain).GetField("_staticHandlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            Assert.Contains(typeof(ConfigurationSettingsChangedEventHandler), handlers);
            Assert.Contains(typeof(ConfigurationSettingsDeleteEventHandler), handlers);
            Assert.Contains(typeof(ApplicationBootstrapEventHandler), handlers);
            // SetupIoc registers each class under its first interface and needs one public constructor.
            Assert.All(handlers, handler =>
            {
                Assert.Equal(typeof(IHandler<>), handler.GetInterfaces().First().GetGenericTypeDefinition());
                Assert.Single(handler.GetConstructors());
            });
        }

        [Fact]
        public async Task SecondStartsMessageReachesTheRunningInstanceAsNewMainWindow()
        {
            var owner = Guid.NewGuid();
            var argument = new TaskCompletionSource<string>();
            // TrySetResult, so a second matching event cannot throw inside the handler.
            Domain.Register<ApplicationNewMainWindowEvent>(owner, e => argument.TrySetResult(e.Argument));
            try
            {
                // The bootstrap event is handled first, so a message queued afterwards has a
                // running receiver to reach the bus through.
                new ApplicationBootstrapEventHandler().Handle(new ApplicationBootstrapEvent());
                // The NewMainWindow title selects the event raised, and Content arrives as its
                // Argument.
                MemoryMapPump.QueueMessage(new MMFMessage { Title = "NewMainWindow", Content = "WindowsExplorerTab" });

                // Racing a ten-second delay makes the test fail rather than hang if the event
                // never comes.
                Assert.Same(argument.Task, await Task.WhenAny(argument.Task, Task.Delay(TimeSpan.FromSeconds(10))));
                Assert.Equal("WindowsExplorerTab", await argument.Task);
            }
            finally
            {
                Domain.AnnounceDeath(owner);
            }
        }

        [Fact]
        public void ScpListingBecomesFilesFoldersAndLinks()
        {
            var listing = new SCPParseListing(new PosixFilesystemFactory());
            var objects = new List<IPosixSystemObject>();

            // Each name is joined to the base path. The four lines cover the directory, file, link
            // and character-device type letters, a name containing a space, a link target after
            // "->", and a device line with two numbers where the size goes.
            listing.ParseListing("/home/jane", objects, new[]
            {
                "drwxr-xr-x  2 jane users    4096 2020-01-31 12:00:00.123456789 +0100 my docs",
                "-rw-r--r--  1 jane users     220 2020-01-31 12:00:00.000000000 +0100 .profile",
                "lrwxrwxrwx  1 jane users       7 2020-01-31 12:00:00.000000000 +0000 bin -> usr/bin",
                "crw-rw-rw-  1 root root     1, 3 2020-01-31 12:00:00.000000000 +0000 null"
            });

            Assert.Collection(objects,
                o => { Assert.IsType<PosixDirectory>(o); Assert.Equal("/home/jane/my docs", o.FullPath); },
                o => { Assert.Equal(220, Assert.IsType<PosixFile>(o).Size); Assert.Equal("/home/jane/.profile", o.FullPath); },
                o => { Assert.IsType<PosixSymbolicLink>(o); Assert.Equal("/home/jane/bin", o.FullPath); },
                o => { Assert.IsType<PosixCharacterDevice>(o); Assert.Equal("/home/jane/null", o.FullPath); });
            // The file's timestamp is 12:00 at +0100, which is 11:00 UTC; comparing in local time
            // means Date holds the local equivalent of the given offset.
            Assert.Equal(new DateTimeOffset(2020, 1, 31, 11, 0, 0, TimeSpan.Zero).LocalDateTime, ((PosixFile)objects[1]).Date);
        }
    }
}
