/*
 * Labels the two RecycleOption values using CurrentLanguage; LanguageProvider.Table<RecycleOption>
 * creates it.
 */
using System.Collections.Generic;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using Microsoft.VisualBasic.FileIO;

namespace DesktopOrganizer2.I18N.Table
{
    public class RecycleOptionTranslationTable : ITranslationTable<RecycleOption>
    {
        /// <summary>
        /// DeletePermanently takes the Delete text and SendToRecycleBin takes the TrashBin text;
        /// the list is rebuilt on every call.
        /// </summary>
        public List<KeyValuePair<RecycleOption, string>> Text()
        {
            return new List<KeyValuePair<RecycleOption, string>>
            {
                new KeyValuePair<RecycleOption, string>(RecycleOption.DeletePermanently, LanguageProvider.CurrentLanguage.Delete),
                new KeyValuePair<RecycleOption, string>(RecycleOption.SendToRecycleBin, LanguageProvider.CurrentLanguage.TrashBin),
            };
        }
    }
}
