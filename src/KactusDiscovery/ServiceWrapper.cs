using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the channel to the application server at address (host:port) under serviceName, so
    /// the endpoint is net.tcp://address/serviceName. The contract requires a session, which
    /// net.tcp gives.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(String address, String serviceName)
        {
            // No Windows security here; data packets are large.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + address + "/" + serviceName));
            KnownTypesSerializerOperationBehavior.Apply(factory.Endpoint);
            channel = factory.CreateChannel();
        }

        public T Channel
        {
            get { return channel; }
        }
    }
}
