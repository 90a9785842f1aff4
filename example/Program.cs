/*
 * Hosts the Subscriber over basic HTTP with two endpoints under one base address, then publishes
 * to itself through the generated clients. It sends one event to the "receive" endpoint, which the
 * subscriber prints. It then sends two events to "sync", one from PCM and then one from EA, and
 * prints each answer.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Framework.PubSub.V3.ReceivePublished;
using Framework.ServiceLocator.Models;

namespace Example
{
    /// <summary>
    /// Prints every event it receives; of those sent sync, it wants only the ones from PCM.
    /// </summary>
    public class Subscriber : IReceivePublished, ISyncReceivePublished
    {
        public void ReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, Guid guid, IEnumerable<KeyValuePair<string, string>> eventData)
        {
            Console.WriteLine($"{eventName} from {originatingService} ({system}), {guid}: {string.Join(", ", eventData)}");
        }

        public bool SyncReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, Guid guid, IEnumerable<KeyValuePair<string, string>> eventData)
        {
            ReceivePublishedMessage(system, originatingService, eventName, guid, eventData);
            // Every sync event is printed first by the call above, but the caller's answer is true
            // only when the source is SourceSystem.PCM.
            return system == SourceSystem.PCM;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Hosts the subscriber at the base address given as first argument and publishes to it.
        /// </summary>
        public static void Main(string[] args)
        {
            // Trimming and then appending one slash gives "x/" for both "x" and "x/". The relative
            // endpoint names then become children of the base, and address + "receive" on the
            // client side matches them.
            string address = (args.Length > 0 ? args[0] : "http://localhost:8733/subscriber").TrimEnd('/') + "/";
            using (var host = new ServiceHost(typeof(Subscriber), new Uri(address)))
            {
                host.AddServiceEndpoint(typeof(IReceivePublished), new BasicHttpBinding(), "receive");
                host.AddServiceEndpoint(typeof(ISyncReceivePublished), new BasicHttpBinding(), "sync");
                // The host must be open before the clients below call it, or there is no listener
                // at those addresses.
                host.Open();

                var data = new Dictionary<string, string> { { "OrderId", "42" }, { "Status", "Shipped" } };
                new ReceivePublishedClient(new ServiceInformation { Address = address + "receive" })
                    .ReceivePublishedMessage(SourceSystem.EA, "Orders", "OrderCreated", Guid.NewGuid(), data);
                var sync = new SyncReceivePublishedClient(new ServiceInformation { Address = address + "sync" });
                foreach (var system in new[] { SourceSystem.PCM, SourceSystem.EA })
                {
                    Console.WriteLine("Answer: " + sync.SyncReceivePublishedMessage(system, "Orders", "OrderShipped", Guid.NewGuid(), data));
                }
            }
        }
    }
}
