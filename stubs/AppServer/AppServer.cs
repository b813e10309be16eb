// Stand-in for the application server, which is not to be had here. It serves the contract
// IKBpGapmaWCF over net.tcp and answers from what it is sent; it has no database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpGapmaBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKBpGapma : IKBpGapmaWCF, IDisposable
    {
        /// <summary>
        /// One line per call received, operation and arguments, for the tests to read.
        /// </summary>
        public static readonly List<string> Llamadas = new List<string>();

        // Shared by all sessions, so the packets survive a reconnect.
        private static readonly Dictionary<string, byte[]> Paquetes = new Dictionary<string, byte[]>();

        private string usuario;
        private object empresa;

        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(ServidorKBpGapma));
            host.AddServiceEndpoint(typeof(IKBpGapmaWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/IKBpGapmaWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Abrir(int.Parse(args[0]));
            Console.WriteLine("AppServer escuchando en net.tcp://localhost:" + args[0] + "/IKBpGapmaWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        // Runs when the client's session ends (its channel closed or aborted).
        public void Dispose()
        {
            Registrar("FinDeSesion", usuario);
        }

        private static void Registrar(string operacion, params object[] argumentos)
        {
            var linea = operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")";
            Console.WriteLine(linea);
            lock (Llamadas)
            {
                Llamadas.Add(linea);
            }
        }

        private static string Texto(object valor)
        {
            if (valor == null)
            {
                return "null";
            }
            if (valor is string)
            {
                return "\"" + valor + "\"";
            }
            if (valor is IEnumerable)
            {
                return "{ " + string.Join(", ", ((IEnumerable)valor).Cast<object>().Select(Texto)) + " }";
            }
            return valor.ToString();
        }

        private static byte[] Paquete(string ProviderName)
        {
            lock (Paquetes)
            {
                if (!Paquetes.ContainsKey(ProviderName))
                {
                    throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
                }
                return Paquetes[ProviderName];
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Paquetes)
            {
                Paquetes[ProviderName] = (byte[])Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            var paquete = Paquete(ProviderName);
            RecsOut = Params.Length;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            Paquete(ProviderName);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (Paquetes)
            {
                return string.Join(",", Paquetes.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            Paquete(ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Paquete(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Paquete(ProviderName);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length < 2
                || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", (object)pDataIN);
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", (object)pDataIN);
            pDataOUT = new object[] { empresa, pDataIN[0] };
            pStError = "";
            return 0;
        }
    }
}
