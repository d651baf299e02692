using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Ubica el servidor de aplicaciones Kactus y abre un canal hacia él:
    /// valueA es la máquina del servidor (host o host:puerto), valueB el nombre del servicio.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = fabrica.CreateChannel();
        }
    }
}
