using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using AppServer;
using Xunit;

namespace KBpGapmaBD.Tests
{
    /// <summary>
    /// Each test drives KBpGapma as the COM client does, against the stand-in server opened
    /// in-process on a free loopback port.
    /// </summary>
    public class KBpGapmaTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly KBpGapma kbp = new KBpGapma();
        private object datos;
        private string error;

        public KBpGapmaTests()
        {
            // Binding to port 0 makes the OS pick a free port. The listener is stopped before the
            // server binds that same port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorKBpGapma.Abrir(puerto);
            // The log is cleared after opening and before login, so it starts with this test's own
            // ProgramLogin line.
            ServidorKBpGapma.Llamadas.Clear();
            kbp.Set_Appserver("localhost", puerto.ToString());
            // Every test starts logged in, and datos still holds the login output that the first
            // test checks.
            Assert.Equal(0, kbp.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        }

        public void Dispose()
        {
            host.Abort();
        }

        private string UltimaLlamada()
        {
            // This is the most recent line that Registrar appended.
            return ServidorKBpGapma.Llamadas.Last();
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuario_YRechazoConTextoDelServidor()
        {
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            // An empty password makes the server return 1 with "Usuario o clave vacios", and
            // KBpGapma must pass that text through in error.
            Assert.Equal(1, kbp.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
            Assert.Equal("Usuario o clave vacios", error);
        }

        [Fact]
        public void Generic_DevuelveArreglo_YDBNullViajaComoVacio()
        {
            Assert.Equal(2, kbp.Generic(new object[] { "a", 7 }, out datos));
            Assert.Equal(new object[] { "a", 7 }, (object[])datos);
            // The logged { "" } shows DBNull.Value arrives as a one-element array holding an empty
            // string, so the server returns Length 1.
            Assert.Equal(1, kbp.Generic(DBNull.Value, out datos));
            Assert.Equal("Generic({ \"\" })", UltimaLlamada());
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveFechaDelServidor()
        {
            // The server runs in this process and answers DateTime.Now, so a one-minute margin
            // each way is enough.
            Assert.InRange(kbp.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            kbp.ActualizarSalidas("PRG01");
            Assert.Equal("ActualizarSalidas(\"PRG01\")", UltimaLlamada());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_UnaEntradaPorPrograma()
        {
            // The server appends pStParams to each program, so "A" becomes "A-p" and "B" becomes
            // "B-p".
            kbp.BuscarPathProgramaArreglo(new object[] { "A", "B" }, "-p", "T", "ana", out datos);
            Assert.Equal(new object[] { "A-p", "B-p" }, (object[])datos);
        }

        [Fact]
        public void GenerarRMT_DevuelveRespuesta_YEntradaSinArregloDaErrorCOM()
        {
            Assert.Equal(3, kbp.GenerarRMT(new object[] { 1, 2, 3 }));
            Assert.Throws<COMException>(() => kbp.GenerarRMT("x"));
        }

        [Fact]
        public void AsignaEmpresa_LuegoEjecutarSQL_DevuelveEmpresaYSQL()
        {
            kbp.AsignaEmpresa(new object[] { "EMP1" });
            // empresa is a per-session field on the server, so getting "EMP1" back shows both
            // calls went over the same session.
            Assert.Equal(0, kbp.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "EMP1", "SELECT 1" }, (object[])datos);
        }

        [Fact]
        public void AS_ApplyUpdates_DBNull_LuegoGetRecordsYProviderNames()
        {
            int errores, registros;
            object owner = "", parametros = DBNull.Value;
            // The server returns null here, and KBpGapma hands it back as DBNull.Value.
            Assert.Equal(DBNull.Value, kbp.AS_ApplyUpdates("Clientes", new byte[] { 1, 2 }, 0, out errores, ref owner));
            Assert.Equal(new byte[] { 1, 2 }, kbp.AS_GetRecords("Clientes", -1, out registros, 0, "", ref parametros, ref owner));
            Assert.Contains("Clientes", ((string)kbp.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_GetRecords_ArmaParametros_YDevuelveParamsVacio()
        {
            int errores, registros = 0;
            object owner = "";
            kbp.AS_ApplyUpdates("Params", new byte[] { 9 }, 0, out errores, ref owner);
            // Each input is paired with the array the server should log: DBNull.Value gives { ""
            // }, 5 is wrapped as { 5 }, and an array is sent as is.
            object[] entradas = { DBNull.Value, 5, new object[] { 1, "b" } };
            string[] enviados = { "{ \"\" }", "{ 5 }", "{ 1, \"b\" }" };
            for (int i = 0; i < entradas.Length; i++)
            {
                object parametros = entradas[i];
                kbp.AS_GetRecords("Params", -1, out registros, 0, null, ref parametros, ref owner);
                // The null CommandText is logged as "", so it is sent as an empty string.
                Assert.Equal("AS_GetRecords(\"Params\", -1, 0, \"\", " + enviados[i] + ", \"\")", UltimaLlamada());
                Assert.Equal("", parametros);
            }
            // RecsOut is the length of the Params array the server received; the last call sent {
            // 1, "b" }, so the count is 2.
            Assert.Equal(2, registros);
        }

        [Fact]
        public void AS_Llamadas_IdaYVuelta_YFaltaDeDatosDaErrorConTextoDelServidor()
        {
            int errores;
            // The server's AS_Execute overwrites Params with CommandText, so parametros starts at
            // 0 and comes back as "UPDATE".
            object owner = "dueno", parametros = 0;
            kbp.AS_ApplyUpdates("Pedidos", new byte[] { 4 }, 0, out errores, ref owner);
            Assert.Equal("dueno", kbp.AS_GetParams("Pedidos", ref owner));
            Assert.Equal("fila", kbp.AS_RowRequest("Pedidos", "fila", 0, ref owner));
            kbp.AS_Execute("Pedidos", "UPDATE", ref parametros, ref owner);
            Assert.Equal("UPDATE", parametros);
            // AS_DataRequest returns Data.Length; DBNull.Value arrives as one element, giving 1.
            Assert.Equal(1, kbp.AS_DataRequest("Pedidos", DBNull.Value));
            Assert.Equal("AS_DataRequest(\"Pedidos\", { \"\" })", UltimaLlamada());
            // No packet was ever stored under "SinDatos", so the server's FaultException must
            // surface as a COMException whose message carries the server text.
            var e = Assert.Throws<COMException>(() => kbp.AS_GetParams("SinDatos", ref owner));
            Assert.Contains("El proveedor SinDatos no tiene datos", e.Message);
        }

        [Fact]
        public void TrasCaidaDelServidor_ReconectaYVuelveAIngresar()
        {
            int errores, registros;
            object owner = "", parametros = DBNull.Value;
            kbp.AS_ApplyUpdates("Reconexion", new byte[] { 8 }, 0, out errores, ref owner);
            // After the host is aborted and reopened on the same port, this read only succeeds if
            // KBpGapma opens a new channel and logs in again.
            host.Abort();
            host = ServidorKBpGapma.Abrir(puerto);
            Assert.Equal(new byte[] { 8 }, kbp.AS_GetRecords("Reconexion", -1, out registros, 0, "", ref parametros, ref owner));
            host.Abort();
            host = ServidorKBpGapma.Abrir(puerto);
            Assert.Equal(0, kbp.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
            // Three logins as "ana" are expected: one from the constructor and one after each of
            // the two restarts.
            Assert.Equal(3, ServidorKBpGapma.Llamadas.Count(l => l == "ProgramLogin({ \"ana\", \"clave\" })"));
        }

        [Fact]
        public void Set_Appserver_OtraVez_CierraElCanalAnterior()
        {
            // Logging in as "eva" sets the session's usuario, so the server's Dispose will log
            // FinDeSesion("eva") when that session ends.
            kbp.ProgramLogin(new object[] { "eva", "clave" }, out datos, out error);
            kbp.Set_Appserver("localhost", puerto.ToString());
            // The session end can be logged after Set_Appserver returns, so the log is polled up
            // to 50 times at 100 ms, about 5 seconds.
            for (int i = 0; i < 50 && !ServidorKBpGapma.Llamadas.Contains("FinDeSesion(\"eva\")"); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains("FinDeSesion(\"eva\")", ServidorKBpGapma.Llamadas);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            kbp.Dispose();
            // After Dispose, any call must fail with COMException.
            Assert.Throws<COMException>(() => kbp.BuscarFechaServidor());
        }
    }
}
