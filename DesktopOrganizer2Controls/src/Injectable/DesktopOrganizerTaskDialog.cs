/*
 * Implements IDesktopOrganizerTaskDialog by forwarding each call to the TaskDialog control, the
 * credentials prompt or the S3 connection dialog. Each call returns what that UI produced.
 */
using System.Net;
using System.Windows;
using Amazon;
using DesktopOrganizer2.Controls.AmazonS3Bucket;
using DesktopOrganizer2.Controls.Credentials;
using DesktopOrganizer2.Dto;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Injectable
{
    public class DesktopOrganizerTaskDialog : IDesktopOrganizerTaskDialog
    {
        public TaskDialogSimpleResult ShowMessage(string title, string mainInstruction, string content,
            string expandedInfo, string verificationText, string footerText, TaskDialogCommonButtons buttons,
            SystemTaskDialogIcon mainIcon, SystemTaskDialogIcon footerIcon)
        {
            // The owner is Application.Current.MainWindow, so these overloads need a running WPF
            // application and must be called on its UI thread.
            return Controls.TaskDialog.TaskDialog.ShowMessage(Application.Current.MainWindow, title, mainInstruction,
                content, expandedInfo, verificationText, footerText, buttons, mainIcon, footerIcon);
        }

        public TaskDialogSimpleResult ShowMessage(string messageText, string caption, TaskDialogCommonButtons buttons,
            SystemTaskDialogIcon icon)
        {
            return Controls.TaskDialog.TaskDialog.ShowMessage(Application.Current.MainWindow, messageText, caption,
                buttons, icon);
        }

        public TaskDialogSimpleResult ShowMessage(string messageText)
        {
            return Controls.TaskDialog.TaskDialog.ShowMessage(Application.Current.MainWindow, messageText);
        }

        public NetworkCredential GetCredentials(string server)
        {
            NetworkCredential credentials;
            CredentialsPrompt.GetCredentials(server, out credentials);
            return credentials;
        }

        public S3VerifyUserResponse GetCredentials(RegionEndpoint endpoint)
        {
            var result = new S3VerifyUserResponse();
            // The response object is handed to the dialog and returned after ShowDialog, which
            // blocks until the dialog closes. Whatever the dialog set on that object is what the
            // caller receives.
            var dialog = new S3ConnectionDialog(result, endpoint);
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// Prepare a task dialog for main window
        /// </summary>
        /// <param name="config">Dialog configuration</param>
        /// <returns>Output from dialog</returns>
        public TaskDialogResult Show(TaskDialogOptions config)
        {
            // Unlike the ShowMessage overloads, no owner window is passed here; config goes to
            // TaskDialog.Show unchanged.
            return Controls.TaskDialog.TaskDialog.Show(config);
        }
    }
}
