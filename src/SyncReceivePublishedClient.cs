using System.Collections.Generic;
using Framework.ServiceLocator;
using Framework.ServiceLocator.Factories;
using Framework.ServiceLocator.Models;

namespace Framework.PubSub.V3.ReceivePublished
{
    /// <summary>
    /// Proxy for the contract that waits for the subscriber's answer, so the caller blocks until
    /// the target service replies or the call fails.
    /// </summary>
    public class SyncReceivePublishedClient : ISyncReceivePublished
    {
        /// <summary>
        /// Read each time a call opens a channel, so changing it redirects later calls to another
        /// service.
        /// </summary>
        public ServiceInformation Service { get; set; }

        /// <summary>
        /// Create new instance using existing proxy
        /// </summary>
        /// <param name="service">Service information</param>
        public SyncReceivePublishedClient(ServiceInformation service)
        {
            Service = service;
        }

        /// <summary>
        /// Publish an event package
        /// </summary>
        /// <param name="originatingService">Originating service</param>
        /// <param name="eventName">Event name</param>
        /// <param name="eventData">Event contents</param>
        /// <returns>Result of the publish event.</returns>
        public bool SyncReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, System.Guid guid, IEnumerable<KeyValuePair<string, string>> eventData)
        {
            // The channel is built from Service inside the delegate, at call time, rather than
            // once in the constructor.
            return ContractLocator.GetFromContract<ISyncReceivePublished, bool>(r => r.SyncReceivePublishedMessage(system, originatingService, eventName, guid, eventData),
                                                                   channelDelegate: x => DynamicClientFactory.GetChannel<ISyncReceivePublished>(Service));
        }
    }
}
