/*
 * Exposes a WCF application-server service to COM callers through the interfaces IAppServerClient
 * and Midas.IAppServer. Every method forwards its call to the channel held in `com` and converts
 * COM-style arguments (DBNull, single values, boxed arrays) into the `object[]` shapes the WCF
 * contract needs. WCF exceptions are rethrown as COMException. Set_Appserver must run first
 * because it creates the channel, and ProgramLogin records its input so that InicializaServer can
 * rebuild the channel and log in again. Some methods call InicializaServer after a communication
 * failure or timeout and retry the call once, while the others report the failure. Dispose
 * releases the channel.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace Kactus.AppServerBridge
{
    /// <summary>
    /// COM-visible interface with a fixed GUID, which registered COM clients bind to. It lists the
    /// operations besides the AS_ ones, and AppServerClient implements them by forwarding to the
    /// WCF contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("AC5059DA-338A-42C4-95BE-0776B4A614AD")]
    public interface IAppServerClient
    {
        /// <summary>
        /// Stores the two values and opens a new channel with them; see the implementation for why
        /// it must be called before any other member.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// Validaciones de conexión a los programas
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        /// <summary>
        /// Ejecuta código genérico en el servidor
        /// </summary>
        int Generic(
                object pDataIN
             , out object pDataOUT
            );
        /// <summary>
        /// Busca la fecha de hoy en el servidor
        /// </summary>
        /// <returns></returns>
        DateTime BuscarFechaServidor();
        /// <summary>
        /// Forwards the program code to the server; communication errors and timeouts are reported,
        /// not retried.
        /// </summary>
        void ActualizarSalidas(string pStCodProg);
        /// <summary>
        /// Busca en que path están los diferentes ejecutables del arreglo que
        /// corresponde al módulo o menú
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,
            string pStTipUsua, string pStCodUsua, out object pDataOUT);
        /// <summary>
        /// Takes a boxed `object[]`, which the implementation casts before sending and passes back
        /// the server's integer result.
        /// </summary>
        int GenerarRMT(
               object  pDataIN
            );
        /// <summary>
        /// Takes a boxed `object[]`; the call returns nothing, and every failure surfaces as a
        /// COMException.
        /// </summary>
        void AsignaEmpresa(object  pDataIN);
        /// <summary>
        /// The only member of this interface that reconnects and retries after a communication
        /// failure or timeout.
        /// </summary>
        int EjecutarSQL(object  pDataIN, out object pDataOUT, out string pStError
            );
    }

    /// <summary>
    /// AutoDual exposes the class's public members directly to COM as a dual interface. The ProgId
    /// lets late-bound clients create the object by that name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("3E49CC62-5D72-455D-87C6-615B22A8DDCD")]
    [ProgId("KNmDmovsBD.KNmDmovs")]
    public class AppServerClient : IAppServerClient, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel proxy. It is null until Set_Appserver runs, and InicializaServer replaces it
        /// on every reconnect.
        /// </summary>
        ServiceReference.IAppServerWcf com;
        /// <summary>
        /// Appended to the exception type name when a call fails by timeout or communication error
        /// and is not retried; the text asks the user to log in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// g_data_in holds the last input given to ProgramLogin so InicializaServer can replay it.
        /// The other two receive the outputs of that replay.
        /// </summary>
        object g_data_in, g_data_out;
        string g_Txterror;
        /// <summary>
        /// The last arguments given to Set_Appserver, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        string g_servidor;
        string g_servicio;

        /// <summary>
        /// Forwards to the server. A null result becomes DBNull.Value, which COM interop hands over
        /// as a null variant. A communication error or timeout triggers one reconnect and retry; an
        /// exception from the retried call is not caught by the later clauses and propagates as is.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
           
               object resultado;
            try
            {
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado==null)
                    return DBNull.Value;
                else
                return resultado;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of that one; otherwise a server-side fault would trigger a reconnect
                // instead of being reported with the fault's message.
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuilds the channel and logs in again with the stored input, then repeats the
                // same call once with the same arguments.
                InicializaServer();
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado==null)
                    return DBNull.Value;
                else
                return resultado;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                    if (resultado==null)
                    return DBNull.Value;
                else
                return resultado;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, e.g.
                // "System.InvalidCastException" directly followed by the message text.
                throw new System.Runtime.InteropServices.COMException((ex.GetType().FullName + ex.Message));
            } 
        }

        /// <summary>
        /// Normalizes the COM arguments before the call, because the contract takes `ref object[]`
        /// for Params. The caller's Params is overwritten with "" afterwards, so anything the
        /// server writes into pParams is not handed back.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";
            // DBNull is turned into "" so that the branch below wraps it as a one-element array.
            if (Params is DBNull)
                Params = "";
           object[] pParams;
            // An `object[]` is passed through unchanged, and any other value is wrapped. For
            // example, Params = 5 gives {5}, and Params = DBNull gives {""}.
            if (Params is object[] && !(Params is DBNull))
             {
                    pParams = (object[])Params;
             }
             else
             {
                 pParams = new object[1];
                 pParams[0] = Params;
            }

             object resultado;
             try
            {
                 resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                 // Reset after each successful call, including the retried calls below.
                 Params = "";
                 return resultado;
            }
                catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                catch (System.ServiceModel.CommunicationException)
            {
InicializaServer();
                resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return resultado;
            }
                catch (System.TimeoutException)
            {
                InicializaServer();
                resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException((ex.GetType().FullName + ex.Message));
            }
        }

        /// <summary>
        /// Data must be DBNull or an `object[]`. DBNull is sent as {""}, and null passes the cast
        /// as a null array. The cast happens outside the try, so another type throws
        /// InvalidCastException without conversion to COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
          object[] pData;
        if (!(Data is DBNull))
        pData = (object [])Data;
        else
        {
       pData = new object[1];
        pData[0] = "";
        }
         try
            {
                return (com.AS_DataRequest(ProviderName, pData));
            }
         catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
         catch (System.ServiceModel.CommunicationException)
            {
// Only communication errors reconnect and retry here; timeouts are reported with Message.
InicializaServer();
                return (com.AS_DataRequest(ProviderName, pData));
            }
         catch (System.TimeoutException tex)
         {
         // A timeout is not retried, and the caller sees the exception type name followed by
         // Message.
         throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
         }
         catch (Exception ex)
         {
         throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
         }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one reconnect and retry on a communication
        /// error, and a reported timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
            return com.AS_GetProviderNames();
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException)
            {
InicializaServer();
                return com.AS_GetProviderNames();
            }
                 catch (System.TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException( ex.GetType().FullName + ex.Message );
            }
        }
        /// <summary>
        /// Same handling as AS_GetProviderNames; OwnerData is passed by reference, so the server
        /// can change it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
        try
            {
                 return com.AS_GetParams(ProviderName, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
                catch (System.TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Row is passed as given, with no DBNull conversion; the retry and reporting rules match
        /// AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
        try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                catch (System.ServiceModel.CommunicationException)
            {
InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
                catch (System.TimeoutException tex)
            {
                 throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Never reconnects: a communication error is reported with its own message, unlike the
        /// other AS_ methods.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
        try
            {
         com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
        catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
        catch (System.ServiceModel.CommunicationException comex)
            {
                throw new System.Runtime.InteropServices.COMException(comex.Message);
            }
        catch (System.TimeoutException tex)
         {
         throw new System.Runtime.InteropServices.COMException((tex.GetType().FullName + Message));
         }
         catch (Exception ex)
         {
         
         throw new System.Runtime.InteropServices.COMException((ex.GetType().FullName + ex.Message));
         }
        }
        /// <summary>
        /// Reconnects by opening a new channel with the stored server values and replaying the
        /// stored login input. It assumes Set_Appserver and ProgramLogin have already run. Because
        /// ProgramLogin returns 1 on a communication error or timeout, an unreachable server
        /// surfaces here as a COMException carrying that error's text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor,g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }
        /// <summary>
        /// Until this runs `com` is null, so every other member fails. The generic type argument
        /// selects the WCF contract, and the two values go to ServiceWrapper unchanged.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_servidor = valueA;
            g_servicio = valueB;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IAppServerWcf>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Validaciones de conexión a los programas
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // The input is saved before the cast and the call, so even a failed attempt becomes
            // what reconnects replay. A non-array input throws InvalidCastException, which the
            // last clause reports with its message only.
            try
            {
              
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int result = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return result;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                catch (System.ServiceModel.CommunicationException comex)
            {
                // Communication errors and timeouts are returned as code 1 with the message
                // instead of being thrown. InicializaServer tests for this 1. The output becomes a
                // boxed 0, not an array.
                p_data_out = 0;
                p_txtError = comex.Message;
                 return 1;
            }
                 catch (System.TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        #region IAppServerClient Members
        /// <summary>
        /// Ejecuta código genérico en el servidor
        /// </summary>
        public int Generic(
                object pDataIN
             , out object pDataOUT
            )
        {
            // DBNull becomes {""}, and any other value must be an `object[]`. The cast is outside
            // the try, so a wrong type is not converted to COMException.
            object[] _pDataIN;
            if (pDataIN is DBNull)
            {
                 _pDataIN = new object[1];
                 _pDataIN[0] = "";
            }
            else
                _pDataIN=(object[])pDataIN;

            try
            {
                object[] _pDataOUT;
                int result = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return result;
            }
                catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                catch (System.ServiceModel.CommunicationException comex)
            {
                // No retry here: communication errors and timeouts both give the type name
                // followed by Message.
                throw new System.Runtime.InteropServices.COMException(comex.GetType().FullName + Message);
            }
                catch (System.TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Busca la fecha de hoy en el servidor
        /// </summary>
        /// <returns></returns>
        public DateTime BuscarFechaServidor()
        {
            // In this method and the ones below, the type name and message are separated by two
            // spaces.
            try
            {
            return com.BuscarFechaServidor();
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException comex)
            {
                throw new System.Runtime.InteropServices.COMException(comex.GetType().FullName + "  " + Message);
            }
                 catch (System.TimeoutException tex)
            {
                 throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
            // Communication errors and timeouts are reported with Message, not retried.
            com.ActualizarSalidas(pStCodProg);
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException comex)
            {
                throw new System.Runtime.InteropServices.COMException(comex.GetType().FullName + "  " + Message);
            }
                 catch (System.TimeoutException tex)
            {
                 throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Busca en que path están los diferentes ejecutables del arreglo que
        /// corresponde al módulo o menú
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array input is reported as a COMException
                // starting with "System.InvalidCastException  ".
                object[] _pArrPrograma =(object[])pArrPrograma;
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException comex)
            {
                throw new System.Runtime.InteropServices.COMException(comex.GetType().FullName + "  " + Message);
            }
                 catch (System.TimeoutException tex)
            {
                 throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(
                object  pDataIN
            )
        {
            try
            {
                // As above, a wrong input type becomes a COMException through the last clause.
                object[] _pDataIN = (object[])pDataIN;
            return com.GenerarRMT(_pDataIN);
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException comex)
            {
                throw new System.Runtime.InteropServices.COMException(comex.GetType().FullName + "  " + Message);
            }
                 catch (System.TimeoutException tex)
            {
                 throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object  pDataIN)
        {
            try
            {
                // The same cast handling as GenerarRMT applies.
                object[] _pDataIN = (object[])pDataIN;
            com.AsignaEmpresa(_pDataIN);
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException comex)
            {
                throw new System.Runtime.InteropServices.COMException(comex.GetType().FullName + "  " + Message);
            }
                 catch (System.TimeoutException tex)
            {
                 throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
                
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The only IAppServerClient member that reconnects and retries once after a communication
        /// error or timeout. The error text in pStError comes from the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError
            )
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
            }
                 catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
                 catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because the variables declared in the try block are out of
                // scope here.
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
                
            }
                 catch (System.TimeoutException)
            {
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return result;
                
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel must be aborted, because Close on a Faulted channel throws; any
        /// other state is closed normally. The channel proxy is cast to IClientChannel to reach
        /// these members.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)(com)).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)(com)).Abort();
                    
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)(com)).Close();
                }

            }
        }



        #endregion
    }

}
