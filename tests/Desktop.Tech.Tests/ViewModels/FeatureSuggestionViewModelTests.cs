/*
 * Sends a feature suggestion from FeatureSuggestionViewModel while no service can be reached, and
 * checks the outcome: one toaster notice carrying the view model's Error text, and IsSending false
 * once the send task ends. The config folder variable and Ioc's private resolver are swapped for
 * the test and restored in finally, and the notice listener is removed by its owner id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;
using SimpleInjector;
using Xunit;

namespace Desktop.Tech.Tests.ViewModels
{
    /// <summary>
    /// The suggestion goes to a host under the reserved .example domain, which never resolves, so
    /// every send here meets an unreachable service.
    /// </summary>
    [Collection("ApplicationData")]
    public class FeatureSuggestionViewModelTests
    {
        [Fact]
        public async Task ASuggestionThatCannotReachTheServiceEndsWithAnErrorNotice()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            var resolver = typeof(Ioc).GetField("_resolver", BindingFlags.NonPublic | BindingFlags.Static);
            var container = new Container();
            // The configuration container is the only service put in the resolver.
            container.Register<IConfigurationContainer, ConfigurationContainer>();
            resolver.SetValue(null, container);
            var owner = Guid.NewGuid();
            var notices = new List<string>();
            Domain.Register<ToasterNotificationEvent>(owner, e => notices.Add(e.Text));
            try
            {
                var model = new FeatureSuggestionViewModel { Message = "More tabs" };
                // Not awaited here, so the wait below can put a bound on it.
                var send = model.Send();

                // A thirty-second cap, so a slow network failure fails the test instead of hanging
                // it.
                Assert.Same(send, await Task.WhenAny(send, Task.Delay(TimeSpan.FromSeconds(30))));
                // Exactly one notice is expected, and it must be the error text.
                Assert.Equal(new[] { model.TextProvider.Error }, notices);
                Assert.False(model.IsSending);
            }
            finally
            {
                Domain.AnnounceDeath(owner);
                resolver.SetValue(null, null);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
            }
        }
    }
}
