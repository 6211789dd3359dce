/*
 * Builds a WCF channel of contract T over unsecured net.tcp. The path is T's name minus its first
 * character, so IKBiExpedWCF maps to /KBiExpedWCF.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            var __direccion = new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + typeof(T).Name.Substring(1));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), __direccion).CreateChannel();
        }
    }
}
