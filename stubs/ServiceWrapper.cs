// Stand-in for the discovery assembly's ServiceWrapper, which can't be had here: it opens a channel
// over NetTcpBinding to the application server named by the KBIINCAR_APPSERVER setting
// (its base address, e.g. net.tcp://host:port), at one endpoint for each application and database alias.
using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; }

        public ServiceWrapper(string applicationAlias, string dataBaseAlias)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(Address(applicationAlias, dataBaseAlias))).CreateChannel();
        }

        /// <summary>The endpoint that serves one application and database alias pair.</summary>
        public static Uri Address(string applicationAlias, string dataBaseAlias)
        {
            string server = Environment.GetEnvironmentVariable("KBIINCAR_APPSERVER")
                ?? throw new InvalidOperationException("KBIINCAR_APPSERVER is not set");
            return new Uri(server.TrimEnd('/') + "/" + applicationAlias + "/" + dataBaseAlias);
        }
    }
}
