using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.I18N.Languages
{
    /// <summary>
    /// I18N for Russian.
    /// </summary>
    public class Russian : ILanguage
    {
        #region ILanguage Members
        /// <summary>
        /// ISO 639-2 Code.
        /// </summary>
        public string iso3Code
        {
            // This is the three-letter ISO 639-2 code for Russian. It must differ from that of
            // every other language class so the languages stay distinguishable.
            get { return "rus"; }
        }

        /// <summary>
        /// The name of the language in its own language.
        /// </summary>
        public string LanguageLocalName
        {
            // Written in Russian and in lower case, so a Russian reader finds it in the language
            // list regardless of the current UI language.
            get { return "русский"; }
        }

        /// <summary>
        /// Window title.
        /// </summary>
        public string WindowTitle
        {
            // The title is kept in Latin letters, identical to the English class.
            get { return "Desktop.Tech"; }
        }

        /// <summary>
        /// Aplication menu: Exit.
        /// </summary>
        public string WindowExitMenu
        {
            // The trailing comments on the Russian members give the English source text, so a
            // translator can check each entry against English.cs.
            get { return "Выход"; }
        }  // Exit

        /// <summary>
        /// Aplication menu: About.
        /// </summary>
        public string WindowAboutMenu
        {
            get { return "О программе"; }
        } // About

        /// <summary>
        /// Tab: Start page.
        /// </summary>
        public string StartPageTabTitle
        {
            get { return "Добро пожаловать!"; }
        }  // Welcome!

        /// <summary>
        /// Tab: Options.
        /// </summary>
        public string OptionsTabTitle
        {
            get { return "Параметры"; }
        } // Options!

        /// <summary>
        /// Tab: Search for all file in the system.
        /// </summary>
        public string SearchAllFilesTabTitle
        {
            get { return "Искать ваши файлы"; }
        } // Search your files

        /// <summary>
        /// Tab: Find all the applications and external links.
        /// </summary>
        public string ApplicationsTabTitle
        {
            get { return "Избранные приложения"; }
        }// Favorite applications

        /// <summary>
        /// Tab: Default Windows explorer.
        /// </summary>
        public string WindowsExplorerTabTitle
        {
            get { return "Проводник"; }
        } // Explorer

        /// <summary>
        /// Drives.
        /// </summary>
        public string Drives
        {
            get { return "Приводы"; }
        } // Drives

        /// <summary>
        /// User has a license.
        /// </summary>
        public string UserIsRegistered
        {
            get { return "Пользователь зарегистрирован?"; }
        } // User is registered?

        /// <summary>
        /// User's email address.
        /// </summary>
        public string UserEmail
        {
            get { return "Адрес электронной почты"; }
        } // Email address

        /// <summary>
        /// Caption for legal information.
        /// </summary>
        public string LicenseInfoTitle
        {
            get { return "Правовая информация"; }
        } // Legal information

        /// <summary>
        /// Title for the start menu shells section.
        /// </summary>
        public string ShellsTitle
        {
            get { return "Оболочки"; }
        } // Shells

        /// <summary>
        /// Title for the start menu's browseable pc section.
        /// </summary>
        public string ExplorePcTitle
        {
            get { return "Исследовать этот ПК"; }
        } // Explore this PC

        /// <summary>
        /// Title for the start menu's section accents.
        /// </summary>
        public string AccentTitle
        {
            get { return "Акцент"; }
        } // Accent



        /// <summary>
        /// Message you see when you save an invalik email adress.
        /// </summary>
        public string InvalidEmailAddress
        {
            get { return "Это недействительный адрес электронной почты"; }
        } // This is not a valid email address

        public string CheckLicense
        {
            get { return "Проверить лицензию"; }
        } // Check license

        public string Continue
        {
            get { return "Продолжить"; }
        } // Continue

        public string BuyLicense
        {
            get { return "Купить лицензию"; }
        } // Buy license

        public string CheckEmailAddress
        {
            // The trailing comment differs slightly from the English text. The English class holds
            // the authoritative wording.
            get { return "Введите ваш адрес электронной почты здесь"; }
        } // Enter your email address her

        public string StartTypingToSearch
        {
            get { return "Начните печатать для поиска ..."; }
        } // Start typing to search ...

        /// <summary>
        /// This message is shown when the program is unable to list the content of your files.
        /// </summary>
        public string ExceptionWhileAccessingFilePleaseCheckPermissions
        {
            // Unlike the English text, this one has no final period, so the two languages end
            // differently when shown.
            get { return "Ошибка доступа к каталогу. Проверьте ваши полномочия доступа к файлу"; }
        } // Error while accessing the directory. Please check your file permissions.

        /// <summary>
        /// Show user a button where he may initiate indexing of the PC.
        /// </summary>
        public string StartIndexingPc
        {
            get { return "Начать индексацию ПК"; }
        } // Start indexing the PC.

        /// <summary>
        /// App is downloading an update.
        /// </summary>
        public string StartUpdatingApp
        {
            get { return "Доступно новое обновление!"; }
        } // New update is available

        #region File/Directory actions.
        public string Properties
        {
            get { return "Свойства ..."; }
        } // Properties ...

        public string OpenWith
        {
            get { return "Открыть с помощью ..."; }
        } // Open with ...

        public string RunAs
        {
            get { return "Запустить как ..."; }
        } // Run as ...
        #endregion
        #region Register.xaml
        public string RegistrationSuccessful
        {
            get { return "Регистрация завершена успешно!"; }
        } // Registration ended succesfully!
        #endregion

        /// <summary>
        /// Default title of a new directory.
        /// </summary>
        public string NewDirectory
        {
            get { return "Новый каталог"; }
        } // New Directory

        /// <summary>
        /// Default type of a directory or drive, to display in Explorer.xaml.
        /// </summary>
        public string Directory
        {
            get { return "Каталог"; }
        } // Directory

        /// <summary>
        /// New (verb!)
        /// </summary>
        public string New
        {
            // This is an adjective form, used in menus such as "New" followed by a file type.
            get { return "Новый"; }
        } // New
        #region File types.
        public string TextFile
        {
            get { return "Текстовый файл"; }
        } // Textfile
        #endregion

        #region FileSystemElement types.
        /// <summary>
        /// FileSystemElement type.
        /// </summary>
        public string FileSystemType
        {
            get { return "Тип"; }
        } // Type

        /// <summary>
        /// FileSystemElement unknown.
        /// </summary>
        public string Unknown
        {
            get { return "Неизвестный"; }
        } // Unknown

        /// <summary>
        /// Windows symbolic Link.
        /// </summary>
        public string Junction
        {
            // The same text is returned by SymbolicLink further down, so Windows junctions and
            // Unix symbolic links show an identical label in Russian.
            get { return "Символьная ссылка"; }
        } // Symbolic link

        /// <summary>
        /// FileSystemElement is a file.
        /// </summary>
        public string File
        {
            get { return "Файл"; }
        } // File

        /// <summary>
        /// Standard drive.
        /// </summary>
        public string Drive
        {
            get { return "Привод"; }
        } // Drive

        /// <summary>
        /// CD-ROM.
        /// </summary>
        public string CdRom
        {
            // This text is left identical to the English one, because the device names read the
            // same in Russian.
            get { return "CD-ROM / DVD"; }
        } // CD-ROM

        /// <summary>
        /// Netword share / drive such as WebDAV or SMB.
        /// </summary>
        public string NetworkShare
        {
            get { return "Сетевой диск"; }
        } // Networkdrive

        /// <summary>
        /// A drive which you may physically remove such as USB Sticks, SD Card Readers.
        /// </summary>
        public string RemoveableDrive
        {
            get { return "Съемный диск"; }
        } // Removeable drive
        #endregion

        #region Application menus and shortcuts.
        /// <summary>
        /// Browse in the history back.
        /// </summary>
        public string Back
        {
            get { return "Назад"; }
        } // Back

        /// <summary>
        /// Navigate to starter directory in the tree.
        /// </summary>
        public string LevelUp
        {
            // Blank lines inside the braces do not affect the value. Only the returned literal
            // matters.
            get { return "На верхний уровень"; }

        } // To upper level

        /// <summary>
        /// In case of remote filesystem: Reconnect to the remote server and refresh.
        /// </summary>
        public string Sync
        {
            get { return "Синхронизировать"; }

        } // Sync

        /// <summary>
        /// Regular cut / copy and paste shortcuts.
        /// </summary>
        public string Cut
        {
            get { return "Вырезать"; }

        } // Cut

        public string Copy
        {
            get { return "Копировать"; }

        } // Copy

        public string Paste
        {
            get { return "Вставить"; }

        } // Paste

        /// <summary>
        /// Like the English class, this mixes one-line and block property styles with the same
        /// behaviour.
        /// </summary>
        public string Delete { get { return "Удалить"; } } //Delete


        /// <summary>
        /// Navigate to the default directory.
        /// </summary>
        public string Home { get { return "Домой"; } } // Home

        /// <summary>
        /// Your Desktop.Tech licence.
        /// </summary>
        public string Registration { get { return "Регистрация"; } } // Registration

        /// <summary>
        /// Menu in the start tab where you may change the GUIs language.
        /// </summary>
        public string Language { get { return "Язык"; } } // Language

        /// <summary>
        /// Change the accent color.
        /// </summary>
        public string Accents { get { return "Акценты"; } } // Accents

        /// <summary>
        /// Open a new window.
        /// </summary>
        public string NewWindow { get { return "Новое окно"; } } // New window

        /// <summary>
        /// Rename file system element (windows style).
        /// </summary>
        public string Rename { get { return "Переименовать"; } } // Rename

        /// <summary>
        /// Open a file or directory in the new window.
        /// </summary>
        public string OpenInNewWindow { get { return "Открыть в новом окне"; } } // Open in new window

        #endregion

        /// <summary>
        /// When copying or cutting Desktop.Tech checks if the source directory is the same as the target.
        /// </summary>
        public string TargetAndSourceDirectoryCannotBeTheSame
        {
            // Several Russian texts drop the final period the English texts have. Compare both
            // classes when adding punctuation-sensitive UI.
            get { return "Исходный и целевой каталог не могут совпадать"; }
        }// The source and target directory cannot be the same.

        /// <summary>
        /// When deleting filesystem elements this message is shown. You may then decide to move the deleted item into the trash or to delete the file / folder permanently.
        /// </summary>
        public string WindowsTrashOrPermanentDelete
        {
            // The three-option delete dialog depends on this question matching the TrashBin and
            // Delete labels in meaning.
            get { return "Вы ходите безвозвратно удалить эти файлы / каталоги или перенести их в мусорную корзину?"; }
        } // Do you wish to permanently delete these files / directories or to move them to the trash bin?

        /// <summary>
        /// Windows trash bin called the recycle bin wastebasket by Microsoft.
          /// </summary>
        public string TrashBin
        {
            get { return "Мусорная корзина"; }
        } // Trash bin


        public string Cancel
        {
            // This is the generic cancel button text, shared with the delete dialog.
            get { return "Отменить"; }
        }// Cancel

        public string RememberThisChoice
        {
            get { return "Запомнить этот выбор"; }
        } // Remember this choice

        public string AreYouSureYouWantToDeleteThisOption
        {
            get { return "Вы уверены, что хотите удалить этот параметр?"; }
        } // Are you sure that you want to delete this option?

        public string Security { get { return "Безопасность"; } } // Security

        public string Shortcuts { get { return "Горячие клавиши"; } } // Shortcuts

        /// <summary>
        /// This is shown after a setting that only takes effect once the application restarts.
        /// </summary>
        public string TheChangesWillTakeEffectAfterRestart { get { return "Изменения вступят в силу после перезапуска приложения"; } } // The changes will have effect after the restart of the application.

        public string FileDoesNotExist { get { return "Файл не существует"; } } // The file does not exist.

        /// <summary>
        /// This is the label for an empty choice, such as no selection in a list.
        /// </summary>
        public string None { get { return "Нет"; } } // None

        /// <summary>
        /// Start.xaml: Where you select the source and target of a file transfer operation.
        /// </summary>
        public string DataTransferWithCloud { get { return "Передача файлов"; } } // File transfer

        /// <summary>
        /// Root directory of a webDAV (remote) directory or an SFTP (remote) directory.
        /// </summary>
        public string Root { get { return "Корневой"; } } // Root

        public string NameHostAndOrPasswordAreNotFilledIn
        {
            // This lists hostname, username and password as the required connection fields, in the
            // same order as English.
            get { return "Имя хоста, имя пользователя и / или пароль не заполнены"; }
        } // The hostname, username and / or password are not filled in.

        public string ConnectionFailed
        {
            // This text is identical to SettingUpConnectionFailed below, so in Russian the two
            // failures cannot be told apart by message.
            get { return "Не удалось установить соединение"; }
        } // Could not establish connection

        /// <summary>
        /// "User accounts" (usernames and passwords).
        /// </summary>
        public string UserAccounts
        {
            get { return "Учетные записи пользователей"; }
        } // User accounts

        /// <summary>
        /// "Username"
        /// </summary>
        public string Username { get { return "Имя пользователя"; } } // Username


        /// <summary>
        /// "Password"
        /// </summary>
        public string Password { get { return "Пароль"; } } // Password


        /// <summary>
        /// "Hostname"
        /// </summary>
        public string Hostname { get { return "Имя хоста"; } } // Hostname


        /// <summary>
        /// "Test"
        /// </summary>
        public string Test { get { return "Тестировать"; } } // Test


        /// <summary>
        /// OK popup/dialog buttons.
        /// </summary>
        public string OK { get { return "OK"; } } // Ok


        /// <summary>
        /// Generic "save" button.
        /// </summary>
        public string Save { get { return "Сохранить"; } } // Save


        /// <summary>
        /// Generic "close" button.
        /// </summary>
        public string Close { get { return "Закрыть"; } } // Close


        /// <summary>
        /// Web port (not ip port)
        /// </summary>
        public string Port { get { return "Порт"; } } // Port


        /// <summary>
        /// Error message: Value must be a number, usually
        /// </summary>
        public string ValueMustBeANumber { get { return "Введенное значение должно быть числом"; } } // The value entered must be a number


        /// <summary>
        /// Encryption fingerprint verification.
        /// </summary>
        public string ServerFingerprintsDoNotMatch { get { return "Отпечатки пальцев сервера не совпадают с сохраненными отпечатками пальцев этого сервера"; } } // The fingerprints of the server do not match with the saved fingerprint of this server.


        // Window title
        /// <summary>
        /// Window title.
        /// </summary>
        public string WindowMainTitle { get { return "Desktop.Tech – не скучайте!"; } } // Desktop.Tech - Don't be boring.


        /// <summary>
        /// Start.xaml: "Current operation" is the header of the column of the current operation in the file transfer form.
        /// </summary>
        public string CurrentOperations { get { return "Текущая операция"; } } // Current Operatio


        /// <summary>
        /// Progress (%) of a file transfer operation.
        /// </summary>
        public string Progress { get { return "Выполнение"; } } // Progress


        /// <summary>
        /// Local and remote directory listing.
        /// </summary>
        public string DirectoryListing { get { return "Содержание каталога"; } } // Directory contents


        /// <summary>
        /// Upload.
        /// </summary>
        public string Upload { get { return "Отправить"; } } // Upload


        /// <summary>
        /// Download.
        /// </summary>
        public string Download { get { return "Загрузить"; } } // Download


        /// <summary>
        /// "This, or that" (first or second condition).
        /// </summary>
        public string Or { get { return "Или"; } } // Or


        /// <summary>
        /// "Error"
        /// </summary>
        public string Error { get { return "Ошибка"; } } // Error


        /// <summary>
        /// "Filter"
        /// </summary>
        public string Filter { get { return "Фильтровать"; } } // Filter


        /// <summary>
        /// "Search"
        /// </summary>
        public string Search { get { return "Искать"; } } // Search


        /// <summary>
        /// "Please close the (opened, remote) directory first."
        /// </summary>
        public string PleaseCloseExistingConnectionFirst { get { return "Сначала отключите существующее соединение"; } } // Please close existing connection first.


        /// <summary>
        /// "Do not show this message again?" checkbox
        /// </summary>
        public string DontShowAgain { get { return "Больше не показывать"; } } // Don't show again.


        /// <summary>
        /// This is a checkbox label that suppresses the error popup when deleting a remote file
        /// fails.
        /// </summary>
        public string IngoreMessageWhenRemoteFileDeletionFailed { get { return "Игнорировать сообщение при ошибке удаленного удаления файла"; } } // Ignore message when remote file deletetion failed.


        /// <summary>
        /// This is the upload counterpart of the deletion checkbox above.
        /// </summary>
        public string IngoreMessageWhenRemoteFileUploadFailed { get { return "Игнорировать сообщение при ошибке отправки файла"; } } // Ignore message when uploading file failed.


        /// <summary>
        /// Create directory and Create file are labels for actions, so they use imperative verbs.
        /// </summary>
        public string CreateDirectory { get { return "Создать каталог"; } } // Create directory


        public string CreateFile { get { return "Создать файл"; } } // Create file


        /// <summary>
        /// The size of the file.
        /// </summary>
        public string Size { get { return "Размер"; } } // Size


        /// <summary>
        /// This is a column heading next to Date in file listings.
        /// </summary>
        public string CreationDate { get { return "Дата создания"; } } // Creation date


        /// <summary>
        /// The date e.g. in a file listing.
        /// </summary>
        public string Date { get { return "Дата"; } } // Date


        /// <summary>
        /// Name, such as in a listing of files "Name", "Size", "Date"
        /// </summary>
        public string Name { get { return "Имя"; } } // Name


        /// <summary>
        /// List, such as in a listing of types like "File", "Directory", "Block Device" ...
        /// </summary>
        public string List { get { return "Список"; } } // List


        /// <summary>
        /// Unix file permissions.
        /// </summary>
        public string Rights { get { return "Права"; } } // Rights


        /// <summary>
        /// Hard drive.
        /// </summary>
        public string BlockDevice { get { return "Блочное устройство"; } } // Block Device


        /// <summary>
        /// More advanced laptop fans etc.
        /// </summary>
        public string CharacterDevice { get { return "Устройство посимвольного ввода-вывода"; } } // Character Device


        /// <summary>
        /// Inter process communication.
        /// </summary>
        public string NamedPipe { get { return "Именованный канал"; } } // Named Pipe


        /// <summary>
        /// File.
        /// </summary>
        public string Socket { get { return "Гнездо"; } } // Socket


        /// <summary>
        /// Unix symbolic link.
        /// </summary>
        public string SymbolicLink { get { return "Символьная ссылка"; } } // Symbolic Link


        /// <summary>
        /// Address enableling we access S3 API, such as rustfs.
        /// </summary>
        public string Endpoint { get { return "Конечная точка"; } } // Endpoint

        /// <summary>
        /// S3: Access key to S3 endpoint.
        /// </summary>
        public string AccessKey { get { return "Ключ доступа"; } } // Access key

        /// <summary>
        /// S3: Secret key for access key.
        /// </summary>
        public string Secret { get { return "Секрет"; } } // Secret


        /// <summary>
        /// The path / address of the file.
        /// </summary>
        public string FullPath
        {
            // This is a column or field heading for an element's complete path.
            get { return "Полный путь"; }
        } // Full path

        /// <summary>
        /// Invite user to give feedback.
        /// </summary>
        public string TellUsWhatYouThink
        {
            get { return "Скажите нам, что вы думаете"; }
        } // Tell us what you think

        /// <summary>
        /// The countdown timer has expired.
        /// </summary>
        public string PleaseRegister
        {
            // This is shown when the trial countdown has expired, and it leads to the license
            // purchase.
            get { return "Пробный период закончится, купите лицензию"; }
        } // Trail period expired, please buy a license

        public string Days
        {
            // The slash form stands in for plural agreement, because the count is shown next to
            // this fixed text with no plural rules.
            get { return "День/дни"; }
        } // Day(s)

        public string SettingUpConnectionFailed
        {
            // This text is the same as ConnectionFailed above.
            get { return "Не удалось установить соединение"; }
        } // Setting up the connection failed

        public string TheConnectionWasTestedSuccessfully
        {
            get { return "Соединение протестировано успешно"; }
        }// The connection was tested successfully

        public string From
        {
            get { return "От"; }
        } // From

        public string Message
        {
            get { return "Сообщение"; }
        } // Message

        public string Buy
        {
            // The text is the full request, distinct from the BuyLicense button label.
            get { return "Купите лицензию"; }
        } // Please buy a license

        public string Connections
        {
            // Unlike its neighbours, this text starts in lower case.
            get { return "связи"; }
        } // Connections

        /// <summary>
        /// There is no state. Every property returns a constant literal, so instances are
        /// interchangeable.
        /// </summary>
        public Russian()
        {
        }
        #endregion
    }
}
