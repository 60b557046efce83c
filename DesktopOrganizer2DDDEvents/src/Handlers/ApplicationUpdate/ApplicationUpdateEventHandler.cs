/*
 * Checks the Squirrel update mirror in the background and downloads nothing. Only when the newest
 * offered release is above this assembly's file version does it raise a toast and an
 * ApplicationUpdateIsAvailableEvent.
 */
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DDD.Events.ApplicationUpdate;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using NuGet;
using Squirrel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Util;

namespace DesktopOrganizer2.DDD.Handlers.ApplicationUpdate
{
    public class ApplicationUpdateEventHandler : IHandler<ApplicationUpdateEvent>
    {
        public readonly ILanguage TextProvider;

        public ApplicationUpdateEventHandler()
        {
            // The language is captured once here, so text shown later follows the language that
            // was current at construction.
            TextProvider = LanguageProvider.CurrentLanguage;
        }

        public void Handle(ApplicationUpdateEvent raisedEvent)
        {
            // Check if we are in squirrel and then return 
            var pathSegments = Directory.GetCurrentDirectory().Split("\\".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries).ToList();
            // Uses the same parent-directory lookup of update.exe as
            // ApplicationCloseAndUpdateEventHandler; when the file is absent, nothing else runs.
            pathSegments.RemoveAt(pathSegments.Count -1);

            var updateExe = Path.Combine(string.Join("\\", pathSegments), "update.exe");

            if (!File.Exists(updateExe))
                return;

            Task.Run(async () =>
            {
                using (var updateMgr = new UpdateManager(ApplicationStrings.UpdateMirror))
                {
                    var updateResult = await updateMgr.CheckForUpdate().ConfigureAwait(false);

                    if (updateResult.ReleasesToApply.Any())
                    {
                        var orderedReleases = updateResult.ReleasesToApply.OrderByDescending(x => x.Version);

                         var currentVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                        // For example, with offered releases 3.0 and 4.0 and a file version of
                        // 3.5, 4.0 is highest and greater, so both events fire and VersionString
                        // is 4.0.
                        if (orderedReleases.First().Version > new SemanticVersion(currentVersion.FileVersion))
                        {
                            // These events are raised from a thread-pool thread, inside Task.Run
                            // after ConfigureAwait(false).
                            Domain.Raise(new ToasterNotificationEvent() { Text = TextProvider.StartUpdatingApp });
                            Domain.Raise(new ApplicationUpdateIsAvailableEvent() { VersionString = updateResult.ReleasesToApply.OrderBy(x => x.Version).Last().Version.ToString() });
                        }
                    }
                }
            });
        }
    }
}
