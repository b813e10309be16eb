/*
 * Adapts calls from a COM client to a session-based WCF service channel held in com, converting
 * COM variants to and from the object[] shapes the service contract expects. Each method forwards
 * one call and maps WCF failures to COMException, so the COM caller sees an HRESULT with a text.
 * Several methods handle a dropped or timed-out channel by calling InicializaServer and retrying
 * once. InicializaServer rebuilds the channel from the server and port saved by Set_Appserver and
 * replays the input of the last ProgramLogin. This recovery depends on the fields those two calls
 * fill, so both must be called before any call that may retry.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ServiceModel;

namespace KBpGapmaBD
{
	public partial class KBpGapma
	{
        /// <summary>
        /// Forwards a delta to the service and returns its result; ErrorCount and OwnerData come
        /// back from whichever service call succeeded.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName,
                                   object Delta,
                                   int MaxErrors,
                                   out int ErrorCount,
                                   ref object OwnerData)
        {
            try
            {
                var rs = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is swapped for DBNull.Value, so the COM caller receives a null
                // variant instead of an empty one.
                if (rs == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rs;
                }
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause has to come
                // first: a fault raised by the service is reported with its own text and does not
                // trigger a reconnect.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, logs in again and retries once. The retry runs inside the
                // catch block, so any exception it throws reaches the caller as it is, not through
                // the clauses below.
                InicializaServer();
                var rs = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rs == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rs;
                }
            }
            catch (TimeoutException)
            {
                // A timeout takes the same single reconnect-and-retry path as a lost connection.
                InicializaServer();
                var rs = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rs == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rs;
                }
            }
            catch (System.Exception E)
            {
                // Any other exception, such as a failed cast, is reported as its full type name
                // followed directly by its message, with no separator between them.
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Converts the COM variant arguments into the shapes the contract takes, where Params must
        /// be an object[], and then fetches records from the service.
        /// </summary>
        public object AS_GetRecords(string ProviderName,
                                           int Count,
                                   out int RecsOut,
                                           int Options,
                                           string CommandText,
                                           ref object Params,
                                           ref object OwnerData)
        {
            // A missing command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes an empty string, which the next step wraps, so the service
            // receives a one-element array holding "".
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] dParams;
            // For example, Params = 5 gives dParams = {5}, while an object[] of three items is
            // passed on as that same array.
            if (Params is object[])
            {
                dParams = (object[])Params;
            }
            else
            {
                dParams = new object[1];
                dParams[0] = Params;
            }
            try
            {
                var rs = com.AS_GetRecords(ProviderName,
                    Count, out RecsOut, Options, CommandText, ref dParams, ref OwnerData);
                // After the call Params is set to an empty string, so the COM caller gets "" back
                // through Params and not the array the service returned in dParams. RecsOut and
                // OwnerData do come back from the service.
                Params = "";
                return rs;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect-and-retry as in AS_ApplyUpdates, reusing the already
                // converted dParams and CommandText.
                InicializaServer();
                var rs = com.AS_GetRecords(ProviderName,
                    Count, out RecsOut, Options, CommandText, ref dParams, ref OwnerData);
                Params = "";
                return rs;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var rs = com.AS_GetRecords(ProviderName,
                    Count, out RecsOut, Options, CommandText, ref dParams, ref OwnerData);
                Params = "";
                return rs;
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. DBNull is sent as a one-element array holding "",
        /// and any other type fails the cast before the try block, so that failure is not converted
        /// to a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName,
                                object Data)
        {
            object[] dData;

            if (!(Data is DBNull))
            {
                dData = (object[])Data;
            }
            else
            {
                dData = new object[1];
                dData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, dData);
            } 
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Only a lost connection is retried here; a timeout is reported below instead.
                return com.AS_DataRequest(ProviderName, dData);
            }
            catch (TimeoutException Ex)
            {
                // Reports the exception's type name followed by the fixed inactivity text in
                // Message, not the timeout's own text.
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Message);
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Error handling matches AS_DataRequest: one retry after reconnecting on a lost
        /// connection, and a timeout reported with the text in Message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Message);
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames; OwnerData is passed to the service and
        /// updated from its reply.
        /// </summary>
        public object AS_GetParams(string ProviderName,
                                       ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Message);
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames; Row is passed to the service unconverted.
        /// </summary>
        public object AS_RowRequest(string ProviderName,
                                       object Row,
                                        int RequestType,
                                       ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Message);
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Unlike the methods above, no reconnect is attempted: every failure, a lost connection
        /// included, becomes a COMException.
        /// </summary>
        public void AS_Execute(string ProviderName,
                                  string CommandText,
                                       ref object Params,
                                       ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Here the connection failure's own message is used, not the inactivity text.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Message);
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Logs in to the service and returns its status code. InicializaServer calls this method
        /// again after rebuilding the channel.
        /// </summary>
        public Int32 ProgramLogin(
            object p_data_in,
            out object p_data_out,
            out String p_txtError)
        {
            try
            {
                // Saved before the call, so a later reconnect can replay this input even when this
                // login fails.
                g_data_in = p_data_in;
                object[] pData_out;
                // The cast sits inside the try, so a non-array input ends in the last clause as a
                // COMException carrying the cast's message.
                Int32 rs = com.ProgramLogin((object[])p_data_in, out pData_out, out p_txtError);
                p_data_out = pData_out;
                return rs;

            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A lost connection or timeout is not thrown: the method returns 0, sets
                // p_data_out to the boxed integer 0 and puts the exception text in p_txtError.
                // InicializaServer treats only a return of 1 as failure, so such a result lets its
                // caller go on to retry.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException Ex)
            {
                p_data_out = 0;
                p_txtError = Ex.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as a one-element array holding "". Any other input must be an
        /// object[], because that cast runs before the try block and a failure there is not
        /// converted.
        /// </summary>
        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;
            if (pDataIN is DBNull)
            {
                _pDataIN = new object[] { "" };
            }
            else
            {
                _pDataIN = (object[])pDataIN;
            }
            try
            {
                object[] _objeto;
                Int32 rs = com.Generic(_pDataIN, out _objeto);
                pDataOUT = _objeto;
                return rs;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A lost connection or timeout is not retried; both report the exception's type
                // name and the inactivity text in Message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's date and time. Every failure becomes a COMException, with two
        /// spaces between the type name and the text for failures that are not service faults.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Same error mapping as BuscarFechaServidor, with no retry.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The cast of pArrPrograma is inside the try, so a non-array input becomes a COMException
        /// through the last clause. pDataOUT is set only when the service call succeeds, because
        /// every failure throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(
            object pArrPrograma, string pStParams,
            string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _objeto;
                com.BuscarPathProgramaArreglo(
                    (object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _objeto);
                pDataOUT = _objeto;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]; a failed cast is reported through the last clause, and no
        /// failure is retried.
        /// </summary>
        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Same rules as GenerarRMT: the input must be an object[], and every failure becomes a
        /// COMException without a retry.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Forwards pDataIN to the service's EjecutarSQL. Like AS_ApplyUpdates, it reconnects once
        /// after a lost connection or timeout. A non-array input fails the cast inside the try and
        /// is reported through the last clause.
        /// </summary>
        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
        {
            try
            {
                object[] _objeto;
                var resultado =  com.EjecutarSQL((object[])pDataIN, out _objeto, out pStError);
                pDataOUT = _objeto;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // If the replayed login returns 1, InicializaServer throws a COMException with the
                // login's error text and the call is not sent again; otherwise the call is
                // repeated on the new channel.
                InicializaServer();
                object[] _objeto;
                var resultado = com.EjecutarSQL((object[])pDataIN, out _objeto, out pStError);
                pDataOUT = _objeto;
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] _objeto;
                var resultado = com.EjecutarSQL((object[])pDataIN, out _objeto, out pStError);
                pDataOUT = _objeto;
                return resultado;
            }
            catch (Exception e)
            {
                // The error text is the full type name, two spaces, then the exception's message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
   


	}


}
