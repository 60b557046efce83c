/*
 * Supplies the Dutch user-interface strings as an implementation of ILanguage. Every property
 * returns a fixed literal, so the class holds no state and needs no call order. LanguageProvider's
 * static constructor creates one instance by reflection and files it under the value of iso3Code.
 * Its CurrentLanguage getter returns a fresh Dutch object whenever it runs inside the designer
 * process. The two translation tables read Delete, TrashBin and the connection-operation strings
 * from whichever language is current, so several properties here also serve as labels for enum
 * values.
 */
using System;
using System.Collections.Generic;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.I18N.Languages
{
    /// <summary>
    /// Needs a public parameterless constructor, because LanguageProvider builds every concrete
    /// ILanguage type in the assembly with Activator.CreateInstance.
    /// </summary>
    public class Dutch : ILanguage
    {
        /// <summary>
        /// The returned code is the key in LanguageProvider's registry, and it overwrites the empty
        /// slot for that code. With no saved language setting, it is matched against the lowercased
        /// ThreeLetterISOLanguageName of the thread culture: nl-NL gives "nld", so Dutch is chosen.
        /// A saved setting is compared ignoring case.
        /// </summary>
        public string iso3Code
        {
            get { return "nld"; }
        }
        /// <summary>
        /// This is the short window title; WindowMainTitle further down adds a tagline to the same
        /// name.
        /// </summary>
        public string WindowTitle { get { return "Desktop.Tech"; } }

        public string WindowExitMenu { get { return "Afsluiten"; } }

        public string WindowAboutMenu { get { return "Over"; }}

        public string StartPageTabTitle { get { return "Welkom"; } }

        public string OptionsTabTitle { get { return "Opties"; } }

        public string SearchAllFilesTabTitle { get { return "Zoeken"; } }

        public string ApplicationsTabTitle { get { return "Favoriete applicaties"; } }

        public string WindowsExplorerTabTitle { get { return "Verkenner"; } }

        public string Drives { get { return "Schijven"; } }

        /// <summary>
        /// The text is phrased as a question ("User is registered?") and keeps its question mark.
        /// </summary>
        public string UserIsRegistered { get { return "Gebruiker is geregistreerd?"; } }

        public string UserEmail { get { return "Emailadres"; } }

        public string LicenseInfoTitle { get { return "Juridische informatie"; } }

        /// <summary>
        /// The Dutch text means "Functions", not a literal rendering of the property name.
        /// </summary>
        public string ShellsTitle { get { return "Functies"; } }

        public string ExplorePcTitle { get { return "Deze PC verkennen"; } }

        /// <summary>
        /// Returns the same text as Accents, so a change to one is not reflected in the other.
        /// </summary>
        public string AccentTitle { get { return "Accenten"; } }

        /// <summary>
        /// The local name covers both Dutch and Flemish, so Belgian users see their variant named
        /// in the language list.
        /// </summary>
        public string LanguageLocalName { get { return "Nederlands / Vlaams"; } }

        public string InvalidEmailAddress { get { return "Dit is geen geldig emailadres"; } }

        public string CheckLicense { get { return "Controleer op licentie"; } }

        public string Continue { get { return "Ga verder"; } }

        public string BuyLicense { get { return "Koop een licentie"; } }

        public string CheckEmailAddress { get { return "Voer hier uw emailadres in"; } }

        public string StartTypingToSearch { get { return "Start met typen om te zoeken ..."; } }

        /// <summary>
        /// The message speaks of loading a directory and asks the user to check file permissions.
        /// </summary>
        public string ExceptionWhileAccessingFilePleaseCheckPermissions { get { return "Fout tijdens het laden van de directory. Controleer de bestandsrechten."; } }

        public string StartIndexingPc { get { return "Start het indexeren van de PC"; } }

        /// <summary>
        /// The shown text announces that a new update is available.
        /// </summary>
        public string StartUpdatingApp { get { return "Nieuwe update beschikbaar!"; } }

        public string Properties { get { return "Eigenschappen ..."; } }

        public string OpenWith { get { return "Openen met ..."; } }

        public string RunAs { get { return "Uitvoeren als ..."; } }

        public string RegistrationSuccessful { get { return "Registratie is succesvol!"; } }

        public string NewDirectory { get { return "Nieuwe Folder"; } }

        public string Directory { get { return "Folder"; } }

        public string New { get { return "Nieuw"; } }

        public string TextFile { get { return "Tekstbestand"; } }

        public string FileSystemType { get { return "Type"; } }

        public string Unknown { get { return "Onbekend"; } }

        /// <summary>
        /// Both this and SymbolicLink render as symbolic link; they differ only in the capital L of
        /// SymbolicLink.
        /// </summary>
        public string Junction { get { return "Symbolische link"; } }

        public string File { get { return "Bestand"; } }

        public string Drive { get { return "Schijf"; } }

        public string CdRom { get { return "CD-ROM / DVD"; } }

        public string NetworkShare { get { return "Netwerkschijf"; } }

        public string RemoveableDrive { get { return "Verwijderbare media"; } }

        public string Back { get { return "Terug"; } }

        public string LevelUp { get { return "Naar bovenliggend niveau"; } }

        public string Sync { get { return "Synchroniseer"; } }

        public string Cut { get { return "Knippen"; } }

        /// <summary>
        /// The ë is not ASCII, so the file must be kept in an encoding the compiler reads
        /// correctly, or the label will be garbled.
        /// </summary>
        public string Copy { get { return "Kopiëren"; } }

        public string Paste { get { return "Plakken"; } }

        /// <summary>
        /// RecycleOptionTranslationTable uses this text to label RecycleOption.DeletePermanently.
        /// ConnectionOperationTypeTranslationTable uses it for ConnectionOperationType.Delete, so
        /// editing it changes both labels.
        /// </summary>
        public string Delete { get { return "Verwijderen"; } }

        /// <summary>
        /// The Dutch word means "Start" rather than "Home".
        /// </summary>
        public string Home { get { return "Begin"; } }

        public string Registration { get { return "Registratie"; } }

        public string Language { get { return "Taal"; } }

        public string Accents { get { return "Accenten"; } }

        public string NewWindow { get { return "Nieuw venster"; } }

        public string Rename { get { return "Naam wijzigen"; } }

        public string OpenInNewWindow { get { return "Openen in nieuw venster"; } }

        public string TargetAndSourceDirectoryCannotBeTheSame { get { return "De bron en het doel kunnen niet dezelfde folder zijn."; } }

        /// <summary>
        /// This question offers two choices, a permanent delete or a move to the bin; the labels
        /// for these come from Delete and TrashBin via RecycleOptionTranslationTable.
        /// </summary>
        public string WindowsTrashOrPermanentDelete { get { return "Wenst u deze bestanden / folders permanent te verwijderen of naar de prullenbak te verplaatsen?"; } }

        /// <summary>
        /// RecycleOptionTranslationTable uses this text to label RecycleOption.SendToRecycleBin.
        /// </summary>
        public string TrashBin { get { return "Prullenbak"; } }

        public string Cancel { get { return "Annuleren"; } }

        public string RememberThisChoice { get { return "Onthoud deze keuze"; } }

        public string AreYouSureYouWantToDeleteThisOption { get { return "Weet u zeker dat u deze optie wil verwijderen?"; } }

        public string Security { get { return "Beveiliging"; } }

        public string Shortcuts { get { return "Snelkoppelingen"; } }

        public string TheChangesWillTakeEffectAfterRestart { get { return "Herstart de applicatie om de wijzigingen door te voeren."; } }

        public string FileDoesNotExist { get { return "Bestand niet gevonden."; } }

        public string None { get { return "Geen"; } }
        public string DataTransferWithCloud { get { return "Bestandsoverdracht"; } }
        /// <summary>
        /// This string is left untranslated and lowercase.
        /// </summary>
        public string Root { get { return "root"; } }
        /// <summary>
        /// Only the getter's braces are split across lines; the property works like the one-line
        /// ones.
        /// </summary>
        public string NameHostAndOrPasswordAreNotFilledIn
        {
            get { return "De hostnaam, gebruikersnaam en / of het wachtwoord zijn niet ingevuld."; }
        }
        /// <summary>
        /// Returns the same text as SettingUpConnectionFailed.
        /// </summary>
        public string ConnectionFailed
        {
            get { return "Het opzetten van de verbinding is mislukt"; }
        }
        public string UserAccounts { get { return "Gebruikersprofielen"; } }

        public string Username { get { return "Gebruikersnaam"; } }

        public string Password { get { return "Wachtwoord"; } }

        public string Hostname { get { return "Hostnaam"; } }

        /// <summary>
        /// Test and OK are kept identical to the English words.
        /// </summary>
        public string Test { get { return "Test"; } }

        public string OK { get { return "OK"; } }

        public string Save { get { return "Bewaar"; } }

        public string Close { get { return "Sluiten"; } }

        public string Port { get { return "Poort"; } }

        public string ValueMustBeANumber { get { return "De ingevoerde waarde moet een nummer zijn"; } }

        public string ServerFingerprintsDoNotMatch { get { return "De vingerafdruk van de server komt niet overeen met de reeds bekende vingerafdruk van deze server."; } }

        /// <summary>
        /// This is the long window title; it adds a Dutch tagline after the name used by
        /// WindowTitle.
        /// </summary>
        public string WindowMainTitle { get { return "Desktop.Tech - Wees niet saai!"; } }

        public string CurrentOperations { get { return "Huidige handeling"; } }

        public string Progress { get { return "Vooruitgang"; } }

        /// <summary>
        /// ConnectionOperationTypeTranslationTable uses this text to label
        /// ConnectionOperationType.DirectoryListing.
        /// </summary>
        public string DirectoryListing { get { return "Folderinhoud"; } }

        /// <summary>
        /// Upload and Download stay in English; both label the matching ConnectionOperationType
        /// values.
        /// </summary>
        public string Upload {get { return "Upload"; } }

        public string Download {get { return "Download"; } }

        public string Or { get { return "Of"; } }

        /// <summary>
        /// ConnectionOperationTypeTranslationTable uses this text to label
        /// ConnectionOperationType.Error.
        /// </summary>
        public string Error { get
        {
            return "Fout";
        } }
        
        public string Filter { get {return "Filteren"; } }

        /// <summary>
        /// Returns the same word as SearchAllFilesTabTitle.
        /// </summary>
        public string Search { get
        {
            return "Zoeken";
        } }
        public string PleaseCloseExistingConnectionFirst
        {
            get { return "Sluit a.u.b. eerst de bestaande verbinding."; }
        }

        public string DontShowAgain { get { return "Niet opnieuw tonen."; } }

        public string IngoreMessageWhenRemoteFileDeletionFailed { get { return "Negeer melding wanneer de verwijdering van een extern bestand mislukt."; } }

        public string IngoreMessageWhenRemoteFileUploadFailed { get { return "Negeer melding wanneer het uploaden van een bestand mislukt."; } }

        /// <summary>
        /// CreateDirectory and CreateFile label the matching ConnectionOperationType values.
        /// </summary>
        public string CreateDirectory { get { return "Ceëer folder"; } }

        public string CreateFile { get { return "Ceëer bestand"; } }

        public string Size { get { return "Grootte"; } }
        public string CreationDate
        {
            get { return "Creatiedatum"; }
        }
        public string Date
        {
            get { return "Datum"; }
        }

        public string Name { get { return "Naam"; } }

        public string List { get { return "Lijst"; } }

        public string Rights { get { return "Rechten"; } }

        public string BlockDevice { get { return "Opslagapparaat"; } }

        public string CharacterDevice { get { return "Karakter Apparaat"; } }

        public string NamedPipe { get { return "Named Pipe"; } }

        public string Socket { get { return "Socket"; } }

        public string SymbolicLink { get { return "Symbolische Link"; } }

        public string Endpoint { get { return "Eindpunt"; } }

        public string AccessKey { get { return "Toegangssleutel"; } }

        public string Secret { get { return "Geheim"; } }
        public string FullPath
        {
            get { return "Volledig pad"; }
        }

        public string TellUsWhatYouThink { get { return "Deel uw mening met ons"; } }

        public string PleaseRegister
        {
            // The second sentence of this text is the whole of Buy.
            get { return "Proefperiode is ten einde. Koop alstubieft een licentie."; }
        }

        /// <summary>
        /// The "(en)" suffix lets one string serve both singular and plural counts.
        /// </summary>
        public string Days { get { return "Dag(en)"; } }
        public string SettingUpConnectionFailed
        {
            get { return "Het opzetten van de verbinding is mislukt"; }
        }
        public string TheConnectionWasTestedSuccessfully { get { return "De connectie is met succes getest"; } }
        public string From
        {
            // The text means "sender", so it suits a message header rather than a source path.
            get { return "Afzender"; }
        }

        public string Message
        {
            get { return "Boodschap"; }
        }

        public string Buy
        {
            // Holds only the license request, without the trial-ended sentence of PleaseRegister.
            get { return "Koop alstubieft een licentie."; }
        }

        public string Connections { get { return "Verbindingen"; } }
        
    }
}
