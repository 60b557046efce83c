using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.I18N.Languages
{
    /// <summary>
    /// I18N for English.
    /// </summary>
    public class English : ILanguage
    {
        #region ILanguage Members
        /// <summary>
        /// ISO 639-2 Code.
        /// </summary>
        public string iso3Code
        {
            // The three-letter ISO 639-2 code, not the two-letter ISO 639-1 one. Keep it lower
            // case and unchanged, because it identifies this language apart from its display name,
            // which differs per language.
            get { return "eng"; }
        }

        /// <summary>
        /// Window title.
        /// </summary>
        public string WindowTitle
        {
            // The short title is the same in every language, so changing it here without changing
            // the other language classes makes the title differ by language.
            get { return "Desktop.Tech"; }
        }

        /// <summary>
        /// Aplication menu: Exit.
        /// </summary>
        public string WindowExitMenu
        {
            get { return "Exit"; }
        }

        /// <summary>
        /// Aplication menu: About.
        /// </summary>
        public string WindowAboutMenu
        {
            get { return "About"; }
        }

        /// <summary>
        /// Tab: Start page.
        /// </summary>
        public string StartPageTabTitle
        {
            get { return "Welcome!"; }
        }

        /// <summary>
        /// Tab: Options.
        /// </summary>
        public string OptionsTabTitle
        {
            get { return "Options"; }
        }

        /// <summary>
        /// Tab: Search for all file in the system.
        /// </summary>
        public string SearchAllFilesTabTitle
        {
            get { return "Search your files"; }
        }

        /// <summary>
        /// Tab: Find all the applications and external links.
        /// </summary>
        public string ApplicationsTabTitle
        {
            get { return "Favorite applications"; }
        }

        /// <summary>
        /// Tab: Default Windows explorer.
        /// </summary>
        public string WindowsExplorerTabTitle
        {
            get { return "Explorer"; }
        }

        /// <summary>
        /// Drives.
        /// </summary>
        public string Drives
        {
            get { return "Drives"; }
        }

        /// <summary>
        /// User has a license.
        /// </summary>
        public string UserIsRegistered
        {
            get { return "User is registered?"; }
        }

        /// <summary>
        /// User's email address.
        /// </summary>
        public string UserEmail
        {
            get { return "Email address"; }
        }

        /// <summary>
        /// Caption for legal information.
        /// </summary>
        public string LicenseInfoTitle
        {
            get { return "Legal information"; }
        }

        /// <summary>
        /// Title for the start menu shells section.
        /// </summary>
        public string ShellsTitle
        {
            get { return "Shells"; }
        }

        /// <summary>
        /// Title for the start menu's browseable pc section.
        /// </summary>
        public string ExplorePcTitle
        {
            get { return "Explore this PC"; }
        }

        /// <summary>
        /// Title for the start menu's section accents.
        /// </summary>
        public string AccentTitle
        {
            get { return "Accent"; }
        }

        /// <summary>
        /// The name of the language in its own language.
        /// </summary>
        public string LanguageLocalName
        {
            // This is written in the language itself, not in the current UI language, so a user
            // can find their language in the list even when the UI is in a language they cannot
            // read.
            get { return "English"; }
        }

        /// <summary>
        /// Message you see when you save an invalik email adress.
        /// </summary>
        public string InvalidEmailAddress
        {
            get { return "This is not a valid email address"; }
        }

        /// <summary>
        /// Label for an action button, so keep it short. The Russian text is noticeably longer, so
        /// the button layout has to fit both.
        /// </summary>
        public string CheckLicense
        {
            get { return "Check license"; }
        }

        public string Continue
        {
            get { return "Continue"; }
        }

        public string BuyLicense
        {
            get { return "Buy license"; }
        }

        /// <summary>
        /// This is prompt text for the email field, not a validation message. InvalidEmailAddress
        /// covers the failure case.
        /// </summary>
        public string CheckEmailAddress
        {
            get { return "Enter your email address here"; }
        }

        public string StartTypingToSearch
        {
            // The trailing " ..." is part of the placeholder. Keep the same shape in every
            // language so the search box hint looks alike.
            get { return "Start typing to search ..."; }
        }

        /// <summary>
        /// This message is shown when the program is unable to list the content of your files.
        /// </summary>
        public string ExceptionWhileAccessingFilePleaseCheckPermissions
        {
            // This is a full sentence ending in a period, shown on its own in an error message, so
            // do not append further punctuation where it is used.
            get { return "Error while accessing the directory. Please check your file permissions."; }
        }

        /// <summary>
        /// Show user a button where he may initiate indexing of the PC.
        /// </summary>
        public string StartIndexingPc
        {
            // This is the label of the button that starts indexing, so keep it phrased as an
            // action.
            get { return "Start indexing the PC"; }
        }

        /// <summary>
        /// App is downloading an update.
        /// </summary>
        public string StartUpdatingApp
        {
            // The member name speaks of updating, but the text only announces that an update is
            // available. Screens use this wording as a notice, not as a progress status.
            get { return "New update is available!"; }
        }

        #region File/Directory actions.
        /// <summary>
        /// The trailing " ..." marks context-menu entries that open a further dialog. Open with and
        /// Run as follow the same pattern, and the Russian entries keep it.
        /// </summary>
        public string Properties
        {
            get { return "Properties ..."; }
        }

        public string OpenWith
        {
            get { return "Open with ..."; }
        }

        public string RunAs
        {
            get { return "Run as ..."; }
        }
        #endregion
        #region Register.xaml
        /// <summary>
        /// This is shown once registration has completed, so it must stay a past-tense success
        /// statement.
        /// </summary>
        public string RegistrationSuccessful
        {
            get { return "Registration ended succesfully!"; }
        }
        #endregion

        /// <summary>
        /// Default title of a new directory.
        /// </summary>
        public string NewDirectory
        {
            // This is used as the default name of a newly created directory. Keep it free of
            // characters Windows forbids in file names, such as \ / : * ? " < > |, or creating the
            // folder with this name fails.
            get { return "New Directory"; }
        }

        /// <summary>
        /// Default type of a directory or drive, to display in Explorer.xaml.
        /// </summary>
        public string Directory
        {
            get { return "Directory"; }
        }

        /// <summary>
        /// New (verb!)
        /// </summary>
        public string New
        {
            // The summary calls this a verb, but the English text "New" is also an adjective. The
            // Russian text uses the adjective form, so the two languages can read differently in a
            // menu.
            get { return "New"; }
        }
        #region File types.
        public string TextFile
        {
            // This is used for the new-file type label. The English text is written as one word.
            get { return "Textfile"; }
        }
        #endregion

        #region FileSystemElement types.
        /// <summary>
        /// FileSystemElement type.
        /// </summary>
        public string FileSystemType
        {
            // This is the column or field heading for an element's type. The entries below are the
            // values shown under it.
            get { return "Type"; }
        }

        /// <summary>
        /// FileSystemElement unknown.
        /// </summary>
        public string Unknown
        {
            get { return "Unknown"; }
        }

        /// <summary>
        /// Windows symbolic Link.
        /// </summary>
        public string Junction
        {
            // The member is named Junction, but the text shown is "Symbolic link". The separate
            // SymbolicLink member below covers Unix links with nearly the same wording, differing
            // only in case.
            get { return "Symbolic link"; }
        }

        /// <summary>
        /// FileSystemElement is a file.
        /// </summary>
        public string File
        {
            get { return "File"; }
        }

        /// <summary>
        /// Standard drive.
        /// </summary>
        public string Drive
        {
            get { return "Drive"; }
        }

        /// <summary>
        /// CD-ROM.
        /// </summary>
        public string CdRom
        {
            // This is shown for optical drives of both kinds, so it names CD-ROM and DVD together.
            get { return "CD-ROM / DVD"; }
        }

        /// <summary>
        /// Netword share / drive such as WebDAV or SMB.
        /// </summary>
        public string NetworkShare
        {
            // The English text is written as one word. The summary covers shares such as WebDAV or
            // SMB mapped as drives.
            get { return "Networkdrive"; }
        }

        /// <summary>
        /// A drive which you may physically remove such as USB Sticks, SD Card Readers.
        /// </summary>
        public string RemoveableDrive
        {
            get { return "Removeable drive"; }
        }
        #endregion

        #region Application menus and shortcuts.
        /// <summary>
        /// Browse in the history back.
        /// </summary>
        public string Back
        {
            get { return "Back"; }
        }

        /// <summary>
        /// Navigate to starter directory in the tree.
        /// </summary>
        public string LevelUp
        {
            // The summary speaks of the starter directory, but the label promises one level up.
            // Keep the label matched to what the navigation command does.
            get { return "To upper level"; }

        }

        /// <summary>
        /// In case of remote filesystem: Reconnect to the remote server and refresh.
        /// </summary>
        public string Sync
        {
            // This label is also used for reconnecting to a remote server and refreshing, per the
            // summary, not only for local refresh.
            get { return "Syncronize"; }

        }

        /// <summary>
        /// Regular cut / copy and paste shortcuts.
        /// </summary>
        public string Cut
        {
            get { return "Cut"; }

        }

        public string Copy
        {
            get { return "Copy"; }

        }

        public string Paste
        {
            get { return "Paste"; }

        }

        /// <summary>
        /// This is a single-line property, unlike its neighbours, but it behaves the same way and
        /// returns a constant string.
        /// </summary>
        public string Delete { get { return "Delete"; } }


        /// <summary>
        /// Navigate to the default directory.
        /// </summary>
        public string Home { get { return "Home"; } }

        /// <summary>
        /// Your Desktop.Tech licence.
        /// </summary>
        public string Registration { get { return "Registration"; } }

        /// <summary>
        /// Menu in the start tab where you may change the GUIs language.
        /// </summary>
        public string Language { get { return "Language"; } }

        /// <summary>
        /// Change the accent color.
        /// </summary>
        public string Accents { get { return "Accents"; } }

        /// <summary>
        /// Open a new window.
        /// </summary>
        public string NewWindow { get { return "New window"; } }

        /// <summary>
        /// Rename file system element (windows style).
        /// </summary>
        public string Rename { get { return "Rename"; } }

        /// <summary>
        /// Open a file or directory in the new window.
        /// </summary>
        public string OpenInNewWindow { get { return "Open in new window"; } }

        #endregion

        /// <summary>
        /// When copying or cutting Desktop.Tech checks if the source directory is the same as the target.
        /// </summary>
        public string TargetAndSourceDirectoryCannotBeTheSame
        {
            // This is shown when a copy or cut targets its own source directory. It is a full
            // sentence ending with a period.
            get { return "The source and target directory cannot be the same."; }
        }

        /// <summary>
        /// When deleting filesystem elements this message is shown. You may then decide to move the deleted item into the trash or to delete the file / folder permanently.
        /// </summary>
        public string WindowsTrashOrPermanentDelete
        {
            // The question offers two choices, permanent delete or trash bin. The dialog's buttons
            // are expected to use the TrashBin, Delete and Cancel texts, and the wording should
            // stay consistent with them.
            get { return "Do you wish to permanently delete these files / directories or to move them to the trash bin?"; }
        }

        /// <summary>
        /// Windows trash bin called the recycle bin wastebasket by Microsoft.
        /// </summary>
        public string TrashBin
        {
            get { return "Trash bin"; }
        }


        /// <summary>
        /// This is a generic cancel button, shared by several dialogs, including the delete choice
        /// together with RememberThisChoice.
        /// </summary>
        public string Cancel
        {
            get { return "Cancel"; }
        }

        public string RememberThisChoice
        {
            get { return "Remember this choice"; }
        }

        public string AreYouSureYouWantToDeleteThisOption
        {
            get { return "Are you sure that you want to delete this option?"; }
        }

        public string Security { get { return "Security"; } }

        public string Shortcuts { get { return "Shortcuts"; } }

        /// <summary>
        /// This is a full sentence shown after a setting that only applies on the next start.
        /// </summary>
        public string TheChangesWillTakeEffectAfterRestart { get { return "The changes will have effect after the restart of the application."; } }

        public string FileDoesNotExist { get { return "The file does not exist."; } }

        public string None { get { return "None"; } }

        /// <summary>
        /// Start.xaml: Where you select the source and target of a file transfer operation.
        /// </summary>
        public string DataTransferWithCloud { get { return "File transfer"; } }

        /// <summary>
        /// Root directory of a webDAV (remote) directory or an SFTP (remote) directory.
        /// </summary>
        public string Root { get { return "Root"; } }

        /// <summary>
        /// The member name mentions name, host and password, but the text lists hostname, username
        /// and password. All three are required fields for a connection.
        /// </summary>
        public string NameHostAndOrPasswordAreNotFilledIn
        {
            get { return "The hostname, username and / or password are not filled in."; }
        }

        /// <summary>
        /// This is a shorter sibling of SettingUpConnectionFailed. In English the two read
        /// differently, so callers can tell them apart.
        /// </summary>
        public string ConnectionFailed
        {
            get { return "Could not establish connection"; }
        }

        /// <summary>
        /// "User accounts" (usernames and passwords).
        /// </summary>
        public string UserAccounts
        {
            get { return "User accounts"; }
        }

        /// <summary>
        /// "Username"
        /// </summary>
        public string Username { get { return "Username"; } }


        /// <summary>
        /// "Password"
        /// </summary>
        public string Password { get { return "Password"; } }


        /// <summary>
        /// "Hostname"
        /// </summary>
        public string Hostname { get { return "Hostname"; } }


        /// <summary>
        /// "Test"
        /// </summary>
        public string Test { get { return "Test"; } }


        /// <summary>
        /// OK popup/dialog buttons.
        /// </summary>
        public string OK { get { return "OK"; } }


        /// <summary>
        /// Generic "save" button.
        /// </summary>
        public string Save { get { return "Save"; } }


        /// <summary>
        /// Generic "close" button.
        /// </summary>
        public string Close { get { return "Close"; } }


        /// <summary>
        /// Web port (not ip port)
        /// </summary>
        public string Port { get { return "Port"; } }


        /// <summary>
        /// Error message: Value must be a number, usually
        /// </summary>
        public string ValueMustBeANumber { get { return "The value entered must be a number"; } }


        /// <summary>
        /// Encryption fingerprint verification.
        /// </summary>
        public string ServerFingerprintsDoNotMatch { get { return "The fingerprints of the server do not match with the saved fingerprint of this server."; } }


        // Window title
        /// <summary>
        /// Window title.
        /// </summary>
        public string WindowMainTitle { get { return "Desktop.Tech - Don't be boring!"; } }


        /// <summary>
        /// Start.xaml: "Current operation" is the header of the column of the current operation in the file transfer form.
        /// </summary>
        public string CurrentOperations { get { return "Current Operation"; } }


        /// <summary>
        /// Progress (%) of a file transfer operation.
        /// </summary>
        public string Progress { get { return "Progress"; } }


        /// <summary>
        /// Local and remote directory listing.
        /// </summary>
        public string DirectoryListing { get { return "Directory contents"; } }


        /// <summary>
        /// Upload.
        /// </summary>
        public string Upload { get { return "Upload"; } }


        /// <summary>
        /// Download.
        /// </summary>
        public string Download { get { return "Download"; } }


        /// <summary>
        /// "This, or that" (first or second condition).
        /// </summary>
        public string Or { get { return "Or"; } }


        /// <summary>
        /// "Error"
        /// </summary>
        public string Error { get { return "Error"; } }


        /// <summary>
        /// "Filter"
        /// </summary>
        public string Filter { get { return "Filter"; } }


        /// <summary>
        /// "Search"
        /// </summary>
        public string Search { get { return "Search"; } }


        /// <summary>
        /// "Please close the (opened, remote) directory first."
        /// </summary>
        public string PleaseCloseExistingConnectionFirst { get { return "Please close existing connection first."; } }


        /// <summary>
        /// "Do not show this message again?" checkbox
        /// </summary>
        public string DontShowAgain { get { return "Don't show again."; } }


        /// <summary>
        /// This is a checkbox label that suppresses the error popup for failed remote deletes. The
        /// upload variant below follows the same pattern.
        /// </summary>
        public string IngoreMessageWhenRemoteFileDeletionFailed { get { return "Ignore message when remote file deletetion failed."; } }


        public string IngoreMessageWhenRemoteFileUploadFailed { get { return "Ignore message when uploading file failed."; } }


        public string CreateDirectory { get { return "Create directory"; } }


        public string CreateFile { get { return "Create file"; } }


        /// <summary>
        /// The size of the file.
        /// </summary>
        public string Size
        {
            // This is a column heading in file listings, alongside Name and Date.
            get { return "Size"; }
        }


        public string CreationDate { get { return "Creation date"; } }


        /// <summary>
        /// The date e.g. in a file listing.
        /// </summary>
        public string Date
        {
            get { return "Date"; }
        }


        /// <summary>
        /// Name, such as in a listing of files "Name", "Size", "Date"
        /// </summary>
        public string Name
        {
            get { return "Name"; }
        }


        /// <summary>
        /// List, such as in a listing of types like "File", "Directory", "Block Device" ...
        /// </summary>
        public string List
        {
            // This is a heading over a list of element types, such as File, Directory and Block
            // Device, per the summary.
            get { return "List"; }
        }


        /// <summary>
        /// Unix file permissions.
        /// </summary>
        public string Rights
        {
            get { return "Rights"; }
        }


        /// <summary>
        /// Hard drive.
        /// </summary>
        public string BlockDevice
        {
            // This is one of the Unix file type labels used for remote listings, together with
            // CharacterDevice, NamedPipe, Socket and SymbolicLink.
            get { return "Block Device"; }
        }


        /// <summary>
        /// More advanced laptop fans etc.
        /// </summary>
        public string CharacterDevice
        {
            get { return "Character Device"; }
        }


        /// <summary>
        /// Inter process communication.
        /// </summary>
        public string NamedPipe
        {
            get { return "Named Pipe"; }
        }


        /// <summary>
        /// File.
        /// </summary>
        public string Socket
        {
            // The summary says "File." but the text names a Unix socket file type.
            get { return "Socket"; }
        }


        /// <summary>
        /// Unix symbolic link.
        /// </summary>
        public string SymbolicLink
        {
            get { return "Symbolic Link"; }
        }


        /// <summary>
        /// Address enableling we access S3 API, such as rustfs.
        /// </summary>
        public string Endpoint
        {
            // This is the S3 endpoint address. AccessKey and Secret below form the S3 credentials
            // entered alongside it.
            get { return "Endpoint"; }
        }

        /// <summary>
        /// S3: Access key to S3 endpoint.
        /// </summary>
        public string AccessKey
        {
            get { return "Access key"; }
        }

        /// <summary>
        /// S3: Secret key for access key.
        /// </summary>
        public string Secret
        {
            get { return "Secret"; }
        }


        /// <summary>
        /// The path / address of the file.
        /// </summary>
        public string FullPath
        {
            get { return "Full path"; }
        }

        /// <summary>
        /// Invite user to give feedback.
        /// </summary>
        public string TellUsWhatYouThink
        {
            get { return "Tell us what you think"; }
        }

        /// <summary>
        /// The countdown timer has expired.
        /// </summary>
        public string PleaseRegister
        {
            // This is shown when the trial countdown has run out, and it points the user to
            // BuyLicense.
            get { return "Trail period expired, please buy a license"; }
        }

        public string Days
        {
            // "(s)" covers singular and plural with one string, because this class has no plural
            // rules and the count is shown next to this fixed text.
            get { return "Day(s)"; }
        }

        public string SettingUpConnectionFailed
        {
            get { return "Setting up the connection failed"; }
        }

        public string TheConnectionWasTestedSuccessfully
        {
            get { return "The connection was tested successfully"; }
        }

        public string From
        {
            get { return "From"; }
        }

        public string Message
        {
            get { return "Message"; }
        }


        public string Buy
        {
            // The text is a full request, while BuyLicense is the short button label.
            get { return "Please buy a license"; }
        }

        public string Connections
        {
            get { return "Connections"; }
        }

        /// <summary>
        /// There is no state. Every property returns a constant literal, so any number of instances
        /// behave the same.
        /// </summary>
        public English()
        {
        }
        #endregion
    }
}
