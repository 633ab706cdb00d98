/*
 * Exposes a remote WCF navigation service to COM clients. Each public method unpacks COM variants
 * into object arrays, forwards the call over the shared channel in com, and turns failures into
 * COMException. Set_Appserver must run first, since it stores the two connection values and builds
 * the channel. ProgramLogin stores its input so that InicializaServer can rebuild the channel and
 * replay the login after a dropped connection. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL
 * reconnect and retry once on communication errors and timeouts. AS_DataRequest,
 * AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only on communication errors, and the
 * rest never retry.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KactusDiscovery;
using DpnavBridge.ServiceReference;

namespace DpnavBridge
{
    /// <summary>
    /// Registered for COM under the GUID and ProgId below. AutoDual generates a dual class
    /// interface, so clients can call every public method, including the AS_ methods that
    /// INavigationBridge does not declare.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C7E2F06-DF15-40BC-9468-2D3B074FC872")]
    [ProgId("KNmDpnavBD.KNmDpnav")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class NavigationBridge : INavigationBridge, IAppServer, IDisposable
    {
        /// <summary>
        /// The one channel shared by all calls: replaced by Set_Appserver and closed or aborted by
        /// Dispose. It stays null until Set_Appserver runs, so a call made earlier fails with a
        /// NullReferenceException inside the try, which is reported as a COMException.
        /// </summary>
        INavigationService com;
        /// <summary>
        /// The last login input, kept by ProgramLogin so that InicializaServer can repeat the login
        /// on a new channel. g_data_out and g_Txterror only receive the results of that replay.
        /// </summary>
        Object g_data_in;
        Object g_data_out;
        String g_Txterror;

        /// <summary>
        /// Connection values from the last Set_Appserver call, reused by InicializaServer to
        /// rebuild the channel.
        /// </summary>
        String g_valueA;
        String g_valueB;

        /// <summary>
        /// Para controlar el tiempo de inactividad
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public NavigationBridge()
            : base()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored connection values and repeats the last login. A
        /// login result of 1 becomes a COMException carrying the returned error text. ProgramLogin
        /// turns communication errors and timeouts into a result of 0, so those do not stop the
        /// caller from retrying on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Each call builds a new channel and replaces the current one, which is aborted first:
            // after a dropped connection it may be faulted, and then Close would throw.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // The wrapper's Channel is cast to IClientChannel elsewhere, so Dispose and the next
            // Set_Appserver depend on it implementing that interface.
            com = new ServiceWrapper<INavigationService>(valueA, valueB).Channel;
        }

        public object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            Object di;
            // Catch order matters: FaultException derives from CommunicationException, so it must
            // come first. Otherwise errors reported by the service would trigger a reconnect
            // instead of reaching the caller.
            try
            {
                di = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a Null
                // variant rather than an empty one.
                if (di == null)
                {
                    return DBNull.Value;
                }
                return di;
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the call once. The retry runs inside the catch block, so
                // any exception it raises reaches the caller as it is, not as a COMException.
                InicializaServer();
                di = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (di == null)
                {
                    return DBNull.Value;
                }
                return di;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                di = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (di == null)
                {
                    return DBNull.Value;
                }
                return di;
            }
            catch (Exception ex)
            {
                // Other errors carry the exception's full type name directly followed by its
                // message, with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText,
            ref Object Params, ref Object OwnerData)
        {
            //Para evitar el error de System.ArgumentNullException: Value cannot be null. Parameter name: stringParameter
            if (CommandText == null)
            {
                CommandText = "";
            }
            //Para evitar el error de System.InvalidCastException: Unable to cast object of type 'System.DBNull' to type 'System.Object[]'.
            if (Params is DBNull)
            {
                Params = "";
            }
            // Examples: Params {1, "x"} is passed as the array itself, Params 5 becomes {5}, and
            // DBNull has already become "" above and so becomes {""}.
            Object[] PParams;
            if (Params is Object[] && !(Params is DBNull))
            {
                PParams = (Object[])Params;
            }
            else
            {
                PParams = new Object[] { Params };
            }
            Object di;
            try
            {
                di = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PParams, ref OwnerData);
                // The caller's Params is set to an empty string after every successful call, so
                // values the service returns in PParams are not passed back.
                Params = "";
                return di;
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // The same single reconnect and retry as in AS_ApplyUpdates, here and for timeouts
                // below.
                InicializaServer();
                di = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PParams, ref OwnerData);
                Params = "";
                return di;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                di = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PParams, ref OwnerData);
                Params = "";
                return di;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(String ProviderName, Object Data)
        {
            Object[] PParams;

            // DBNull becomes a one-element array holding an empty string. The cast sits before the
            // try, so a Data that is neither DBNull nor an object array reaches the caller as an
            // InvalidCastException.
            if (Data is DBNull)
            {
                PParams = new Object[] { "" };
            }
            else
            {
                PParams = (Object[])Data;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, PParams);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, PParams);
            }
            catch (TimeoutException tex)
            {
                // Timeouts are not retried here. The message is the exception's type name followed
                // directly by the inactivity text in Message.
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once on communication errors only. Timeouts below are
                // reported, not retried.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect and retry, with OwnerData passed again by reference.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect and retry as in AS_GetParams.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ methods, a communication error is not retried and only its
                // message is passed on.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Stored before the call, so even a login that fails is what InicializaServer
                // replays later.
                g_data_in = p_data_in;
                // The cast is inside the try, so an input that is not an object array surfaces as
                // a COMException with the cast's message.
                Object[] pln = (Object[])p_data_in;
                Object[] lData;
                Int32 rb;
                rb = com.ProgramLogin(pln, out lData, out p_txtError);
                p_data_out = lData;
                return rb;
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication errors and timeouts do not throw. The result is 0, p_data_out is
                // the integer 0, and p_txtError holds the exception message; InicializaServer does
                // not treat this as a failure.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Only the message is used here, without the type name that the other methods
                // prepend.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] impDataIn;
            // The same DBNull rule as AS_DataRequest, and the cast again sits outside the try, so
            // a wrong type surfaces as InvalidCastException.
            if (pDataIN is DBNull)
            {
                impDataIn = new Object[] { "" };
            }
            else
            {
                impDataIn = (Object[])pDataIN;
            }
            try
            {
                Object[] lData;
                Int32 rb;
                rb = com.Generic(impDataIn, out lData);
                pDataOUT = lData;
                return rb;
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication errors are reported with the inactivity text rather than the
                // exception's message, and are not retried.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                // Messages in this and the following methods put two spaces between the type name
                // and the text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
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
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
            out Object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a pArrPrograma that is not an object array
                // becomes a COMException naming InvalidCastException.
                Object[] impArrPrograma = (Object[])pArrPrograma;
                Object[] lData;
                com.BuscarPathProgramaArreglo(impArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lData);
                pDataOUT = lData;
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
                // Cast inside the try, so a wrong input type is reported as a COMException like
                // the other errors.
                Object[] impDataIn = (Object[])pDataIN;
                return com.GenerarRMT(impDataIn);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same cast-inside-try rule as GenerarRMT; nothing is returned to the caller.
                Object[] impDataIn = (Object[])pDataIN;
                com.AsignaEmpresa(impDataIn);
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            // Declared outside the try so the catch blocks can reuse them for the retry.
            Object[] impDataIn;
            Object[] lData;
            Int32 rb;
            try
            {
                impDataIn = (Object[])pDataIN;
                rb = com.EjecutarSQL(impDataIn, out lData, out pStError);
                pDataOUT = lData;
                return rb;
            }
            catch (FaultException ee)
            {
                throw new System.Runtime.InteropServices.COMException(ee.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once for communication errors and timeouts. impDataIn is
                // assigned again because the assignment made in the try is not definite inside the
                // catch.
                InicializaServer();
                impDataIn = (Object[])pDataIN;
                rb = com.EjecutarSQL(impDataIn, out lData, out pStError);
                pDataOUT = lData;
                return rb;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                impDataIn = (Object[])pDataIN;
                rb = com.EjecutarSQL(impDataIn, out lData, out pStError);
                pDataOUT = lData;
                return rb;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Dispose. Descarga del cliente.
        /// </summary>
        public void Dispose()
        {
            // Does nothing when Set_Appserver never ran. A faulted channel is aborted, because
            // Close would throw on it, and any other channel is closed normally.
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }

    }
}
