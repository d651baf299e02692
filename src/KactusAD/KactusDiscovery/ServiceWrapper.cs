using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Ubica el servidor de aplicaciones Kactus y abre un canal hacia él:
    /// servidor es la máquina del servidor (host o host:puerto), servicio el nombre del servicio.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            Channel = fabrica.CreateChannel();
        }
    }
}
