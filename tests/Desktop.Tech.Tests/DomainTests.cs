/*
 * Checks the process-wide domain event bus: delegate handlers registered under an owner id, their
 * removal by owner or by event type, and handler classes that Domain reaches through the Ioc
 * container. Ping and Pong are private to this class, so only these tests can register for them.
 * Tick goes through the static-handler path, and its two handler classes record into the shared
 * Ticked bag. The static-handler test replaces private static fields of Domain and Ioc by
 * reflection, then puts the handler list back and clears the resolver in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.Infrastructure;
using SimpleInjector;
using Xunit;

namespace Desktop.Tech.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time, so no other test raises events or swaps the
    /// resolver while these run.
    /// </summary>
    [Collection("ApplicationData")]
    public class DomainTests
    {
        /// <summary>
        /// Text lets the assertion tell which raise each handler saw.
        /// </summary>
        private struct Ping : IDomainEvent
        {
            public string Text { get; set; }
        }

        private struct Pong : IDomainEvent
        {
        }

        [Fact]
        public void RaisedEventReachesRegisteredHandlersUntilTheirOwnerDies()
        {
            // Two owners, so announcing the death of one can be shown to leave the other
            // registered.
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            var received = new List<string>();
            // Clears Ping handlers that earlier tests may have left, so received holds only the
            // two added here.
            Domain.ResetHandlers<Ping>();
            Domain.Register<Ping>(first, e => received.Add("first:" + e.Text));
            Domain.Register<Ping>(second, e => received.Add("second:" + e.Text));

            // Reaches both handlers in registration order, giving "first:a" then "second:a"; after
            // the first owner dies, the second raise adds only "second:b".
            Domain.Raise(new Ping { Text = "a" });
            Domain.AnnounceDeath(first);
            Domain.Raise(new Ping { Text = "b" });

            Assert.Equal(new[] { "first:a", "second:a", "second:b" }, received);
        }

        [Fact]
        public void ResetHandlersDropsOnlyThatEventsHandlers()
        {
            var owner = Guid.NewGuid();
            int pings = 0, pongs = 0;
            // Both handlers share one owner, so the result shows that ResetHandlers removes by
            // event type and not by owner.
            Domain.Register<Ping>(owner, e => pings++);
            Domain.Register<Pong>(owner, e => pongs++);

            Domain.ResetHandlers<Ping>();
            Domain.Raise(new Ping());
            Domain.Raise(new Pong());

            Assert.Equal(0, pings);
            Assert.Equal(1, pongs);
            Domain.AnnounceDeath(owner);
        }

        public struct Tick : IDomainEvent
        {
        }

        /// <summary>
        /// Static because the container builds the handler classes and nothing can be passed to
        /// them; a concurrent bag because the test only waits for it to fill, as the handlers may
        /// run off the test thread.
        /// </summary>
        public static readonly ConcurrentBag<string> Ticked = new ConcurrentBag<string>();

        public class FirstTickHandler : IHandler<Tick>
        {
            public void Handle(Tick raisedEvent) => Ticked.Add("first");
        }

        public class SecondTickHandler : IHandler<Tick>
        {
            public void Handle(Tick raisedEvent) => Ticked.Add("second");
        }

        [Fact]
        public void EveryStaticHandlerOfAnEventRunsOnce()
        {
            var staticHandlers = typeof(Domain).GetField("_staticHandlers", BindingFlags.NonPublic | BindingFlags.Static);
            var resolver = typeof(Ioc).GetField("_resolver", BindingFlags.NonPublic | BindingFlags.Static);
            var previous = staticHandlers.GetValue(null);
            // As SetupIoc registers them: under their first interface, the last one winning.
            var container = new Container();
            // With overriding allowed, the second Register replaces the first instead of throwing.
            // Both handlers then running once means Domain reaches each listed type, and not only
            // the single type the interface now resolves to.
            container.Options.AllowOverridingRegistrations = true;
            container.Register(typeof(IHandler<Tick>), typeof(FirstTickHandler));
            container.Register(typeof(IHandler<Tick>), typeof(SecondTickHandler));
            resolver.SetValue(null, container);
            staticHandlers.SetValue(null, new List<Type> { typeof(FirstTickHandler), typeof(SecondTickHandler) });
            try
            {
                Domain.Raise(new Tick());

                // Waits at most ten seconds; on timeout it carries on and the assertion below
                // fails.
                SpinWait.SpinUntil(() => Ticked.Count == 2, TimeSpan.FromSeconds(10));
                // Sorted because the bag has no order; two distinct entries also mean each handler
                // ran exactly once.
                Assert.Equal(new[] { "first", "second" }, Ticked.OrderBy(x => x));
            }
            finally
            {
                staticHandlers.SetValue(null, previous);
                resolver.SetValue(null, null);
            }
        }
    }
}
