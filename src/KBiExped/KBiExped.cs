/*
 * Exposes a COM-callable application server that forwards each IKBiExped and Midas.IAppServer call
 * to the WCF contract IKBiExpedWCF through the channel held in com. Set_Appserver must run first
 * to build that channel, and ProgramLogin should run next, because its input is kept and replayed
 * by InicializaServer to rebuild the session. Array arguments arrive from COM as plain objects and
 * are cast or wrapped into object[] before forwarding. WCF errors become COMException; on a
 * CommunicationException some methods reconnect and retry once, while others only rethrow.
 */
using System;
using System.ServiceModel;

using KactusDiscovery;
using System.Runtime.InteropServices;
using KBiExpedBD.ServiceReference;

namespace KBiExpedBD
{
    /// <summary>
    /// AutoDual gives COM clients both early- and late-bound access to every public member, and
    /// ProgId lets scripts create the class by name.
    /// </summary>
    [ComVisible(true)]
    [Guid("9A87A0E4-5B46-4C56-ADDC-EC5F824D4DDA")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KBiExpedBD.KBiExped")]
    public class KBiExped : KBiExpedBD.IKBiExped, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel built by Set_Appserver. It stays null until that call, so any forwarded call
        /// made before it raises inside the try and comes back as a COMException from the last
        /// catch.
        /// </summary>
        IKBiExpedWCF com;
        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can log in again with the same data
        /// after the channel is rebuilt.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output and error text of a replayed login. Only InicializaServer reads the error text,
        /// to build its exception.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port arguments kept from Set_Appserver so the channel can be rebuilt with the
        /// same values.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        /// <summary>
        /// Text appended to the exception type name when a timeout or lost connection is reported,
        /// e.g. "System.TimeoutException" followed directly by this message.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        /// <summary>
        /// Forwards the update delta to the server. A null result is returned as DBNull.Value,
        /// which COM interop hands to the caller as a null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                var resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again, then retries once. An exception from the
                // retry is not caught here and reaches the caller as it is.
                InicializaServer();
                var resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (TimeoutException Err)
            {
                // After a timeout the channel is rebuilt, but the update is not retried; the
                // caller gets the inactivity message.
                InicializaServer();
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }

        }
        /// <summary>
        /// Normalises COM arguments before forwarding: a null CommandText becomes "", a DBNull
        /// Params becomes "". An object[] Params is passed as is, and any other value is wrapped in
        /// a one-element array, e.g. 5 becomes {5} and DBNull becomes {""}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] __Params;
            if (Params is object[] && !(Params is DBNull))
            {
                __Params = (object[])Params;
            }
            else
            {
                __Params = new object[1];
                __Params[0] = Params;
            }
            try
            {
                var resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref __Params, ref OwnerData);
                // The caller's ref Params is reset to "" instead of receiving the array the server
                // may have changed in __Params.
                Params = "";
                return resultado;

            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref __Params, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref __Params, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }

        }
        /// <summary>
        /// A DBNull Data is sent as {""}, an object[] is sent unchanged and any other value is
        /// wrapped as a one-element array.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] __Data;
            if (!(Data is DBNull))
            {
                __Data = Data as object[] ?? new object[] { Data };
            }
            else
            {
                __Data = new object[1];
                __Data[0] = "";
            }
            try
            {

                return com.AS_DataRequest(ProviderName, __Data);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, __Data);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }

        }
        /// <summary>
        /// Same error mapping as AS_DataRequest: reconnect and retry once on a lost connection,
        /// rethrow as COMException otherwise.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }

        }
        /// <summary>
        /// OwnerData is passed by reference, so whatever the server sends back reaches the COM
        /// caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }

        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }



        }
        /// <summary>
        /// No reconnect or retry here: a CommunicationException is turned straight into a
        /// COMException carrying its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }


        }
        /// <summary>
        /// Creates a new channel each time it is called and replaces com; InicializaServer calls it
        /// to reconnect with the stored values.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_servidor = valueA;
            g_puerto = valueB;
            com = new ServiceWrapper<IKBiExpedWCF>(valueA, valueB).Channel;
        }
        /// <summary>
        /// Stores the login input before casting it, so later reconnects replay it. A non-array
        /// input fails the cast and surfaces as a COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in=p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int __valor =  com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out=pDataOUT;
                return __valor;
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                // Connection and timeout errors are not thrown here: the method returns 0 with
                // p_data_out set to 0 and the error text in p_txtError.
                p_data_out = 0;
                p_txtError = Err.Message;
                return 0;
            }
            catch (TimeoutException Err)
            {
                p_data_out = 0;
                p_txtError = Err.Message;
                return 0;

            }
            catch (Exception Err)
            {
                throw new COMException(Err.Message);
            }
        }
        /// <summary>
        /// A DBNull input is sent as {""}, an array as is, and any other value as a one-element
        /// array; the server's int result is returned unchanged.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            
            object[] __pDataIN;
            if (pDataIN is System.DBNull)
            {
                __pDataIN = new object[1];
                __pDataIN[0] = "";
            }
            else
            {
                __pDataIN = pDataIN as object[] ?? new object[] { pDataIN };
            }


            try
            {
                object[] __pDataOUT;
                int valor=com.Generic(__pDataIN, out __pDataOUT);
                pDataOUT = __pDataOUT;

                return valor;
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + Err.Message);
            }
        }
        /// <summary>
        /// Returns the server's date and time. Errors here and in the methods below put two spaces
        /// between the exception type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();            
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Err.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Err.Message);
            }
        }
        /// <summary>
        /// pArrPrograma must be an object[]; any other value fails the cast and is reported with
        /// the exception type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] __pArrPrograma = (object[])pArrPrograma;
                object[] __pDataOUT;
                com.BuscarPathProgramaArreglo(__pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out __pDataOUT);
                pDataOUT = __pDataOUT;

            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Err.Message);
            }
        }
        /// <summary>
        /// Casts the input to object[] and returns the server's int result.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            
            try
            {
                object[] __pDataIN = (object[])pDataIN;
                return com.GenerarRMT(__pDataIN);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Err.Message);
            }
        }
        /// <summary>
        /// The input must be an object[]; the call returns nothing, so only an exception signals
        /// failure.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] __pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(__pDataIN);
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + "  " + Err.Message);
            }
        }
        /// <summary>
        /// On a lost connection the input is cast again inside the catch because the try block's
        /// locals are out of scope there; the retry is itself uncaught.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            
            try
            {
                object[] __pDataIN = (object[])pDataIN;
                object[] __pDataOUT;
                int __valor = com.EjecutarSQL(__pDataIN, out __pDataOUT, out pStError);
                pDataOUT = __pDataOUT;
                return __valor;
            }
            catch (FaultException Err)
            {
                throw new COMException(Err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] __pDataIN = (object[])pDataIN;
                object[] __pDataOUT;
                int __valor = com.EjecutarSQL(__pDataIN, out __pDataOUT, out pStError);
                pDataOUT = __pDataOUT;
                return __valor;
            }
            catch (TimeoutException Err)
            {
                // A timeout rebuilds the channel but does not re-run the SQL, so the caller
                // decides whether to repeat it.
                InicializaServer();
                throw new COMException(Err.GetType().FullName + "  " + Message);
            }
            catch (Exception Err)
            {
                throw new COMException(Err.GetType().FullName + "  " +Err.Message);
            }
        }
        /// <summary>
        /// Rebuilds the channel from the stored server and port, then replays the stored login.
        /// Only a login result of 1 raises here, with the error text the server returned;
        /// ProgramLogin's own fallback result of 0 lets the caller go on to its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        #region IDisposable Members
        private void OnChannelFaulted(object sender, System.EventArgs e)
        {

        }
        /// <summary>
        /// A channel in the Faulted state is aborted, because Close on a faulted WCF channel
        /// throws; any other state is closed normally.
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
        #endregion

    }
}
