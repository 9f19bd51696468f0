using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KSoFueexWCF;
using Xunit;

namespace KSoFueexBD.Tests
{
    // Each test opens the stand-in's host on a loopback port of its own and drives KSoFueex as
    // the COM client does: Set_Appserver, ProgramLogin, then the calls.
    public class KSoFueexTests : IDisposable
    {
        /// <summary>
        /// The counter is static so it outlives each test instance, and Interlocked.Increment gives
        /// every new instance the next port, starting at 18601, so no two tests share a port.
        /// </summary>
        private static int siguientePuerto = 18600;
        private readonly int puerto = Interlocked.Increment(ref siguientePuerto);
        private ServiceHost host;
        private readonly KSoFueex objeto = new KSoFueex();
        private object ownerData = null;

        public KSoFueexTests()
        {
            host = ServidorKSoFueex.AbrirHost(puerto, "Empleados", "Cargos");
            objeto.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            host.Close();
        }

        private int Login(KSoFueex k, string usuario, string clave, out object datosSalida, out string txtError)
        {
            return k.ProgramLogin(new object[] { usuario, clave }, out datosSalida, out txtError);
        }

        private void Login()
        {
            object datosSalida;
            string txtError;
            Assert.Equal(0, Login(objeto, "ana", "secreta", out datosSalida, out txtError));
        }

        /// <summary>
        /// The reopened host has new PerSession instances with no login, and the rows are empty
        /// again, so the client's old session is gone although host and port are unchanged.
        /// </summary>
        private void ReiniciarServidor()
        {
            host.Close();
            host = ServidorKSoFueex.AbrirHost(puerto, "Empleados", "Cargos");
        }

        private object[] EjecutarSQL(out int resultado)
        {
            object datosSalida;
            string txtError;
            resultado = objeto.EjecutarSQL(new object[] { "SELECT 1" }, out datosSalida, out txtError);
            return (object[])datosSalida;
        }

        [Fact]
        public void Set_Appserver_abre_una_sesion_nueva()
        {
            Login();
            // Reads the private field com by reflection to check that Set_Appserver closes the
            // previous channel; the new session has no login, so Generic is expected to fail with
            // the server's message.
            var anterior = (IClientChannel)typeof(KSoFueex).GetField("com", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(objeto);
            objeto.Set_Appserver("localhost", puerto.ToString());
            Assert.Equal(CommunicationState.Closed, anterior.State);
            object datosSalida;
            Assert.Equal("La sesión no tiene login", Assert.Throws<COMException>(() => objeto.Generic(new object[] { "x" }, out datosSalida)).Message);
        }

        [Fact]
        public void ProgramLogin_devuelve_el_usuario_y_la_fecha()
        {
            object datosSalida;
            string txtError;
            Assert.Equal(0, Login(objeto, "ana", "secreta", out datosSalida, out txtError));
            Assert.Equal("ana", ((object[])datosSalida)[0]);
            Assert.IsType<DateTime>(((object[])datosSalida)[1]);
        }

        [Fact]
        public void ProgramLogin_fallido_devuelve_1_y_el_error()
        {
            object datosSalida;
            string txtError;
            Assert.Equal(1, Login(objeto, "ana", "", out datosSalida, out txtError));
            Assert.Equal("La clave está vacía", txtError);
        }

        [Fact]
        public void AS_GetRecords_devuelve_las_filas_y_vacia_Params()
        {
            Login();
            int errores, registros;
            objeto.AS_ApplyUpdates("Empleados", "ana\nluis\n", 0, out errores, ref ownerData);
            object parametros = DBNull.Value;
            Assert.Equal("ana", objeto.AS_GetRecords("Empleados", 1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, registros);
            // A DBNull Params is expected to come back as an empty string.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_devuelve_DBNull_y_otra_sesion_lee_las_filas()
        {
            Login();
            int errores, registros;
            Assert.Equal(DBNull.Value, objeto.AS_ApplyUpdates("Cargos", "jefe\n", 0, out errores, ref ownerData));
            Assert.Equal(0, errores);

            // A second client with its own session and login reads the row written by the first,
            // since the rows are not kept per session.
            KSoFueex otro = new KSoFueex();
            otro.Set_Appserver("localhost", puerto.ToString());
            object datosSalida, parametros = "";
            string txtError;
            Login(otro, "luis", "clave", out datosSalida, out txtError);
            Assert.Equal("jefe", otro.AS_GetRecords("Cargos", -1, out registros, 0, "", ref parametros, ref ownerData));
            otro.Dispose();
        }

        [Fact]
        public void AS_GetProviderNames_lista_los_proveedores()
        {
            Login();
            // The expected order is the order in which the names were given to AbrirHost.
            Assert.Equal("Empleados,Cargos", objeto.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_devuelve_los_parametros_de_AS_GetRecords()
        {
            Login();
            int registros;
            object parametros = "activo";
            objeto.AS_GetRecords("Empleados", -1, out registros, 0, "", ref parametros, ref ownerData);
            Assert.Equal("activo", objeto.AS_GetParams("Empleados", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest_devuelve_las_filas_que_empiezan_por_Row()
        {
            Login();
            int errores;
            objeto.AS_ApplyUpdates("Empleados", "ana\nluis\nlucia", 0, out errores, ref ownerData);
            // Of the three rows, only "luis" and "lucia" start with "lu", and they are joined with
            // a newline.
            Assert.Equal("luis\nlucia", objeto.AS_RowRequest("Empleados", "lu", 0, ref ownerData));
        }

        [Fact]
        public void AS_DataRequest_envia_DBNull_como_vacio()
        {
            Login();
            Assert.Equal("a,b", objeto.AS_DataRequest("Empleados", new object[] { "a", "b" }));
            // string.Join over no elements gives "", which is what a DBNull Data is expected to
            // produce.
            Assert.Equal("", objeto.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void AS_Execute_entrega_los_parametros()
        {
            Login();
            object parametros = 7;
            objeto.AS_Execute("Cargos", "DELETE FROM CARGOS", ref parametros, ref ownerData);
            Assert.Equal("7", objeto.AS_GetParams("Cargos", ref ownerData));
        }

        [Fact]
        public void Generic_envia_DBNull_como_vacio()
        {
            Login();
            object datosSalida;
            Assert.Equal(1, objeto.Generic(DBNull.Value, out datosSalida));
            Assert.Equal(new object[] { "ana", null, "" }, datosSalida);
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_fecha_del_servidor()
        {
            Login();
            // Server and test share one clock, so a one-minute window either way is enough.
            Assert.InRange(objeto.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servidor()
        {
            Assert.Throws<COMException>(() => objeto.ActualizarSalidas("NOM001"));
            Login();
            objeto.ActualizarSalidas("NOM001");
        }

        [Fact]
        public void BuscarPathProgramaArreglo_devuelve_un_path_por_programa()
        {
            Login();
            object datosSalida;
            objeto.BuscarPathProgramaArreglo(new object[] { "NOM001", "CAR002" }, "-e 1", "A", "ana", out datosSalida);
            Assert.Equal(new object[] { "programas/NOM001.exe -e 1", "programas/CAR002.exe -e 1" }, datosSalida);
        }

        [Fact]
        public void GenerarRMT_devuelve_el_numero_de_datos()
        {
            Login();
            Assert.Equal(3, objeto.GenerarRMT(new object[] { "2026", "12", "NOM" }));
        }

        [Fact]
        public void AsignaEmpresa_fija_la_empresa_de_la_sesion()
        {
            Login();
            object datosSalida;
            // The company is kept in the session's server instance, and Generic puts it after the
            // user and before the data.
            objeto.AsignaEmpresa(new object[] { "EMP01" });
            objeto.Generic(new object[] { "x" }, out datosSalida);
            Assert.Equal(new object[] { "ana", "EMP01", "x" }, datosSalida);
        }

        [Fact]
        public void EjecutarSQL_devuelve_la_sentencia_el_usuario_y_la_empresa()
        {
            Login();
            int resultado;
            objeto.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(new object[] { "SELECT 1", "ana", "EMP01" }, EjecutarSQL(out resultado));
            Assert.Equal(0, resultado);
        }

        [Fact]
        public void Sesion_perdida_reconecta_y_repite_el_login()
        {
            Login();
            ReiniciarServidor();
            int resultado, registros;
            // After the restart the old session is gone; getting "ana" back as the user means the
            // call was repeated after a new login with the stored credentials.
            Assert.Equal("ana", EjecutarSQL(out resultado)[1]);
            ReiniciarServidor();
            object parametros = "";
            // The second restart emptied the rows, so the repeated AS_GetRecords returns an empty
            // string.
            Assert.Equal("", objeto.AS_GetRecords("Empleados", -1, out registros, 0, "", ref parametros, ref ownerData));
        }

        [Fact]
        public void Sesion_perdida_con_login_fallido_lanza_el_error()
        {
            object datosSalida;
            string txtError;
            Login(objeto, "", "secreta", out datosSalida, out txtError);
            ReiniciarServidor();
            int resultado;
            // The stored login had an empty user, so the login repeated after the restart fails,
            // and its error text is expected as the exception message.
            Assert.Equal("El usuario está vacío", Assert.Throws<COMException>(() => EjecutarSQL(out resultado)).Message);
        }

        [Fact]
        public void Sesion_perdida_sin_reconexion_lanza_COMException()
        {
            Login();
            ReiniciarServidor();
            object datosSalida, parametros = "";
            // Unlike EjecutarSQL, Generic is expected to fail after the restart instead of logging
            // in again.
            Assert.Contains("El tiempo de inactividad", Assert.Throws<COMException>(() => objeto.Generic(new object[] { "x" }, out datosSalida)).Message);
            // AS_Execute no se reintenta
            Assert.Throws<COMException>(() => objeto.AS_Execute("Cargos", "DELETE FROM CARGOS", ref parametros, ref ownerData));
        }

        [Fact]
        public void Sesion_perdida_en_ProgramLogin_devuelve_0()
        {
            Login();
            ReiniciarServidor();
            object datosSalida;
            string txtError;
            Assert.Equal(0, Login(objeto, "ana", "secreta", out datosSalida, out txtError));
            // A ProgramLogin that meets a lost session is expected to give 0 and 0 in datosSalida,
            // not the {user, date} pair.
            Assert.Equal(0, datosSalida);
        }

        [Fact]
        public void Falla_del_servidor_llega_como_COMException_con_su_mensaje()
        {
            object datosSalida;
            Assert.Equal("La sesión no tiene login", Assert.Throws<COMException>(() => objeto.Generic(new object[] { "x" }, out datosSalida)).Message);
            Login();
            Assert.Equal("Proveedor desconocido: Nomina", Assert.Throws<COMException>(() => objeto.AS_GetParams("Nomina", ref ownerData)).Message);
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            Login();
            objeto.Dispose();
            Assert.Throws<COMException>(() => objeto.BuscarFechaServidor());
        }
    }
}
