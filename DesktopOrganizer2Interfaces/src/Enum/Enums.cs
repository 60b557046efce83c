using System;

namespace DesktopOrganizer2.Enum
{
    /// <summary>
    /// Keys of the user settings file; the names are what is stored. No member is -1, the
    /// "no setting" marker of the read-only setting values.
    /// </summary>
    public enum ConfigurationSettings
    {
        AccentColor,
        ConflictResolvementOption_IgnoreFileMoveFail,
        DeleteExceptionConfirmation,
        DeleteFileOrRecycle,
        Email,
        EmailAddress,
        EmailMarkedAsPaid,
        FileRemoveWithShell,
        FirstValidationKeyCheckDate,
        ForthValidationKeyCheckDate,
        HideLinkAndReload,
        IgnoreRemoteFileDeletionError,
        IgnoreRemoteFileUploadError,
        IsRegistered,
        Key,
        Language,
        PersistedLanguage,
        RememberThisAnswer,
        TabBackground,
        Theme,
        UploadExceptionConfirmation,
        UserEmail
    }

    public enum ConnectionOperationType
    {
        Content,
        Create,
        CreateDirectory,
        CreateFile,
        Delete,
        Deleting,
        DirectoryContents,
        DirectoryCreated,
        DirectoryDeleted,
        DirectoryListing,
        DirectoryOpened,
        Download,
        Downloading,
        DownloadingFile,
        Error,
        FileCreated,
        Get,
        List,
        ListDirectory,
        ListingServerInformation,
        MakeDirectory,
        Mkdir,
        NewFile,
        OperationError,
        Put,
        Touch,
        Upload,
        Uploading,
        UploadingFile
    }

    /// <summary>
    /// The view model produces ShowDrives and ShowDirectories; the views test the other names,
    /// which are the same values.
    /// </summary>
    public enum CurrentViewType
    {
        ShowDirectories = 0,
        Location = ShowDirectories,
        ShowDrives = 1,
        DriveView = ShowDrives,
        Drives = ShowDrives
    }

    /// <summary>
    /// In the order the tab metadata lists the tabs; the names are passed on the command line.
    /// </summary>
    public enum DesktopOrganizerTabType
    {
        Closeable,
        Permanent,
        virtualStartPageTab,
        virtualOptionsTab,
        virtualSearchAllFilesTab,
        newWindowTab,
        virtualApplicationsTab,
        virtualWindowsExplorerTab,
        virtualLicenseTab,
        virtualExitTab,
        virtualSCPandSFTPTab,
        virtualAccountManagementTab,
        virtualDebugTab,
        FeatureSuggestionTab,
        HeaderTab,
        CheckForUpdatesTab
    }

    /// <summary>
    /// The breadcrumb shows its path (Shows, IsShow, CrumbbedPath) or edits it (Edits, IsEdit).
    /// </summary>
    public enum DropDownTextboxState
    {
        Shows = 0,
        IsShow = Shows,
        CrumbbedPath = Shows,
        Edits = 1,
        IsEdit = Edits
    }

    /// <summary>
    /// Open is the resting state that the exits (Save, None, DoNothing) return to; Rename starts
    /// the edit that Edit stands for.
    /// </summary>
    public enum FileNextAction
    {
        Open = 0,
        Save = Open,
        None = Open,
        DoNothing = Open,
        Edit = 1,
        Rename = Edit,
        Launch = 2,
        Focusing = 3
    }

    public enum FocusState
    {
        Undefined,
        ListView,
        TreeViewFocused
    }

    public enum OptionType
    {
        String,
        Account,
        FileProcessing,
        Registration
    }

    public enum PosixFileSystemObjectType
    {
        File,
        Directory,
        SymbolicLink,
        BlockDevice,
        CharacterDevice,
        NamedPipe,
        Socket
    }

    /// <summary>
    /// Two views speak to two switches with their own names: the transfer tab's
    /// (NotSelected, SelectableFolders, SelectableFiles) and the explorer's (Selected,
    /// Unselected, Section). The names the views pass share the values of the case they mean.
    /// Pressed is none of them.
    /// </summary>
    public enum SelectedState
    {
        NotSelected = 0,
        Toggled = NotSelected,
        Section = NotSelected,
        Location = Section,
        Directory = Location,
        SelectableFolders = 1,
        Selected = SelectableFolders,
        File = Selected,
        SelectableFiles = 2,
        None = SelectableFiles,
        Unselected = SelectableFiles,
        Drive = Unselected,
        Pressed = 3
    }

    public enum SSHLoginMethod
    {
        Password = 0,
        KeyFile = 1
    }

    public enum SystemTaskDialogIcon
    {
        None,
        Information,
        Warning,
        Error,
        Question,
        Shield
    }

    public enum TabBackground
    {
        Desk,
        Women
    }

    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        OK = 1,
        Ok = OK,
        Yes = 2,
        No = 4,
        YesNo = Yes | No,
        Cancel = 8,
        Retry = 16,
        Close = 32
    }

    public enum TaskDialogSimpleResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel,
        Retry,
        Close,
        Abort
    }

    public enum TransferFocus
    {
        Local = 0,
        Remote = 1
    }

    public enum WindowsFileSystemObjectType
    {
        File,
        Directory,
        SymbolicLink,
        LocalDrive,
        CdDrive,
        RemovableDrive,
        NetworkShare,
        DoesNotExist
    }
}
