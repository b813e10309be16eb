// Plays the Delphi client's part: creates KBpGapma as COM would and makes a few calls.
// Arguments: HOST PORT USER PASSWORD.
using System;
using KBpGapmaBD;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var kbp = new KBpGapma();
            // Host and port go in as strings, from args[0] and args[1], before any other call.
            kbp.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // The array order is user, then password; a result of 1 means the login was rejected,
            // with the server's text in error.
            if (kbp.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine("Login rechazado: " + error);
                return;
            }
            Console.WriteLine("Login: 0, usuario " + ((object[])datos)[0]);
            Console.WriteLine("Fecha del servidor: " + kbp.BuscarFechaServidor());
            int errores;
            object owner = "";
            kbp.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3 }, 0, out errores, ref owner);
            int registros;
            // DBNull.Value stands for "no parameters"; the tests show it reaching the server as a
            // one-element array holding an empty string.
            object parametros = DBNull.Value;
            var paquete = (byte[])kbp.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref owner);
            Console.WriteLine("Paquete leido: " + BitConverter.ToString(paquete));
            Console.WriteLine("Proveedores: " + kbp.AS_GetProviderNames());
            // After Dispose, the tests show that further calls throw COMException.
            kbp.Dispose();
        }
    }
}
