/*
 * These xUnit tests run a real WCF Subscriber on a free loopback port and call it through
 * ReceivePublishedClient and SyncReceivePublishedClient. The subscriber queues each received
 * message in a blocking collection, and a test waits for it with Take. Its sync operation answers
 * by event name alone. The tests cover delivery of all arguments, the sync answer, redirecting a
 * client by assigning Service, and the failure when nothing listens.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Framework.ServiceLocator.Models;
using Xunit;

namespace Framework.PubSub.V3.ReceivePublished.Tests
{
    /// <summary>
    /// The host is built around this existing object, and WCF requires Single instance mode for
    /// that. Every call then reaches this instance and its queue.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class Subscriber : IReceivePublished, ISyncReceivePublished, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor, so the port is fixed before the host
        /// opens on it.
        /// </summary>
        public readonly string Address = "http://localhost:" + FreePort() + "/";
        private readonly BlockingCollection<object[]> received = new BlockingCollection<object[]>();
        private readonly ServiceHost host;

        public Subscriber()
        {
            host = new ServiceHost(this, new Uri(Address));
            host.AddServiceEndpoint(typeof(IReceivePublished), new BasicHttpBinding(), "receive");
            host.AddServiceEndpoint(typeof(ISyncReceivePublished), new BasicHttpBinding(), "sync");
            host.Open();
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system choose an unused loopback port. The listener is
            // stopped so the host or a test can use that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void ReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, Guid guid, IEnumerable<KeyValuePair<string, string>> eventData)
        {
            // Arguments are stored in parameter order, so index 2 is the event name, as
            // AssigningServiceRedirectsTheNextCall relies on.
            received.Add(new object[] { system, originatingService, eventName, guid, eventData });
        }

        public bool SyncReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, Guid guid, IEnumerable<KeyValuePair<string, string>> eventData)
        {
            // Answers true only for the event name "Wanted", whatever the source system.
            return eventName == "Wanted";
        }

        public object[] Take()
        {
            // Waits up to ten seconds for a message to arrive on the service side. If none
            // arrives, the assertion fails the test instead of blocking it.
            Assert.True(received.TryTake(out object[] message, TimeSpan.FromSeconds(10)));
            return message;
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    public class ReceivePublishedClientTests
    {
        private static readonly Dictionary<string, string> Data = new Dictionary<string, string> { { "OrderId", "42" }, { "Status", "Shipped" } };

        private static ServiceInformation At(string address)
        {
            return new ServiceInformation { Address = address };
        }

        [Fact]
        public void OneWayPublishDeliversEveryValue()
        {
            using (var subscriber = new Subscriber())
            {
                var guid = Guid.NewGuid();
                new ReceivePublishedClient(At(subscriber.Address + "receive")).ReceivePublishedMessage(SourceSystem.PCM, "Orders", "Shipped", guid, Data);

                // The array is compared element by element, and the received eventData is compared
                // with Data as a sequence of pairs.
                Assert.Equal(new object[] { SourceSystem.PCM, "Orders", "Shipped", guid, Data }, subscriber.Take());
            }
        }

        [Fact]
        public void SyncPublishReturnsTheSubscribersAnswer()
        {
            using (var subscriber = new Subscriber())
            {
                var client = new SyncReceivePublishedClient(At(subscriber.Address + "sync"));

                Assert.True(client.SyncReceivePublishedMessage(SourceSystem.EA, "Orders", "Wanted", Guid.NewGuid(), Data));
                Assert.False(client.SyncReceivePublishedMessage(SourceSystem.EA, "Orders", "Unwanted", Guid.NewGuid(), Data));
            }
        }

        [Fact]
        public void AssigningServiceRedirectsTheNextCall()
        {
            using (var first = new Subscriber())
            using (var second = new Subscriber())
            {
                var client = new ReceivePublishedClient(At(first.Address + "receive"));
                client.ReceivePublishedMessage(SourceSystem.EA, "Orders", "First", Guid.NewGuid(), Data);
                // Only Service changes between the two calls. Each host then has to hold exactly
                // its own event.
                client.Service = At(second.Address + "receive");
                client.ReceivePublishedMessage(SourceSystem.EA, "Orders", "Second", Guid.NewGuid(), Data);

                Assert.Equal("First", first.Take()[2]);
                Assert.Equal("Second", second.Take()[2]);
            }
        }

        [Fact]
        public void CallWhereNothingListensThrows()
        {
            // Nothing listens on the probed port once its listener stops, so the call cannot
            // connect. ThrowsAny also accepts subclasses of CommunicationException.
            var client = new ReceivePublishedClient(At("http://localhost:" + Subscriber.FreePort() + "/receive"));

            Assert.ThrowsAny<CommunicationException>(() => client.ReceivePublishedMessage(SourceSystem.Unknown, "Orders", "Lost", Guid.NewGuid(), Data));
        }
    }
}
