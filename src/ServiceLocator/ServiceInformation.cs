namespace Framework.ServiceLocator.Models
{
    /// <summary>
    /// Where a service listens.
    /// </summary>
    public class ServiceInformation
    {
        /// <summary>
        /// Endpoint address of the service, such as http://localhost:8733/subscriber
        /// </summary>
        public string Address { get; set; }
    }
}
