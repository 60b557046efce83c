using System.Windows;
using DesktopOrganizer2.Enum;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.Dto
{
    /// <summary>
    /// What a task dialog shows: texts, the command buttons (their index is the result), the
    /// common buttons and the icon.
    /// </summary>
    public class TaskDialogOptions
    {
        public Window Owner { get; set; }

        public string Title { get; set; }

        public string MainInstruction { get; set; }

        public string Content { get; set; }

        public string ExpandedInfo { get; set; }

        public bool ExpandedByDefault { get; set; }

        public string VerificationText { get; set; }

        public string[] CommandButtons { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        public SystemTaskDialogIcon MainIcon { get; set; }
    }

    /// <summary>
    /// CommandButtonResult is the index of the chosen command button, null when another button
    /// closed the dialog.
    /// </summary>
    public class TaskDialogResult
    {
        public int? CommandButtonResult { get; set; }

        public bool? VerificationChecked { get; set; }
    }

    /// <summary>
    /// The keys typed into the S3 dialog; Valid and DisplayName are set once AWS accepted them.
    /// </summary>
    public class S3VerifyUserResponse : ViewModelBase
    {
        public string AccessKeyId { get; set; }

        public string Secret { get; set; }

        public string DisplayName { get; set; }

        public bool Valid { get; set; }
    }
}
