/*
 * Exposes a COM object that forwards each call to a session WCF service channel and turns .NET
 * failures into COMException for the COM caller. Set_Appserver builds the channel from a server
 * and port and must run first. ProgramLogin runs next and keeps its input, so InicializaServer can
 * later rebuild the channel and log in again with the same data. Several data methods answer a
 * CommunicationException or TimeoutException by calling InicializaServer and repeating the call
 * once; the others report the failure, some with a fixed inactivity message. DBNull and non-array
 * values from COM are reshaped into the object arrays the service contract expects.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KSoFueexBD.ServiceReference;

namespace KSoFueexBD
{
    /// <summary>
    /// COM clients can create this object by its ProgId, and AutoDual gives them a dual class
    /// interface over every public member. Changing the public members therefore changes the
    /// interface that early-bound COM clients were built against.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("EC5BA78B-CA5B-4F6E-BC2D-B113A6430689")]
    [ProgId("KSoFueexBD.KSoFueex")]
    public class KSoFueex : IKSoFueex, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service proxy shared by every method. It stays null until Set_Appserver runs, and a call
        /// before that fails with a NullReferenceException that the catch-all clauses wrap in a
        /// COMException.
        /// </summary>
        private IKSoFueexWCF com = null;
        /// <summary>
        /// Input of the last ProgramLogin call, replayed by InicializaServer when the channel is
        /// rebuilt.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the replayed login and nothing else; g_Txterror becomes the
        /// COMException text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused whenever the channel is
        /// rebuilt.
        /// </summary>
        private string g_servidor;
        private string g_puerto;        
        /// <summary>
        /// Fixed inactivity text that replaces the exception message for timeouts and, in some
        /// methods, for communication failures, so the caller sees the exception type name followed
        /// by this text.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        // definición de constructor
        public KSoFueex()
        {     
        }

        #region Midas.IAppServer Members

        /// <summary>
        /// Rebuilds the channel from the stored server and port, then logs in again with the stored
        /// data; the order matters because the new session channel starts without a login. Only a
        /// login result of 1 throws. ProgramLogin returns 0 when the transport fails, so that case
        /// passes here and the retried call runs anyway.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);         
        }

        /// <summary>
        /// FaultException is caught first because it derives from CommunicationException.
        /// TimeoutException is a separate type, so both transport cases reach their own
        /// reconnect-and-retry branches.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object x, x1, x2;
            try
            {
                x = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a Null variant
                // rather than Empty.
                if (x == null)
                    return System.DBNull.Value;
                else
                    return x;
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                // Reconnects and repeats the call once. An exception from the reconnect or from
                // the repeated call leaves this method unwrapped, because the sibling catch
                // clauses don't cover code inside a catch block.
                InicializaServer();
                x1 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (x1 == null)
                    return System.DBNull.Value;
                else
                    return x1;
            }
            catch (TimeoutException TE)
            {
                InicializaServer();
                x2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (x2 == null)
                    return System.DBNull.Value;
                else
                    return x2;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] _Params;

            // The service gets an empty string instead of a null command text.
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            // The contract takes an object array, so any other value is wrapped as a single
            // element and an array passes through as is. A DBNull Params becomes "" above and then
            // [""]; a scalar 5 becomes [5].
            if (Params is Object[] && !(Params is System.DBNull))
                _Params = (object[])Params;
            else
            {
                _Params = new Object[1];
                _Params[0] = Params;
            }
            object x,x1,x2;

            try
            {
                x = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                // After every successful call the caller's Params is reset to an empty string, so
                // whatever the service wrote back into _Params is not returned.
                Params = "";
                return x;
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                // Retries with the same _Params array and CommandText after logging in again.
                InicializaServer();
                x1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return x1;
            }
            catch (TimeoutException te)
            {
                InicializaServer();
                x2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = "";
                return x2;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _Data;

            // DBNull becomes a one-element array holding an empty string, and a null Data goes on
            // as a null array. Any other non-array value fails the cast outside the try, so its
            // InvalidCastException is not turned into a COMException by the handlers below.
            if (Data is System.DBNull)
            {
                _Data = new Object[1];
                _Data[0] = "";
            }
            else
                _Data = (object[])Data;

            try
            {
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                // Only a CommunicationException gets a reconnect and a single retry here; a
                // timeout is reported with the inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer methods, no failure here leads to a reconnect, and a
        /// communication failure keeps its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                return;
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                throw new COMException(CE.Message);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        #endregion


        #region Métodos
        //aca para cambiar config
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;

            // The old channel is aborted, as it may be faulted, before the new one replaces it.
            // Every call after this goes through the new channel, which has no login until
            // ProgramLogin runs.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<IKSoFueexWCF>(servidor, puerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        } 

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted channel throws; a channel in any
        /// other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }

        #endregion

        #region Métodos Custom

        /// <summary>
        /// Logs in on the current channel. InicializaServer also calls it to log in again after
        /// rebuilding the channel.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {

                // The input is stored before the cast, so even input that fails the cast becomes
                // the data InicializaServer replays.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;               
                object[] _pDataOUT;

                int value = com.ProgramLogin(pDataIN, out _pDataOUT, out p_txtError);
                p_data_out = _pDataOUT;
                return value;
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException ce)
            {
                // Transport failures are not thrown. The caller gets 0, a boxed 0 as output and
                // the exception text, so only p_txtError tells this case apart from a service
                // result of 0.
                p_data_out = 0;
                p_txtError = ce.Message;
                return 0;
            }
            catch (TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;

            // A DBNull input becomes [""], as in AS_DataRequest. Other values are cast before the
            // try, so a non-array fails with an InvalidCastException that is not wrapped in a
            // COMException.
            if (pDataIN is System.DBNull)
            {
                _pDataIN = new Object[1];
                _pDataIN[0] = "";
            }
            else
                _pDataIN = (object[])pDataIN;
                       
            try
            {
                object[] _pDataOUT;
                int value = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return value;
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException ce)
            {
                // Neither failure kind reconnects here; both report the type name joined to the
                // inactivity text with no separator.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                // From here on, the messages put two spaces between the type name and the text.
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                // The cast is inside the try, so a non-array argument surfaces as a COMException
                // naming InvalidCastException.
                object[] _pArrPrograma = (object[])pArrPrograma;
                object[] _pDataOUT;

                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;

            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException CE)
            {
                throw new COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT,out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int value = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return value;
            }
            catch (FaultException FE)
            {
                throw new COMException(FE.Message);
            }
            catch (CommunicationException CE)
            {//si KO -> re intenta conectar que es open de nuevo
                // Reconnects and runs the statement again with a fresh cast of the input. As in
                // AS_ApplyUpdates, a failure during the retry leaves the method unwrapped.
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int value1 = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return value1;
            }
            catch (TimeoutException CE)
            {//si KO -> re intenta conectar que es open de nuevo
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int value1 = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return value1;
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }
        #endregion Métodos Custom
    }

    #region KSO_Generic_IKSoFueex
    /// <summary>
    /// COM interface for the methods beyond IAppServer. Changing its GUID, its methods or their
    /// order changes the interface that COM clients compiled against it see.
    /// </summary>
    [Guid("D7593F2F-A8C3-4355-8DB2-06532BE48FB5")]
    [ComVisible(true)]
    public interface IKSoFueex
    {
        /// <summary>
        /// Must be called first, because each later call uses the channel it creates.
        /// </summary>
        void Set_Appserver(string servidor, string puerto);

        /// <summary>
        /// Returns the service's code. The implementation returns 0 with the error text when the
        /// transport fails, and InicializaServer treats only 1 as a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    #endregion KSO_Generic_IKSoFueex
}
