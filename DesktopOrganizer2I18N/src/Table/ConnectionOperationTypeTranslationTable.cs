/*
 * Lists the localized labels for the ConnectionOperationType values, read from
 * LanguageProvider.CurrentLanguage. LanguageProvider.Table<ConnectionOperationType> creates it for
 * callers.
 */
using System.Collections.Generic;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.I18N.Table
{
    public class ConnectionOperationTypeTranslationTable : ITranslationTable<ConnectionOperationType>
    {
        /// <summary>
        /// Builds a new list on each call, so a change of language shows up in the next call. The
        /// pairs appear in the order written: Download, DirectoryListing, CreateDirectory,
        /// CreateFile, Upload, Delete, Error.
        /// </summary>
        public List<KeyValuePair<ConnectionOperationType, string>> Text()
        {
            return new List<KeyValuePair<ConnectionOperationType, string>>
            {
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.Download, LanguageProvider.CurrentLanguage.Download),
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.DirectoryListing, LanguageProvider.CurrentLanguage.DirectoryListing),
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.CreateDirectory, LanguageProvider.CurrentLanguage.CreateDirectory),
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.CreateFile, LanguageProvider.CurrentLanguage.CreateFile),                
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.Upload, LanguageProvider.CurrentLanguage.Upload),
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.Delete, LanguageProvider.CurrentLanguage.Delete),
                new KeyValuePair<ConnectionOperationType, string>(ConnectionOperationType.Error, LanguageProvider.CurrentLanguage.Error),
            };
        }
    }
}
