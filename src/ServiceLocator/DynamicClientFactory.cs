using System.ServiceModel;
using Framework.ServiceLocator.Models;

namespace Framework.ServiceLocator.Factories
{
    /// <summary>
    /// Creates WCF channels to services at run time.
    /// </summary>
    public static class DynamicClientFactory
    {
        /// <summary>
        /// Create a channel of contract T to the service
        /// </summary>
        /// <param name="service">Service information</param>
        public static T GetChannel<T>(ServiceInformation service)
        {
            return new ChannelFactory<T>(new BasicHttpBinding(), new EndpointAddress(service.Address)).CreateChannel();
        }
    }
}
