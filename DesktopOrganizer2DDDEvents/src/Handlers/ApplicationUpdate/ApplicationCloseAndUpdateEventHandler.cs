/*
 * Updates the installed application in the background when update.exe sits in the parent of the
 * working directory. It checks the Squirrel update mirror, then downloads and applies the
 * releases. It then tells the user on the UI thread and exits the process. Errors surface as a log
 * entry and a MessageBoxEvent.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD.Events.ApplicationUpdate;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using log4net;
using NuGet;
using Splat;
using Squirrel;

namespace DesktopOrganizer2.DDD.Handlers.ApplicationUpdate
{
    public class ApplicationCloseAndUpdateEventHandler : IHandler<ApplicationCloseAndUpdateEvent>
    {
        readonly IDesktopOrganizerTaskDialog _taskDialog;

        public ApplicationCloseAndUpdateEventHandler(IDesktopOrganizerTaskDialog taskDialog)
        {
            _taskDialog = taskDialog;
        }

        public void Handle(ApplicationCloseAndUpdateEvent raisedEvent)
        {
            // Check if we are in squirrel and then return 
            var pathSegments = Directory.GetCurrentDirectory().Split("\\".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries).ToList();
            // Dropping the last segment gives the parent of the working directory. For example,
            // C:\Apps\Tool\app-1 becomes C:\Apps\Tool, and update.exe is looked for there.
            pathSegments.RemoveAt(pathSegments.Count - 1);

            var updateExe = Path.Combine(string.Join("\\", pathSegments), "update.exe");

            if (!File.Exists(updateExe))
                return;

            // Runs off the calling thread. A failure inside this task is logged and shown to the
            // user, since the caller never observes it.
            Task.Run(async () =>
            {
                try
                {
                    using (var updateMgr = new UpdateManager(ApplicationStrings.UpdateMirror))
                    {
                        // Registered before any update call, so the update library's Splat logging
                        // goes through a SplatLogger over this class's log4net logger.
                        Locator.CurrentMutable.Register(() => new SplatLogger(logger), typeof(Splat.ILogger));

                        Domain.Raise(new ApplicationIsUpdatingEvent());

                        // Check, download and apply must run in this order: the check yields
                        // ReleasesToApply and the result that ApplyReleases consumes.
                        var updateResult = await updateMgr.CheckForUpdate().ConfigureAwait(false);
                        await updateMgr.DownloadReleases(updateResult.ReleasesToApply);

                        await updateMgr.ApplyReleases(updateResult);

                        // ConfigureAwait(false) leaves this code on a thread-pool thread, so the
                        // dialog is marshaled to the UI thread. The process exits with code 0 once
                        // ShowMessage returns.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _taskDialog.ShowMessage(LanguageProvider.CurrentLanguage.TheChangesWillTakeEffectAfterRestart,
                                LanguageProvider.CurrentLanguage.WindowTitle, TaskDialogCommonButtons.Close);

                            System.Environment.Exit(0);
                        });
                    }
                }
                catch (System.Exception ex)
                {
                    logger.Error("Update failed", ex);
                    // Any exception from the check, the download, the apply or the dialog, which
                    // Invoke rethrows, lands here.
                    Domain.Raise(new MessageBoxEvent { Title = LanguageProvider.CurrentLanguage.Error, Message = ex.Message });
                }
            });
        }

        static readonly ILog logger = LogManager.GetLogger(typeof(ApplicationCloseAndUpdateEventHandler).FullName);
    }
}
