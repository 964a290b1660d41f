using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the channel to the application server: valueA is its address as host:port and valueB
    /// the service's name, so the endpoint is net.tcp://valueA/valueB. The contract requires a
    /// session, which net.tcp gives.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(String valueA, String valueB)
        {
            // No Windows security here; data packets are large.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            KnownTypesSerializerOperationBehavior.Apply(factory.Endpoint);
            channel = factory.CreateChannel();
        }

        public T Channel
        {
            get { return channel; }
        }
    }
}
