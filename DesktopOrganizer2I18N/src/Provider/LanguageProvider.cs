/*
 * Maps three-letter language codes to ILanguage instances and picks the active one. The static
 * constructor first fills the registry with every culture code mapped to null. It then replaces
 * entries with an instance of each language class found by reflection. CurrentLanguage resolves
 * the language once and caches it, using a saved setting or else the thread culture. Table<T>
 * hands out enum-label tables that read from CurrentLanguage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using DesktopOrganizer2.I18N.Languages;
using DesktopOrganizer2.I18N.Table;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.Enum;
using NSubstitute;

namespace DesktopOrganizer2.I18N.Provider
{
    public static class LanguageProvider
    {
        /// <summary>
        /// Keys are lowercased three-letter ISO codes; a null value means the culture exists but
        /// has no language class.
        /// </summary>
        private static Dictionary<string, ILanguage> _languageRegistry;
        private static IConfigurationContainer _config;
        /// <summary>
        /// True when the process name starts with "devenv", the designer host; configuration then
        /// comes from an NSubstitute fake instead of the IoC container.
        /// </summary>
        private static bool IsInDesignModeStatic
        {
            get
            {
                return Process.GetCurrentProcess().ProcessName.StartsWith("devenv", StringComparison.Ordinal);
            }
        }

        static LanguageProvider()
        {
            if (!IsInDesignModeStatic)
            {
                _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
            }

            else
            {
                _config = Substitute.For<IConfigurationContainer>();
            }

            _languageRegistry = new Dictionary<string, ILanguage>();

            var cultures =
                CultureInfo.GetCultures(CultureTypes.AllCultures).Select(x => x.ThreeLetterISOLanguageName.ToLower())
                    .Distinct();

            var languages = Assembly.GetAssembly(typeof(English)).GetTypes()
                .Where(p => typeof(ILanguage).IsAssignableFrom(p)).Where(x => !x.IsAbstract).Where(x => !x.IsInterface).ToList();

            foreach (var culture in cultures)
            {
                // Add cannot meet a duplicate here, because the codes were passed through
                // Distinct.
                _languageRegistry.Add(culture, null as ILanguage);
            }
            
            foreach (var language in languages)
            {
                var newInstance = Activator.CreateInstance(language) as ILanguage;
                // The indexer overwrites the null placeholder; it also adds a code that no culture
                // produced. If two classes return the same code, the later type wins.
                _languageRegistry[newInstance.iso3Code] = newInstance;
            }
        }
        private static ILanguage _currentLanguage;

        /// <summary>
        /// Order of checks: use the cached value, then a new Dutch in design mode (not cached),
        /// then the culture if no setting is saved, then the saved setting. For example, with no
        /// saved setting, fr-FR gives "fra", which maps to null if no class covers it, so English
        /// is used.
        /// </summary>
        public static ILanguage CurrentLanguage
        {
            get
            {
                if (_currentLanguage != null)
                    return _currentLanguage;

                if (IsInDesignModeStatic)
                    return new Dutch();

                if (!_config.SavedSettings.ContainsKey(ConfigurationSettings.Language) && _currentLanguage == null)
                {
                    if (_languageRegistry[Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToLower()] != null)
                    {
                        _currentLanguage =
                            _languageRegistry[Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToLower()];
                    }

                    if (_currentLanguage == null)
                    {
                        _currentLanguage = new English();
                    }
                }

                // First throws InvalidOperationException if the saved code matches no key. A
                // matching code without a language class yields null, which is not cached.
                if (_currentLanguage == null)
                    _currentLanguage =
                        _languageRegistry.Where(x => x.Key.ToLower() == _config.SavedSettings[ConfigurationSettings.Language].ToLower()).First().Value;

                return _currentLanguage;
            }
        }

        /// <summary>
        /// RecycleOption and ConnectionOperationType are supported; any other T returns null.
        /// </summary>
        public static ITranslationTable<T> Table<T>()
        {
            // A new table is built on every call; the as-cast succeeds because T equals the
            // table's enum type.
            if (typeof(T) == typeof(Microsoft.VisualBasic.FileIO.RecycleOption))
            {
                return new RecycleOptionTranslationTable() as ITranslationTable<T>;
            }

            if (typeof(T) == typeof(ConnectionOperationType))
                return new ConnectionOperationTypeTranslationTable() as ITranslationTable<T>;

            return null;
        }
    }
}
