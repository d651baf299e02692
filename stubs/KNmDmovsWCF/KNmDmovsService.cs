// Stand-in for the Kactus application server (KNmDmovsWCF): each answer is computed from the
// call's input or from what earlier calls stored. Providers, companies and exits outlive a session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Kactus.AppServerBridge.ServiceReference;

namespace KNmDmovsWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmDmovsService : IAppServerWcf
    {
        static readonly Dictionary<string, object> paquetes = new Dictionary<string, object>();
        static readonly Dictionary<string, object> parametros = new Dictionary<string, object>();
        public static readonly List<string> Empresas = new List<string>();
        public static readonly List<string> Salidas = new List<string>();
        bool sesionIniciada;

        void Entrar(string operacion)
        {
            Console.WriteLine(operacion);
            if (!sesionIniciada)
                throw new FaultException("Sesión no iniciada");
        }

        static object Buscar(Dictionary<string, object> proveedores, string ProviderName)
        {
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                return proveedores[ProviderName];
            }
        }

        static void Guardar(Dictionary<string, object> proveedores, string ProviderName, object valor)
        {
            lock (proveedores)
                proveedores[ProviderName] = valor;
        }

        static void Anotar(List<string> lista, string valor)
        {
            lock (lista)
                lista.Add(valor);
            Console.WriteLine("  " + valor);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin");
            pDataOUT = new object[0];
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario requerido";
                return 1;
            }
            sesionIniciada = true;
            pDataOUT = new object[] { pDataIN[0], DateTime.Now };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Entrar("AS_ApplyUpdates " + ProviderName);
            Guardar(paquetes, ProviderName, Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Entrar("AS_GetRecords " + ProviderName);
            RecsOut = 1;
            return Buscar(paquetes, ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Entrar("AS_DataRequest " + ProviderName);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Entrar("AS_GetProviderNames");
            lock (paquetes)
                lock (parametros)
                    return string.Join(",", paquetes.Keys.Union(parametros.Keys));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Entrar("AS_GetParams " + ProviderName);
            return Buscar(parametros, ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Entrar("AS_RowRequest " + ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Entrar("AS_Execute " + ProviderName);
            Guardar(parametros, ProviderName, Params);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Entrar("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Entrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Entrar("ActualizarSalidas");
            Anotar(Salidas, pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Entrar("BuscarPathProgramaArreglo");
            string carpeta = Path.GetDirectoryName(typeof(KNmDmovsService).Assembly.Location);
            pDataOUT = pArrPrograma.Select(codigo => (object)Path.Combine(carpeta, codigo + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Entrar("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Entrar("AsignaEmpresa");
            Anotar(Empresas, Convert.ToString(pDataIN[0]));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Entrar("EjecutarSQL");
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }
    }
}
