/*
 * Supplies the Chinese interface texts of ILanguage as fixed string literals, one getter-only
 * property per text, with no fields and no logic. LanguageProvider finds the class by reflection
 * and builds one instance with Activator.CreateInstance, using the implicit parameterless
 * constructor. It files that instance under iso3Code, and CurrentLanguage caches whichever
 * instance it picks, so every caller reads the same object. Nothing is stored, so the properties
 * can be read in any order and from any thread, and a changed text takes effect only after a
 * rebuild.
 */
using System;
using System.Collections.Generic;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.I18N.Languages
{
    /// <summary>
    /// Registered under iso3Code "chi"; the thread-culture lookup finds it only when the culture
    /// reports that exact code.
    /// </summary>
    public class ChineseTraditional : ILanguage
    {
        /// <summary>
        /// LanguageProvider lowercases the thread culture's three-letter code before the lookup but
        /// stores this value exactly as returned, so it must stay lowercase to be found from the
        /// culture. A saved language setting is compared case-insensitively and would match either
        /// way. If the culture pass has not already added this key, the indexer assignment adds it.
        /// </summary>
        public string iso3Code
        {
            // This key must be unique among languages, or one class silently replaces the other in
            // the registry.
            get { return "chi"; }
        }

        /// <summary>
        /// The product name stays untranslated in every language.
        /// </summary>
        public string WindowTitle { get { return "Desktop.Tech"; } }
        public string WindowExitMenu { get { return "退出"; } }
        public string WindowAboutMenu { get { return "关于"; } }

        public string StartPageTabTitle { get { return "欢迎！"; } }

        public string OptionsTabTitle { get { return "选项"; } }

        public string SearchAllFilesTabTitle { get { return "搜索您的文件"; } }

        public string ApplicationsTabTitle { get { return "最喜歡的應用"; } }

        public string WindowsExplorerTabTitle { get { return "资源管理器"; } }

        public string Drives { get { return "驱动器"; } }

        /// <summary>
        /// The literal ends in a full-width question mark, so the label reads as a question rather
        /// than a statement.
        /// </summary>
        public string UserIsRegistered { get { return "用户已注册？"; } }

        public string UserEmail { get { return "电子邮件地址"; } }

        public string LicenseInfoTitle { get { return "法律信息"; } }

        public string ShellsTitle { get { return "壳层"; } }

        public string ExplorePcTitle { get { return "检索这个电脑"; } }

        /// <summary>
        /// AccentTitle and Accents carry the same text here.
        /// </summary>
        public string AccentTitle { get { return "口音"; } }

        /// <summary>
        /// Shown to the user as the name of this language, written in its own script.
        /// </summary>
        public string LanguageLocalName
        {
            // LanguageProvider never reads this when choosing a language; selection goes only by
            // iso3Code keys, so editing this text changes what is displayed but not which saved
            // setting matches.
            get { return "中文"; }
        }

        public string InvalidEmailAddress { get { return "这个电子邮件地址无效"; } }

        public string CheckLicense { get { return "检查许可证"; } }

        public string Continue { get { return "继续"; } }

        public string BuyLicense { get { return "购买许可证"; } }

        /// <summary>
        /// Despite its name, the text is a prompt asking the user to type their email address here,
        /// not a validation result; InvalidEmailAddress above holds the failure text.
        /// </summary>
        public string CheckEmailAddress { get { return "在此输入您的电子邮件地址"; } }

        /// <summary>
        /// The trailing dots are three separate full stops in the literal, not a single ellipsis
        /// character, so code comparing or trimming this text must expect three characters.
        /// </summary>
        public string StartTypingToSearch { get { return "开始输入搜索..."; } }

        public string ExceptionWhileAccessingFilePleaseCheckPermissions { get { return "访问目录时出错，请检查您的文件权限。"; } }

        public string StartIndexingPc { get { return "开始索引PC"; } }

        public string StartUpdatingApp { get { return "新的更新可用！"; } }

        public string Properties { get { return "属性..."; } }

        public string OpenWith { get { return "用...打开"; } }

        public string RunAs { get { return "以...运行"; } }

        public string RegistrationSuccessful { get { return "注册成功！"; } }

        public string NewDirectory { get { return "新目录"; } }

        public string Directory { get { return "目录"; } }

        public string New { get { return "新"; } }

        public string TextFile { get { return "文本文件"; } }

        public string FileSystemType { get { return "类型"; } }

        public string Unknown { get { return "未知"; } }

        public string Junction { get { return "符号链接"; } }

        public string File { get { return "文件"; } }

        public string Drive { get { return "驱动"; } }

        /// <summary>
        /// Kept in Latin letters with a slash, so this label looks the same as the code text
        /// itself.
        /// </summary>
        public string CdRom { get { return "CD-ROM / DVD"; } }

        public string NetworkShare { get { return "网络驱动"; } }

        public string RemoveableDrive { get { return "可移动驱动器"; } }

        public string Back { get { return "返回"; } }

        public string LevelUp { get { return "到上一级"; } }

        public string Sync { get { return "同步"; } }

        public string Cut { get { return "剪切"; } }

        public string Copy { get { return "复制"; } }

        public string Paste { get { return "粘贴"; } }

        public string Delete { get { return "删除"; } }

        public string Home { get { return "主页"; } }

        public string Registration { get { return "注册"; } }

        public string Language { get { return "语言"; } }

        public string Accents { get { return "口音"; } }

        public string NewWindow { get { return "新窗口"; } }

        public string Rename { get { return "重命名"; } }

        public string OpenInNewWindow { get { return "在新窗口中打开"; } }

        public string TargetAndSourceDirectoryCannotBeTheSame { get { return "源和目标目录不能相同"; } }

        public string WindowsTrashOrPermanentDelete { get { return "你想要永久删除这些文件/目录还是将它们移动到垃圾箱？"; } }

        public string TrashBin { get { return "垃圾箱"; } }

        public string Cancel { get { return "取消"; } }

        public string RememberThisChoice { get { return "记住这个选择"; } }

        public string AreYouSureYouWantToDeleteThisOption { get { return "你确定要删除这个选项吗？"; } }

        public string Security { get { return "安全"; } }

        public string Shortcuts { get { return "快捷键"; } }

        /// <summary>
        /// This matches how LanguageProvider caches the chosen language on first use: a changed
        /// language setting is picked up only when the process starts again.
        /// </summary>
        public string TheChangesWillTakeEffectAfterRestart { get { return "更改将在应用程序重新启动后生效。"; } }

        /// <summary>
        /// Entries from here onward use traditional characters while the earlier ones use
        /// simplified; both scripts appear in this class.
        /// </summary>
        public string FileDoesNotExist { get { return "檔案不存在"; } }
        public string None { get {return "無"; } }

        public string DataTransferWithCloud { get { return "檔案轉移"; } }
        public string Root { get { return "根"; } }

        /// <summary>
        /// The Ingore spelling in the next member names belongs to the interface and must be kept
        /// for the class to compile.
        /// </summary>
        public string NameHostAndOrPasswordAreNotFilledIn { get { return "主機名稱、使用者名稱及 / 或密碼未填寫"; } }

        public string ConnectionFailed { get { return "無法建立連結"; } }

        public string UserAccounts { get { return "使用者帳號"; } }

        public string Username { get { return "使用者名稱"; } }

        public string Password { get { return "密碼"; } }

        public string Hostname { get { return "主機名稱"; } }

        public string Test { get { return "測試"; } }

        public string OK { get { return "沒問題"; } }

        public string Save { get { return "儲存"; } }

        public string Close { get { return "關閉"; } }

        public string Port { get { return "通訊埠"; } }

        /// <summary>
        /// Only the message lives here; this class performs no numeric check, and whatever
        /// validates the input decides when to show it.
        /// </summary>
        public string ValueMustBeANumber { get { return "輸入值須為數字"; } }

        public string ServerFingerprintsDoNotMatch
        {
            get { return "伺服器指紋與此伺服器儲存之指紋不相符"; }
        }

        /// <summary>
        /// Longer main window title, distinct from WindowTitle above.
        /// </summary>
        public string WindowMainTitle { get { return "Desktop.Tech - 不要無聊了！"; } }


        public string CurrentOperations { get { return "目前運作"; } }

        public string Progress { get { return "進度"; } }

        /// <summary>
        /// Also shown by ConnectionOperationTypeTranslationTable for the DirectoryListing
        /// operation.
        /// </summary>
        public string DirectoryListing {get { return "目錄內容"; } }

        /// <summary>
        /// Upload, Download, Error, CreateDirectory and CreateFile also feed the operation type
        /// table.
        /// </summary>
        public string Upload {get { return "上傳"; } }

        public string Download {get { return "下載"; } }

        public string Or { get { return "或者"; } }
        public string Error
        {
            get { return "錯誤"; }
        }

        public string Filter { get { return "過濾"; } }

        public string Search
        {
            get { return "搜尋"; }
        }

        public string PleaseCloseExistingConnectionFirst
        {
            get { return "請優先選擇已存在之連結"; }
        }

        public string DontShowAgain { get { return "不要再顯示"; } }

        /// <summary>
        /// Member name spelling must match ILanguage exactly.
        /// </summary>
        public string IngoreMessageWhenRemoteFileDeletionFailed
        {
            get { return "刪除遠端檔案失敗時忽略訊息"; }
        }

        public string IngoreMessageWhenRemoteFileUploadFailed
        {
            get { return "上傳檔案失敗時忽略訊息"; }
        }

        /// <summary>
        /// Distinct from NewDirectory above; CreateDirectory and CreateFile feed the operation type
        /// table, so editing NewDirectory or TextFile does not change those operation labels.
        /// </summary>
        public string CreateDirectory { get { return "建立目錄"; } }

        public string CreateFile { get { return "建立檔案"; } }

        public string Size { get { return "容量"; } }
        public string CreationDate
        {
            get { return "建立日期"; }
        }
        public string Date
        {
            get { return "日期"; }
        }

        public string Name { get { return "名稱"; } }

        public string List { get { return "清單"; } }

        public string Rights { get { return "權利"; } }

        public string BlockDevice { get { return "區塊裝置"; } }

        public string CharacterDevice { get { return "字符裝置"; } }

        public string NamedPipe { get { return "具名管道"; } }

        public string Socket { get { return "插座"; } }

        public string SymbolicLink { get { return "符號連結"; } }

        public string Endpoint { get { return "端點"; } }

        /// <summary>
        /// AccessKey and Secret are captions for input fields, next to Endpoint; they hold label
        /// text only and no credential value.
        /// </summary>
        public string AccessKey { get { return "存取金鑰"; } }

        public string Secret { get { return "秘密"; } }
        public string FullPath
        {
            get { return "全路徑"; }
        }

        public string TellUsWhatYouThink { get { return "請告訴我們您的想法"; } }

        /// <summary>
        /// The text says the trial period is over and asks for a license purchase. Buy below
        /// returns only the purchase request, and BuyLicense earlier is a third, separate wording,
        /// so each must be edited on its own.
        /// </summary>
        public string PleaseRegister
        {
            get { return "試用期已過，請購買許可"; }
        }

        public string Days { get { return "天"; } }
        public string SettingUpConnectionFailed
        {
            get { return "建立連結失敗"; }
        }
        public string TheConnectionWasTestedSuccessfully { get { return "連結測試成功"; } }
        public string From
        {
            get { return "來自"; }
        }

        public string Message
        {
            get { return "訊息"; }
        }

        public string Buy
        {
            get { return "請購買許可"; }
        }

        /// <summary>
        /// Last member of the class; because the class implements ILanguage directly, any member
        /// added to the interface must be added here as well, or the assembly stops compiling.
        /// </summary>
        public string Connections { get { return "聯通"; } }
        
    }
}
