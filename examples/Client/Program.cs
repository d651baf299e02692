// Lo que hace el cliente Delphi MIDAS: crea AppServerClient, se conecta, inicia sesión y llama al servidor.
// Uso: Client.exe servidor nombre usuario   (p. ej. localhost:8523 KNmDmovs admin)
using System;
using System.Text;
using Kactus.AppServerBridge;

namespace Client
{
    static class Program
    {
        static int Main(string[] args)
        {
            using (AppServerClient cliente = new AppServerClient())
            {
                // Nothing checks args.Length, so with fewer than three arguments indexing args
                // throws before any connection is made; args[2] is the user name sent in the login
                // below.
                cliente.Set_Appserver(args[0], args[1]);
                object datosSalida;
                string error;
                // A nonzero result means the server refused the login, and the error text explains
                // why; the program then exits with code 1 without calling anything else.
                if (cliente.ProgramLogin(new object[] { args[2] }, out datosSalida, out error) != 0)
                {
                    Console.WriteLine("Ingreso rechazado: " + error);
                    return 1;
                }
                // The cast assumes the server returns an object array; against KNmDmovsService
                // this prints the user followed by the server time.
                Console.WriteLine("Ingreso: " + string.Join(" ", (object[])datosSalida));
                Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());

                int errores, registros;
                object ownerData = null, parametros = DBNull.Value;
                // The bytes are stored under the provider name dspEmpleados, so the AS_GetRecords
                // call that follows can read them back from the same provider.
                cliente.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("paquete MIDAS"), 0, out errores, ref ownerData);
                byte[] paquete = (byte[])cliente.AS_GetRecords("dspEmpleados", -1, out registros, 0, "", ref parametros, ref ownerData);
                Console.WriteLine("Paquete leído: " + Encoding.UTF8.GetString(paquete) + " (" + registros + " registro, " + errores + " errores)");

                object resultadoSql;
                int codigo = cliente.EjecutarSQL(new object[] { "SELECT * FROM empleados" }, out resultadoSql, out error);
                // The error text is appended with no separator and is empty when the code is 0.
                Console.WriteLine("EjecutarSQL: " + codigo + " " + string.Join(" ", (object[])resultadoSql) + error);
            }
            return 0;
        }
    }
}
