using System;
using System.Runtime.InteropServices;
using KBpGapmaBD.ServiceReference;
using System.ServiceModel;
using Midas;
using KactusDiscovery;

namespace KBpGapmaBD
{
    /// <summary>
    /// Security interface, all calls to acceso on a compiled client need to be done using this interface (to get the type library support).
    /// </summary>
    
    // Guid's must always be coded to keep them constant
    [Guid("6C0EC01E-245D-437F-9189-ED2B016528EF")]
    [ComVisible(true)]
    
    public interface IKBpGapma
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    
    // Guid's must always be coded to keep them constant
    [Guid("9A27256F-1C15-40C8-B441-AA06EAA01699")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KBpGapmaBD.KBpGapma")]
    
    public partial class KBpGapma : IKBpGapma, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the server. Null until Set_Appserver runs, so every forwarding call and the
        /// reconnect path depend on Set_Appserver having been called first.
        /// </summary>
        private IKBpGapmaWCF com;
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// These fields keep the last server address and login data so InicializaServer can rebuild
        /// the channel and log in again after a dropped or timed-out connection.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_servidor;
        private string g_puerto;

        public KBpGapma()
        {
        }

        /// <summary>
        /// Reconnects with the stored address and replays the stored login. A login result of 1 is
        /// raised as a COM error carrying the server's text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // If the connection fails again here, ProgramLogin returns 0 instead of throwing, so
            // this check passes and the caller's retry meets the failure.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // The previous channel is aborted, not closed: on a reconnect it is already broken.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKBpGapmaWCF>(pStServidor, pStPuerto).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel cannot be closed, only aborted, so Close is used just for
                // channels in another state.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((ICommunicationObject)com).Close();
                }
            }
        }
    }
}
