// Stand-in for the Kactus application server (KNmDmovsWCF): hosts KNmDmovsService on
// net.tcp://localhost:{puerto}/{nombre} until the process is ended.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using Kactus.AppServerBridge.ServiceReference;

namespace KNmDmovsWCF
{
    public static class Program
    {
        public static ServiceHost Abrir(int puerto, string nombre)
        {
            ServiceHost host = new ServiceHost(typeof(KNmDmovsService));
            host.AddServiceEndpoint(typeof(IAppServerWcf), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + puerto + "/" + nombre);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            string nombre = args.Length > 1 ? args[1] : "KNmDmovs";
            Abrir(puerto, nombre);
            Console.WriteLine("Escuchando en net.tcp://localhost:" + puerto + "/" + nombre);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
