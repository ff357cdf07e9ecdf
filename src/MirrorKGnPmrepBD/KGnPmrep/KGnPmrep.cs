/*
 * Exposes a WCF service to COM clients by forwarding each IKGnPmrep and Midas.IAppServer call to
 * an IKGnPmrepWCF channel, then converting results and errors into forms COM can use.
 * Set_Appserver must run first to create the channel, and ProgramLogin next; both keep their
 * arguments in fields. On a CommunicationException or TimeoutException, some methods call
 * InicializaServer, which rebuilds the channel and replays the stored login, and then repeat the
 * call once, while others only rethrow. Most caught errors are rethrown as COMException. Service
 * faults keep their own message, and in several methods connection errors are replaced by a fixed
 * inactivity text. In some methods a DBNull input is replaced with a one-element array holding an
 * empty string before it is sent.
 */
using System;
using KGnPmrepBD.ServiceReference;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace KGnPmrepBD
{
    /// <summary>
    /// AutoDual gives COM clients a class interface with early-bound access to all public members,
    /// including the AS_* methods, under the ProgId shown.
    /// </summary>
    [
      ComVisible(true),
      ClassInterface(ClassInterfaceType.AutoDual),
      Guid("D08D1340-2D1F-42F5-B0F2-EA8BDC8D8654"),
      ProgId("KGnPmrepBD.KGnPmrep")
    ]
    public class KGnPmrep : IKGnPmrep, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy for every remote call. It is null until Set_Appserver runs and is replaced
        /// whenever Set_Appserver or InicializaServer runs. Dispose casts it to IClientChannel to
        /// close it.
        /// </summary>
        private IKGnPmrepWCF com;
        /// <summary>
        /// Fixed user-facing text used in place of the exception's own message for timeouts and, in
        /// several methods, for communication errors. It says the inactivity time was exceeded and
        /// asks the user to log in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Re-establishes the connection after a failure. It builds a new channel from the stored
        /// server and service, then replays ProgramLogin with the stored input. The contract
        /// requires a session, so the fresh channel needs the login before the failed call is
        /// repeated. A return of 1 from ProgramLogin counts as failure and is raised with the
        /// login's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Last login input, saved by ProgramLogin so that InicializaServer can replay it.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Outputs of a replayed login. Only the error text is read, for the exception that
        /// InicializaServer throws.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Saved by Set_Appserver so the channel can be rebuilt later.
        /// </summary>
        string g_server, g_service;
        public void Set_Appserver(string server, string service)
        {
            g_server = server;
            g_service = service;
            // The Channel of a wrapper built from server and service becomes the proxy for all
            // later calls.
            com = new KactusDiscovery.ServiceWrapper<IKGnPmrepWCF>(server, service).Channel;

        }

        /// <summary>
        /// Sends a batch of changes. On a communication error or timeout it reconnects and sends
        /// the same arguments once more.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object pData;
            try
            {
            pData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            // A null result is returned as DBNull.Value, which COM interop marshals as a Null
            // variant rather than an empty one.
            if (pData == null)
                return DBNull.Value;
            else
            return pData;
            }
            catch (FaultException e)
            {
                // FaultException must be caught before CommunicationException because it derives
                // from it. With the order reversed, service faults would take the retry path.
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
            // The retry runs inside the catch block, so an error from the second attempt leaves
            // the method without being converted to COMException.
            InicializaServer();
            pData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            if (pData == null)
                return DBNull.Value;
            else
            return pData;
            }
            catch (TimeoutException e2)
            {
                InicializaServer();
                pData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (pData == null)
                    return DBNull.Value;
                else
                    return pData;
            }
            catch (Exception e)
            {
                // Any other error is reported with its full type name directly followed by its
                // message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments into the shapes the contract takes, a non-null string and
        /// an object[] of parameters, then fetches records. It retries once after reconnecting on
        /// communication errors or timeouts.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";


            // Trace: DBNull becomes "" and then the array {""}; a scalar 5 becomes {5}; an
            // object[] {1, 2} is sent as it is.
            if (Params is DBNull)
                Params = "";
            object[] p_Params;
            if ((Params is object[]) && (!(Params is DBNull)))
            {
                p_Params = (object[])Params;
            }
            else
            {
                p_Params = new object[1];
                p_Params[0] = Params;
            }
            try
            {
                object pData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                // Params is set to "" after the call, so the caller never receives the parameter
                // array that the service returns through ref p_Params.
                Params = "";
                return pData;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {

            InicializaServer();
            object pData1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
            Params = "";
            return pData1;
            }
            catch (TimeoutException e2)
            {
                InicializaServer();
                object pData2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                Params = "";
                return pData2;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Data must be DBNull or an object[]. Any other value fails the cast before the try and
        /// reaches the caller as InvalidCastException rather than COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p_Data;
            if (!(Data is DBNull))
            {
                p_Data = (object[])Data;
            }
            else
            {
                // DBNull is sent as the one-element array {""}.
                p_Data = new object[1];
                p_Data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, p_Data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
                // Only communication errors are retried here; a timeout is reported with the fixed
                // inactivity text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p_Data);
            }
            catch (TimeoutException e2)
            {
                throw new COMException(e2.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: one retry after reconnecting on a communication error,
        /// and the fixed text on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e2)
            {
                throw new COMException(e2.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData travels by ref, so whatever the service sets is passed back to the COM caller,
        /// including on the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e2)
            {
                throw new COMException(e2.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row and RequestType are passed through unchanged, with the same reconnect-once rule as
        /// the methods above.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e2)
            {
                throw new COMException(e2.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// No reconnect here. A communication error is passed on with its own message and a timeout
        /// with the inactivity text. Params and OwnerData come back through ref as the service sets
        /// them.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (TimeoutException e2)
            {
                throw new COMException(e2.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Logs in with an object[] of login data and returns the service's result, where 1 means
        /// failure as InicializaServer reads it. On a communication error or timeout it reports
        /// failure the same way instead of throwing, with the exception message in p_txtError and 0
        /// in p_data_out.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast so that a later InicializaServer replays exactly what the
                // caller passed.
                g_data_in = p_data_in;
                object[] p_in = (object[])p_data_in;
                object[] p_out;
                int l_ret = com.ProgramLogin(p_in, out p_out, out p_txtError);
                p_data_out = p_out;
                return l_ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e1)
            {
                p_data_out = 0;
                p_txtError = e1.Message;
                return 1;
            }

            catch (TimeoutException e2)
            {
                p_data_out = 0;
                p_txtError = e2.Message;
                return 1;
            }
            catch (Exception e)
            {
                // Unlike the other methods, this one omits the type name.
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// Forwards an array request and returns the service's status along with its output array.
        /// DBNull input becomes {""}. No reconnect is tried, and both communication errors and
        /// timeouts report the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_in;
            if (pDataIN is System.DBNull)
            {
                p_in = new object[1];
                p_in[0] = "";
            }
            else
            {
                p_in = (object[])pDataIN;
            }
            try
            {
                object[] p_out;
                int l_ret = com.Generic(p_in, out p_out);
                pDataOUT = p_out;
                return l_ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + Message);
            }
            catch (TimeoutException e3)
            {
                throw new COMException(e3.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
               /// <summary>
               /// Returns the server's date and time. This method and the ones after it until
               /// EjecutarSQL never reconnect, and they wrap errors with two spaces between the
               /// type name and the text.
               /// </summary>
               public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Passes a program code through to the service; nothing is returned.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// pArrPrograma must be an object[]. The cast is inside the try, so a value of another type
        /// comes back as a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
           out object pDataOUT)
        {
            try
            {
                object[] p_arrPrograma = (object[])pArrPrograma;
                object[] p_out;
                com.BuscarPathProgramaArreglo(p_arrPrograma, pStParams, pStTipUsua, pStCodUsua, out p_out);
                pDataOUT = p_out;
               
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Returns the service's integer result for an object[] input, with the same error
        /// wrapping.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                object[] p_in = (object[])pDataIN;
                int l_ret = com.GenerarRMT(p_in);
                return l_ret;
             }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Forwards an object[] to the service and returns nothing.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_in = (object[])pDataIN;
                com.AsignaEmpresa(p_in);
            }   
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Runs an SQL request; the service returns a status, an output array and error text.
        /// Unlike the methods just above, it reconnects and repeats the call once on a
        /// communication error or timeout.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p_in = (object[])pDataIN;
                object[] p_out;
                int l_ret = com.EjecutarSQL(p_in, out p_out, out pStError);
                pDataOUT = p_out;
                return l_ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                // The input is cast again because p_in from the try block is out of scope in the
                // catch.
                object[] p_in = (object[])pDataIN;
                object[] p_out;
                int l_ret = com.EjecutarSQL(p_in, out p_out, out pStError);
                pDataOUT = p_out;
                return l_ret;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object[] p_in = (object[])pDataIN;
                object[] p_out;
                int l_ret = com.EjecutarSQL(p_in, out p_out, out pStError);
                pDataOUT = p_out;
                return l_ret;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel if one was created. A faulted channel is aborted because Close on a
        /// faulted WCF channel throws; otherwise Close ends the session normally.
        /// </summary>
        public void Dispose()
        {
	  if (com != null)
	  {
              if (((IClientChannel)com).State == CommunicationState.Faulted)
               {
                ((IClientChannel)com).Abort();
               }
              else
               {
                ((IClientChannel)com).Close();
               }
	  }
		
        }
    }
}
