// Does the COM client's part: creates KSoFueex and uses it only through IKSoFueex and
// Midas.IAppServer. Uso: Ejemplo HOST PUERTO USUARIO CLAVE
using System;
using KSoFueexBD;

namespace Ejemplo
{
    public class Program
    {
        public static void Main(string[] args)
        {
            KSoFueex objeto = new KSoFueex();
            IKSoFueex servidor = objeto;
            // objeto, servidor and appServer are one object reached through two interfaces; the
            // tests call these same members on KSoFueex directly.
            Midas.IAppServer appServer = objeto;
            object datosSalida;
            string txtError;

            servidor.Set_Appserver(args[0], args[1]);
            if (servidor.ProgramLogin(new object[] { args[2], args[3] }, out datosSalida, out txtError) == 1)
            {
                Console.WriteLine("Error de login: " + txtError);
                return;
            }
            foreach (string proveedor in appServer.AS_GetProviderNames().ToString().Split(','))
            {
                int registros;
                object parametros = DBNull.Value, ownerData = null;
                object filas = appServer.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref ownerData);
                Console.WriteLine(proveedor + ": " + registros + " registros");
                Console.WriteLine(filas);
            }
            Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());
            objeto.Dispose();
        }
    }
}
