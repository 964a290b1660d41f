using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmSalriBD.Tests
{
    /// <summary>
    /// Hosts the stand-in's service in the test process on a free loopback port.
    /// </summary>
    public class AppServerFixture : IDisposable
    {
        public Int32 Port;
        public ServiceHost Host;

        public AppServerFixture()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Host = AppServer.Program.Open(Port);
        }

        /// <summary>
        /// Loses every session: aborts the host and opens it again on the same port.
        /// </summary>
        public void Restart()
        {
            Host.Abort();
            Host = AppServer.Program.Open(Port);
        }

        /// <summary>
        /// A KNmSalri as a client creates it, with Set_Appserver called.
        /// </summary>
        public KNmSalri Connect()
        {
            KNmSalri salri = new KNmSalri();
            salri.Set_Appserver("localhost:" + Port, "KNmSalriWCF");
            return salri;
        }

        /// <summary>
        /// A connected KNmSalri, logged in as the user.
        /// </summary>
        public KNmSalri Login(String user)
        {
            KNmSalri salri = Connect();
            Object dataOut;
            String error;
            salri.ProgramLogin(new Object[] { user }, out dataOut, out error);
            return salri;
        }

        public void Dispose()
        {
            Host.Abort();
        }
    }

    [CollectionDefinition("AppServer")]
    public class AppServerCollection : ICollectionFixture<AppServerFixture>
    {
    }
}
