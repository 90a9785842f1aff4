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
        /// Create a new channel of contract T to the address of the service
        /// </summary>
        /// <param name="service">Service information</param>
        /// <returns>An unopened channel; the caller closes it.</returns>
        public static T GetChannel<T>(ServiceInformation service)
        {
            return new ChannelFactory<T>(new BasicHttpBinding(), new EndpointAddress(service.Address)).CreateChannel();
        }
    }
}
