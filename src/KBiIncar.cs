/*
 * Exposes a COM class that forwards each IAppServer and IKBiIncar call to a remote WCF service
 * over a session channel, which Set_Appserver builds from two aliases. COM variant arguments are
 * reshaped into the object[] forms the service contract takes, and DBNull is replaced by
 * placeholder values. Service faults and most other errors are rethrown as COMException. For
 * several operations a connection failure, and for some a timeout, calls InicializaServer. It
 * rebuilds the channel and replays the last ProgramLogin input, and the call is then retried once
 * outside any catch, so a second failure is not wrapped. Dispose closes or aborts the channel.
 */
using System;
using KactusDiscovery;
using KBiIncarBD.ServiceReference;
using Midas;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KBiIncarBD
{
    /// <summary>
    /// The fixed CLSID and ProgId let COM clients create the class by name, and AutoDual exposes
    /// the public members to both early-bound and late-bound callers.
    /// </summary>
    [ComVisible(true)]
    [Guid("EF031389-C008-4554-AEF6-1D8037C2D142")]
    [ProgId("KBiIncarBD.KBiIncar")]
    [ClassInterface(ClassInterfaceType.AutoDual)]

    public class KBiIncar : IKBiIncar, IAppServer, IDisposable
    {
        /// <summary>
        /// Session channel to the service; it is null until Set_Appserver runs and is replaced on
        /// every reconnect.
        /// </summary>
        IKBiIncarWCF com;
        /// <summary>
        /// Inactivity text that asks the user to sign in again; it is appended after the exception
        /// type name when a connection failure or timeout is reported without a retry.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, saved by ProgramLogin so that InicializaServer can repeat that login
        /// on a new channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Out slots for the replayed login; only g_Txterror is read, and it becomes the
        /// COMException text when that login fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Aliases kept by Set_Appserver so that a reconnect targets the same aliases.
        /// </summary>
        string g_applicationAlias;
        string g_dataBaseAlias;
        /// <summary>
        /// COM activation needs a public parameterless constructor. No channel exists until
        /// Set_Appserver is called, so before that the service calls fail with a COMException
        /// wrapping a NullReferenceException.
        /// </summary>
        public KBiIncar()
        {
        }

        /// <summary>
        /// Reconnects in a fixed order: first the channel is rebuilt, then the login is replayed on
        /// it. The contract requires sessions, and a new channel starts a session that has not seen
        /// the login.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_applicationAlias,g_dataBaseAlias);
            // A login result of 1, also returned for a communication failure or timeout inside
            // ProgramLogin, is treated as failure and its error text is thrown.
            if (ProgramLogin(g_data_in, out g_data_out,out g_Txterror) == 1)
            {
                // This is thrown from inside the caller's catch block, so the COM client gets the
                // login error text instead of the original connection failure, and no retry
                // happens.
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores both aliases for later reconnects and replaces the channel, aborting the earlier
        /// one, which may be faulted.
        /// </summary>
        public void Set_Appserver(string applicationAlias, string dataBaseAlias)
        {
            g_applicationAlias = applicationAlias;
            g_dataBaseAlias = dataBaseAlias;
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            // Every member reads com at call time, so the new channel takes effect on the next
            // call, including the retry right after InicializaServer.
            com = new ServiceWrapper<IKBiIncarWCF>(
            applicationAlias, //Application Alias 
            dataBaseAlias)     // DataBaseID Alias
            .Channel; 
        }
        #region "Interface IAppServer"
        /// <summary>
        /// A null result becomes DBNull.Value, which COM interop passes as a Null variant rather
        /// than Empty.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch must stay first;
            // otherwise a service fault would trigger a reconnect and a second submission of the
            // same delta.
            try
            {
                object oReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oReturn == null)
                {
                    return System.DBNull.Value;
                }
                return oReturn;
            }
            catch (FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and submit once more; ErrorCount and OwnerData then come from this
                // second call.
                InicializaServer();
                object oReturn1 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oReturn1 == null)
                {
                    return System.DBNull.Value;
                }
                return oReturn1;
            }
            catch (TimeoutException)
            {
                // Timeouts also reconnect here, although most other members report a timeout
                // without retrying.
                InicializaServer();
                object oReturn1 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oReturn1 == null)
                {
                    return System.DBNull.Value;
                }
                return oReturn1;
            }
            catch (Exception ex)
            {
                // The type name is joined to the message with no separator.
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Arguments are normalised before the call: a null CommandText becomes an empty string,
        /// and Params always reaches the service as an object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params turns into an empty string and is then wrapped, so the service
            // receives a one-element array holding an empty string.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] oParams;
            // An incoming array passes through as is, while a single value such as 5 becomes the
            // array {5}.
            if (Params is object[] && !(Params is System.DBNull) )
            {
                oParams = (object[])Params;
            }
            else
            {
                oParams = new object[1];
                oParams[0] = Params;
            }
            try
            {
                object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                // Params is set to an empty string on return, so changes the service makes through
                // the ref array never reach the COM caller.
                Params = "";
                return oReturn;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and repeat the call with the same normalised arguments.
                InicializaServer();
                object oReturn1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                Params = "";
                return oReturn1;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object oReturn1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                Params = "";
                return oReturn1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //-------------------------Metodo AS_DataRequest--------------------------
        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Data is cast before the try, so a value that is neither DBNull nor an object[]
            // escapes as an InvalidCastException instead of a COMException.
            object[] oData;
            if (!(Data is System.DBNull))
            {
                oData = (object[])Data;
            }
            else 
            {
                // DBNull is sent as a one-element array holding an empty string.
                oData = new object[1];
                oData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, oData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only connection failures reconnect and retry in this method; a timeout is
                // reported with the inactivity Message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, oData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        //-------------------------Metodo AS_GetProviderNames--------------------------
        public object AS_GetProviderNames()
        {
            try
            {
                // Same recovery as AS_DataRequest: one reconnect and retry on a connection
                // failure, none on a timeout.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException (ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        //-------------------------Metodo AS_GetParams--------------------------
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData goes both ways by ref, so the value the service returns replaces the
                // caller's.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        //-------------------------Metodo AS_RowRequest--------------------------
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded unchanged, without the DBNull or array handling used by
                // AS_DataRequest.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        //-------------------------Metodo AS_Execute--------------------------
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // No reconnect happens here: a connection failure is rethrown with its own text,
                // so the caller sees the channel error rather than the inactivity Message.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        //-------------------------Metodo ProgramLogin--------------------------
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // The input is saved before the call so that InicializaServer can replay this exact
            // login later, even if this attempt fails.
            try
            {
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which is rethrown as a
                // COMException carrying only its message.
                object[] ListaParam = (object[])p_data_in;
                object[] ListaParamOut;
                int valor = com.ProgramLogin(ListaParam, out ListaParamOut, out p_txtError);
                p_data_out = ListaParamOut;
                return valor;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection failures come back as result 1, with the exception text and a boxed 0
                // as output, rather than as an exception.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        //-------------------------Metodo GENERIC--------------------------
        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull input is sent as a one-element array holding an empty string; anything else
            // must be an object[].
            object[] ListaParam = null ;
            if (pDataIN is System.DBNull)
            {
                ListaParam = new object[1];
                ListaParam[0] = "";
            }
            else
            {
                // The cast sits outside the try, so a wrong argument type escapes as an
                // InvalidCastException.
                ListaParam = (object[])pDataIN;
            }
            try
            {
                object[] ListaParamOut;
                int valor = com.Generic(ListaParam, out ListaParamOut);
                pDataOUT = ListaParamOut;
                return valor;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Neither connection failures nor timeouts retry here; both report the type name
                // followed by the inactivity Message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //-------------------------Metodo BuscarFechaServidor--------------------------
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // From here on, error texts put two spaces between the exception type name and the
                // message, unlike the AS_ members.
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //-------------------------Metodo ActualizarSalidas--------------------------
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // A connection failure is not retried, so the call is lost and the caller must try
                // again.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //-------------------------Metodo BuscarPathProgramaArreglo--------------------------
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument becomes a COMException
                // naming InvalidCastException.
                object[] ListaParam = (object[])pArrPrograma;
                object[] ListaParamOut;
                com.BuscarPathProgramaArreglo(ListaParam, pStParams, pStTipUsua, pStCodUsua, out ListaParamOut);
                // pDataOUT is set only when the service call returns; every failure path throws
                // instead.
                pDataOUT = ListaParamOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //-------------------------Metodo GenerarRMT--------------------------
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] ListaParam = (object[])pDataIN;
                // Returns the service's integer as is; like the other custom members except
                // EjecutarSQL, it does not reconnect on failure.
                return com.GenerarRMT(ListaParam);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //-------------------------Metodo AsignaEmpresa--------------------------
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] ListaParam = (object[])pDataIN;
                // No output is returned, so success is signalled only by the absence of a
                // COMException.
                com.AsignaEmpresa(ListaParam);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //-------------------------Metodo EjecutarSQL--------------------------
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // Unlike the other custom members, this one reconnects and retries on both
                // connection failures and timeouts.
                object[] ListaParam = (object[])pDataIN;
                object[] ListaParamOut;
                int valor = com.EjecutarSQL(ListaParam, out ListaParamOut, out pStError);
                pDataOUT = ListaParamOut;
                return valor;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // pDataIN is cast again because the first cast's variable is scoped to the try.
                // The retried call is not guarded, so its failure reaches the caller unwrapped.
                InicializaServer();
                object[] ListaParam = (object[])pDataIN;
                object[] ListaParamOut;
                int valor = com.EjecutarSQL(ListaParam, out ListaParamOut, out pStError);
                pDataOUT = ListaParamOut;
                return valor;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[]ListaParam = (object[])pDataIN;
                object[] ListaParamOut;
                int valor = com.EjecutarSQL(ListaParam, out ListaParamOut, out pStError);
                pDataOUT = ListaParamOut;
                return valor;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region IDisposable Members
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Closing a faulted channel throws, so a faulted channel is aborted and any other channel
        /// is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.ICommunicationObject)com).Close();
                }
            }
        }
        #endregion
    }
}
