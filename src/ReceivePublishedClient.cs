using System.Collections.Generic;
using Framework.ServiceLocator;
using Framework.ServiceLocator.Factories;
using Framework.ServiceLocator.Models;

namespace Framework.PubSub.V3.ReceivePublished
{
    /// <summary>
    /// Proxy for the one-way contract: the caller gets no answer and cannot learn whether the
    /// subscriber handled the event.
    /// </summary>
    public class ReceivePublishedClient : IReceivePublished
    {
        /// <summary>
        /// Read on every call when the channel is created, so reassigning it takes effect on the
        /// next publish.
        /// </summary>
        public ServiceInformation Service { get; set; }

        /// <summary>
        /// Create new instance using existing proxy
        /// </summary>
        /// <param name="service">Service information</param>
        public ReceivePublishedClient(ServiceInformation service)
        {
            Service = service;
        }

        /// <summary>
        /// Publish an event package
        /// </summary>
        /// <param name="originatingService">Originating service</param>
        /// <param name="eventName">Event name</param>
        /// <param name="eventData">Event contents</param>
        public void ReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, System.Guid guid, IEnumerable<KeyValuePair<string, string>> eventData)
        {
            // The channel is created lazily from the current Service value each time an event is
            // handed over.
            ContractLocator.RunContract<IReceivePublished>(r => r.ReceivePublishedMessage(system, originatingService, eventName, guid, eventData),
                                                                   channelDelegate: x => DynamicClientFactory.GetChannel<IReceivePublished>(Service));
        }
    }
}
