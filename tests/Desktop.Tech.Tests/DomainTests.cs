using System;
using System.Collections.Generic;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Interfaces;
using Xunit;

namespace Desktop.Tech.Tests
{
    [Collection("ApplicationData")]
    public class DomainTests
    {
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
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            var received = new List<string>();
            Domain.ResetHandlers<Ping>();
            Domain.Register<Ping>(first, e => received.Add("first:" + e.Text));
            Domain.Register<Ping>(second, e => received.Add("second:" + e.Text));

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
            Domain.Register<Ping>(owner, e => pings++);
            Domain.Register<Pong>(owner, e => pongs++);

            Domain.ResetHandlers<Ping>();
            Domain.Raise(new Ping());
            Domain.Raise(new Pong());

            Assert.Equal(0, pings);
            Assert.Equal(1, pongs);
            Domain.AnnounceDeath(owner);
        }
    }
}
