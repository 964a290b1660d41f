/*
 * Exposes service-backed data and login operations to COM clients by forwarding each call through
 * a channel created in Set_Appserver. Callers set the address and service name first, then log in
 * through ProgramLogin. Both inputs are kept so InicializaServer can rebuild the channel and
 * replay that login when a call fails in transport. Several methods then repeat the call once on
 * CommunicationException, and a few also on TimeoutException. The rest report such failures as a
 * COMException carrying LostSessionMessage or the error's own message. Other failures of the first
 * attempt are rethrown as COMException, and server faults keep only their message.
 */
using System;
using System.Runtime.InteropServices;
using KNmSalriBD.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;

namespace KNmSalriBD
{
    [ClassInterface(ClassInterfaceType.AutoDual), GuidAttribute("9AB34E5E-DDAA-416A-87E4-904004ABDF90"), ProgId("KNmSalriBD.KNmSalri")]
    [ComVisible(true)]
    public class KNmSalri : ISalriBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. A call made earlier throws NullReferenceException inside
        /// the try block, which the general catch turns into a COMException prefixed with that type
        /// name.
        /// </summary>
        private ISalriWcfService com;
        String LostSessionMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login payload from the latest ProgramLogin call, replayed by InicializaServer whenever
        /// the channel is rebuilt.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Targets for the replayed login's output. Only g_Txterror is read, as the message of the
        /// COMException thrown when the replay returns 1.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Address and service name from the latest Set_Appserver call, reused by InicializaServer
        /// to build the replacement channel.
        /// </summary>
        String g_address;
        String g_serviceName;
        public KNmSalri()
        {
        }

        /// <summary>
        /// Needs Set_Appserver and ProgramLogin to have run before, or it passes null values along.
        /// A result of 1, whether from the service or from ProgramLogin's own transport-error path,
        /// ends in a COMException, so the caller's repeated call never runs after a failed login.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(this.g_address, this.g_serviceName);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// The arguments are stored before the channel is replaced so a later reconnect uses them.
        /// Abort ends the old channel without the close handshake, which also works when that
        /// channel is faulted.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            this.g_address = valueA;
            this.g_serviceName = valueB;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new KactusDiscovery.ServiceWrapper<ISalriWcfService>(valueA, valueB).Channel;
        }

       

        #region IAppServer Members

        /// <summary>
        /// On CommunicationException or TimeoutException it rebuilds the channel and repeats the
        /// call once; an exception from that repeat leaves the method as it is. A null result
        /// becomes DBNull.Value, which COM interop passes as a null variant rather than an empty
        /// one.
        /// </summary>
        public object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            object value;
            try
            {
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                {
                    return DBNull.Value;
                }
                return value;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch has to stay
                // above the next one; otherwise server-reported faults would trigger a reconnect
                // and repeat instead of surfacing their message.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                {
                    return DBNull.Value;
                }
                return value;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                {
                    return DBNull.Value;
                }
                return value;
            }
            catch (Exception ex)
            {
                // The type name is joined straight to the message with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Inputs are normalized before the call because the service takes a string and an object
        /// array. Null CommandText becomes an empty string, DBNull Params becomes an empty string,
        /// and any non-array value is wrapped. So DBNull ends up as { "" } and a scalar 5 as { 5 }.
        /// </summary>
        public object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            object[] Param;
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            if ((!(Params is DBNull)) && (Params is object[]))
            {
                Param = (object[])Params;
            }
            else
            {
                Param = new object[] { Params };
            }
            try
            {
                object value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                // The caller's Params is reset to an empty string, so values the service wrote
                // back into Param are not handed back to the COM caller.
                Params = "";
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The repeat after the reconnect reuses the already-normalized Param and
                // CommandText.
                InicializaServer();
                object value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                Params = "";
                return value;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                Params = "";
                return value;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// DBNull Data becomes { "" }. Any other value is cast to object[] before the try block, so
        /// a non-array value throws InvalidCastException itself rather than a COMException.
        /// </summary>
        public object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] DataArray;
            if (!(Data is DBNull))
            {
                DataArray = (object[])Data;
            }
            else
            {
                DataArray = new object[] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, DataArray);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, DataArray);
            }
            catch (TimeoutException ex)
            {
                // Unlike AS_GetRecords, a timeout here does not reconnect. The message is the type
                // name followed directly by LostSessionMessage.
                throw new COMException(ex.GetType().FullName + this.LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same handling as AS_DataRequest with no arguments to prepare: one reconnect and repeat
        /// on CommunicationException, and a timeout reported as a lost session.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is forwarded by reference, so the service's returned value reaches the COM
        /// caller, both on the first attempt and on the repeat after a reconnect.
        /// </summary>
        public object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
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
                throw new COMException(ex.GetType().FullName + this.LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Row is passed through untouched, without the DBNull or array handling used by
        /// AS_GetRecords and AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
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
                throw new COMException(ex.GetType().FullName + this.LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Makes a single attempt. A CommunicationException is not repeated but becomes a
        /// COMException carrying only its own message.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region ISalriBridge Members

        /// <summary>
        /// p_data_in is stored before the call, so InicializaServer can replay this login even when
        /// this attempt fails. On CommunicationException or TimeoutException nothing is thrown. It
        /// returns 1 with p_data_out set to a boxed 0 and the error text in p_txtError, which is
        /// the result InicializaServer turns into a COMException.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                this.g_data_in = p_data_in;
                Int32 rpta;
                object[] PDataOut;

                // The cast requires an object array. Any other value, DBNull included, throws
                // InvalidCastException, which the last catch reports with only its message.
                rpta = com.ProgramLogin((object[])p_data_in, out PDataOut, out p_txtError);
                p_data_out = PDataOut;

                return rpta;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                p_data_out = 0;
                p_txtError = em.Message;
                return 1;
            }
            catch (TimeoutException em)
            {
                p_data_out = 0;
                p_txtError = em.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes { "" }; anything else is cast to object[] outside the try block.
        /// Transport errors and timeouts are not repeated but reported as the type name followed by
        /// LostSessionMessage.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            object[] iPDatain;

            if (pDataIN is DBNull)
            {
                iPDatain = new object[] { "" };
            }
            else
            {
                iPDatain = (object[])pDataIN;
            }

            try
            {
                Int32 rpta;
                object[] PDataOut;

                rpta = com.Generic(iPDatain, out PDataOut);
                pDataOUT = PDataOut;

                return rpta;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.GetType().FullName + LostSessionMessage);
            }
            catch (TimeoutException em)
            {
                throw new COMException(em.GetType().FullName + LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime unchanged. This method and those after it through
        /// AsignaEmpresa make one attempt each, and join the type name and message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (TimeoutException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (TimeoutException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try block, so a value that is not an object array
        /// becomes a COMException starting with InvalidCastException's type name. pDataOUT is set
        /// only when the call succeeds.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                object[] iPDataOut;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out iPDataOut);
                pDataOUT = iPDataOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (TimeoutException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer unchanged; pDataIN must be an object array.
        /// </summary>
        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (TimeoutException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Nothing from this call is stored, so a later InicializaServer replays only the login,
        /// not this assignment.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (TimeoutException em)
            {
                throw new COMException(em.GetType().FullName + "  " + LostSessionMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, it rebuilds the channel and repeats once on CommunicationException
        /// or TimeoutException, casting pDataIN again for the repeat. Exceptions from the repeat,
        /// including the COMException of a failed replayed login, leave the method as they are.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            object[] iPDatain;
            object[] iPDataOut;
            Int32 rpta;
            try
            {
                iPDatain = (object[])pDataIN;
                rpta = com.EjecutarSQL(iPDatain, out iPDataOut, out pStError);
                pDataOUT = iPDataOut;
                return rpta;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                iPDatain = (object[])pDataIN;
                rpta = com.EjecutarSQL(iPDatain, out iPDataOut, out pStError);
                pDataOUT = iPDataOut;
                return rpta;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                iPDatain = (object[])pDataIN;
                rpta = com.EjecutarSQL(iPDatain, out iPDataOut, out pStError);
                pDataOUT = iPDataOut;
                return rpta;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region IDisposable Members

        void OnChannelFaulted(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted WCF channel throws if closed, so it is aborted instead; a channel in any other
        /// state is closed normally.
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
