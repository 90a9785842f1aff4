using System.Runtime.Serialization;
using System.ServiceModel;
using System;
using System.Collections.Generic;

namespace Framework.PubSub.V3.ReceivePublished
{
    /// <summary>
    /// Members are serialized by name through EnumMember, so renaming one breaks callers still
    /// sending the old name.
    /// </summary>
    [DataContract]
    public enum SourceSystem
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        EA,
        [EnumMember]
        PCM
    }

    /// <summary>
    /// One-way operations must return void; adding a return value or fault contract requires
    /// dropping IsOneWay.
    /// </summary>
    [ServiceContract]
    public interface IReceivePublished
    {
        /// <summary>
        /// Handle an event package
        /// </summary>
        /// <param name="originatingService">Originating service</param>
        /// <param name="eventName">Event name</param>
        /// <param name="eventData">Event contents</param>
        [OperationContract(IsOneWay = true)]
        void ReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, Guid guid, IEnumerable<KeyValuePair<string, string>> eventData);
    }

    /// <summary>
    /// The same definition as IReceivePublished but with support for an immediate response from the target service.
    /// </summary>
    [ServiceContract]
    public interface ISyncReceivePublished
    {
        /// <summary>
        /// Determines if the subscriber should receive publish that was sent.
        /// </summary>
        /// <param name="originatingService">Originating service name</param>
        /// <param name="eventName">Event that was published</param>
        /// <param name="eventData">Data package that contains the information of the event. Do not use this information to create the message; it is solely
        /// meant to allow filtering.</param>
        [OperationContract]
        bool SyncReceivePublishedMessage(SourceSystem system, string originatingService, string eventName, Guid guid, IEnumerable<KeyValuePair<string, string>> eventData);
    }
}
