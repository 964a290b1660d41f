// Starts the stand-in application server: mono AppServer.exe PORT, until Enter or the end of input.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using KactusDiscovery;
using KNmSalriBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>
        /// Opens the service at net.tcp://localhost:port/KNmSalriWCF.
        /// </summary>
        public static ServiceHost Open(Int32 port)
        {
            ServiceHost host = new ServiceHost(typeof(SalriService));
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(ISalriWcfService), binding, "net.tcp://localhost:" + port + "/KNmSalriWCF");
            KnownTypesSerializerOperationBehavior.Apply(endpoint);
            // Else Mono hides the reason of a FaultException the service throws.
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(String[] args)
        {
            ServiceHost host = Open(Int32.Parse(args[0]));
            Console.WriteLine("Listening on port " + args[0] + "; Enter stops");
            Console.ReadLine();
            host.Close();
        }
    }
}
