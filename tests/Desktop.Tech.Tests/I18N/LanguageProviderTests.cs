/*
 * Checks that LanguageProvider has a translation table for ConnectionOperationType whose Download
 * entry is the current language's Download text. Ioc's private resolver is set by reflection to a
 * container holding only the configuration container, and it is cleared again in finally.
 */
using System.Linq;
using System.Reflection;
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using SimpleInjector;
using Xunit;

namespace Desktop.Tech.Tests.I18N
{
    /// <summary>
    /// LanguageProvider reads the settings through Ioc.resolver; the container here holds only that,
    /// since the program's own one loads the WPF controls.
    /// </summary>
    [Collection("ApplicationData")]
    public class LanguageProviderTests
    {
        [Fact]
        public void TransferOperationsHaveATranslationTable()
        {
            var resolver = typeof(Ioc).GetField("_resolver", BindingFlags.NonPublic | BindingFlags.Static);
            var container = new Container();
            container.Register<IConfigurationContainer, ConfigurationContainer>();
            resolver.SetValue(null, container);
            try
            {
                var table = LanguageProvider.Table<ConnectionOperationType>().Text();

                // Single fails if Download is missing from the table or appears twice.
                Assert.Equal(LanguageProvider.CurrentLanguage.Download, table.Single(x => x.Key == ConnectionOperationType.Download).Value);
            }
            finally
            {
                resolver.SetValue(null, null);
            }
        }
    }
}
