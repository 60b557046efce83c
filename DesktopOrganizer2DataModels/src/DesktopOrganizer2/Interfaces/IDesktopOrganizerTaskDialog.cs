using System.Net;
using Amazon;
using DesktopOrganizer2.Dto;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>
    /// Dialogs owned by the main window: messages, credential prompts and the full task dialog.
    /// </summary>
    public interface IDesktopOrganizerTaskDialog
    {
        TaskDialogSimpleResult ShowMessage(string title, string mainInstruction, string content,
            string expandedInfo, string verificationText, string footerText, TaskDialogCommonButtons buttons,
            SystemTaskDialogIcon mainIcon, SystemTaskDialogIcon footerIcon);

        /// <summary>
        /// Without buttons and icon the message shows an OK button and no icon.
        /// </summary>
        TaskDialogSimpleResult ShowMessage(string messageText, string caption,
            TaskDialogCommonButtons buttons = TaskDialogCommonButtons.OK, SystemTaskDialogIcon icon = SystemTaskDialogIcon.None);

        TaskDialogSimpleResult ShowMessage(string messageText);

        /// <summary>
        /// Null when the user cancels the prompt.
        /// </summary>
        NetworkCredential GetCredentials(string server);

        S3VerifyUserResponse GetCredentials(RegionEndpoint endpoint);

        TaskDialogResult Show(TaskDialogOptions config);
    }
}
