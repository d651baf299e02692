/*
 * Each test gets a new instance of this class, so each one opens its own KNmDmovsService host on a
 * local port and points the real AppServerClient at it, and Dispose closes both. Tests first log
 * in through Ingresar, because every stub operation except ProgramLogin throws "Sesión no
 * iniciada" in a session that has not logged in. Each assertion is checked against what the stub
 * computes from the call's input or from data an earlier call stored. Reabrir restarts the host so
 * the client has to reconnect, and server faults are expected to reach the caller as COMException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmDmovsWCF;
using Xunit;

namespace Kactus.AppServerBridge.Tests
{
    // Cada prueba aloja el servidor de reemplazo en un puerto local y lo usa por medio del AppServerClient real.
    public class AppServerClientTests : IDisposable
    {
        /// <summary>
        /// Every test uses this fixed port; xUnit runs the tests of one class one after another,
        /// and Dispose closes each host before the next test opens the port again.
        /// </summary>
        const int Puerto = 8611;
        /// <summary>
        /// The field initializer runs before the constructor, so the server is already listening
        /// when Set_Appserver is called; the field is not readonly because Reabrir replaces it.
        /// </summary>
        ServiceHost host = KNmDmovsWCF.Program.Abrir(Puerto, "KNmDmovs");
        readonly AppServerClient cliente = new AppServerClient();

        public AppServerClientTests()
        {
            cliente.Set_Appserver("localhost:" + Puerto, "KNmDmovs");
        }

        public void Dispose()
        {
            cliente.Dispose();
            host.Close();
        }

        int Ingresar(string usuario, out object datos, out string error)
        {
            return cliente.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        /// <summary>
        /// Asserts success so that a failed login stops the test right here, before any call that
        /// would fail with "Sesión no iniciada".
        /// </summary>
        void Ingresar()
        {
            object datos;
            string error;
            Assert.Equal(0, Ingresar("admin", out datos, out error));
        }

        /// <summary>
        /// Closing the host ends the client's session, and service instances on the new host start
        /// without a login; stored providers survive because the stub keeps them in static
        /// dictionaries.
        /// </summary>
        void Reabrir()
        {
            host.Close();
            host = KNmDmovsWCF.Program.Abrir(Puerto, "KNmDmovs");
        }

        [Fact]
        public void ProgramLogin_ConectaEIngresa()
        {
            object datos;
            string error;
            Assert.Equal(0, Ingresar("admin", out datos, out error));
            Assert.Equal("admin", ((object[])datos)[0]);
            Assert.Equal(1, Ingresar("", out datos, out error));
            Assert.Equal("Usuario requerido", error);
            host.Close();
            // With the host closed, ProgramLogin returns 1 instead of throwing, so the client
            // reports a failed connection at login as a rejected result.
            Assert.Equal(1, Ingresar("admin", out datos, out error));
        }

        [Fact]
        public void IAppServer_LeeYEscribeProveedores()
        {
            Ingresar();
            Midas.IAppServer midas = cliente;
            int errores, registros;
            object ownerData = null, parametros = DBNull.Value, parametrosExecute = "empleado=1";
            // The stub returns null here, so expecting DBNull.Value shows that the client turns a
            // null result into DBNull.Value.
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3 }, 0, out errores, ref ownerData));
            Assert.Equal(0, errores);
            Assert.Equal(new byte[] { 1, 2, 3 }, midas.AS_GetRecords("dspEmpleados", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal(1, registros);
            // Provider names come from static dictionaries shared by all tests and joined with
            // commas, so other tests may have added names; this checks membership, not equality.
            Assert.Contains("dspEmpleados", ((string)midas.AS_GetProviderNames()).Split(','));
            // AS_Execute stores Params under dspNomina, and AS_GetParams returns that same value.
            midas.AS_Execute("dspNomina", "", ref parametrosExecute, ref ownerData);
            Assert.Equal("empleado=1", midas.AS_GetParams("dspNomina", ref ownerData));
            Assert.Equal("fila", midas.AS_RowRequest("dspEmpleados", "fila", 0, ref ownerData));
            Assert.Equal("dato", midas.AS_DataRequest("dspEmpleados", new object[] { "dato" }));
        }

        [Fact]
        public void Generic_DevuelveElArregloYConvierteDBNull()
        {
            Ingresar();
            object datos;
            Assert.Equal(2, cliente.Generic(new object[] { "a", 5 }, out datos));
            Assert.Equal(new object[] { "a", 5 }, datos);
            // The stub returns the array length and echoes the array back, so a count of 1 with {
            // "" } shows that the client sends DBNull.Value as a one-element array holding an
            // empty string.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            Ingresar();
            // Server and test run in the same process and share one clock, so a one-minute window
            // either way is enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnPathPorPrograma()
        {
            Ingresar();
            object datos;
            // The stub ignores the last three arguments and maps each code to <folder of the stub
            // assembly>\<code>.exe.
            cliente.BuscarPathProgramaArreglo(new object[] { "KNM001", "KNM002" }, "", "A", "admin", out datos);
            string carpeta = Path.GetDirectoryName(typeof(KNmDmovsService).Assembly.Location);
            Assert.Equal(new object[] { Path.Combine(carpeta, "KNM001.exe"), Path.Combine(carpeta, "KNM002.exe") }, datos);
        }

        [Fact]
        public void GenerarRMT_CuentaLosDatos()
        {
            Ingresar();
            Assert.Equal(3, cliente.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresaYActualizarSalidas_LleganAlServidor()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { "EMP07" });
            cliente.ActualizarSalidas("KNM007");
            // Empresas and Salidas are public static lists that keep growing across tests, so the
            // test reads them directly and checks membership.
            Assert.Contains("EMP07", KNmDmovsService.Empresas);
            Assert.Contains("KNM007", KNmDmovsService.Salidas);
        }

        [Fact]
        public void EjecutarSQL_DevuelveLaRespuestaOElError()
        {
            Ingresar();
            object datos;
            string error;
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, datos);
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Ingresar();
            cliente.Dispose();
            // The client wraps the failure in a COMException whose message includes the name of
            // the exception that was raised.
            COMException ex = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", ex.Message);
        }

        [Fact]
        public void FallasDelServidor_LleganComoCOMException()
        {
            int registros;
            object ownerData = null, parametros = DBNull.Value;
            // No login has happened yet, so the stub's FaultException reaches the caller as a
            // COMException with the same message.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => cliente.BuscarFechaServidor()).Message);
            Ingresar();
            Assert.Equal("Proveedor desconocido: dspNinguno", Assert.Throws<COMException>(
                () => cliente.AS_GetRecords("dspNinguno", -1, out registros, 0, "", ref parametros, ref ownerData)).Message);
        }

        [Fact]
        public void Reconexion_VuelveAIngresarYReintenta()
        {
            Ingresar();
            int errores, registros;
            object ownerData = null, parametros = DBNull.Value;
            cliente.AS_ApplyUpdates("dspReconexion", new byte[] { 7 }, 0, out errores, ref ownerData);
            Reabrir();
            // The bytes stored before the restart are still readable, which requires the client to
            // have logged in again on the new host; a null CommandText is also accepted.
            Assert.Equal(new byte[] { 7 }, cliente.AS_GetRecords("dspReconexion", -1, out registros, 0, null, ref parametros, ref ownerData));
            Reabrir();
            object datos;
            string error;
            // A second restart shows that reconnecting works more than once.
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
        }

        [Fact]
        public void Reconexion_IngresoRechazadoTerminaEnCOMException()
        {
            Ingresar();
            object datos;
            string error;
            Assert.Equal(1, Ingresar("", out datos, out error));
            Reabrir();
            // The only login that sends an empty user is the rejected one above, so "Usuario
            // requerido" shows that the client's login after reconnecting reused that last,
            // rejected input and reported the refusal as a COMException.
            Assert.Equal("Usuario requerido", Assert.Throws<COMException>(
                () => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error)).Message);
        }
    }
}
