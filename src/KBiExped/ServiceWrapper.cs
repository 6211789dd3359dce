using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        // valueA: host del servidor de aplicaciones; valueB: su puerto TCP.
        public ServiceWrapper(string valueA, string valueB)
        {
            var __direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), __direccion).CreateChannel();
        }
    }
}
