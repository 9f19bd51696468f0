// Stand-in for the application server behind IKSoFueexWCF, which can't be had here: it keeps the
// rows of each provider in memory, and the login and company of each session. No database stands
// behind it. Under Mono an object[] inside a value declared object can't be serialized, so the
// answers declared object are text or null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSoFueexBD.ServiceReference;

namespace KSoFueexWCF
{
    // Mono sends a FaultException's own message only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKSoFueex : IKSoFueexWCF
    {
        // filas de cada proveedor, compartidas por todas las sesiones
        private static Dictionary<string, List<string>> proveedores;

        private string usuario;
        private object empresa;
        private Dictionary<string, object[]> parametros = new Dictionary<string, object[]>();

        public static ServiceHost AbrirHost(int puerto, params string[] nombres)
        {
            proveedores = nombres.ToDictionary(n => n, n => new List<string>());
            ServiceHost host = new ServiceHost(typeof(ServidorKSoFueex));
            host.AddServiceEndpoint(typeof(IKSoFueexWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/IKSoFueexWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = AbrirHost(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("Servidor listo en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        // escribe la llamada recibida y la rechaza en una sesión sin login
        private void Registrar(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(a => a is object[] ? "{" + string.Join(", ", (object[])a) + "}" : a)) + ")");
            if (usuario == null && operacion != "ProgramLogin" && operacion != "BuscarFechaServidor")
                throw new FaultException("La sesión no tiene login");
        }

        private List<string> Filas(string ProviderName)
        {
            if (!proveedores.ContainsKey(ProviderName))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            return proveedores[ProviderName];
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            List<string> filas = Filas(ProviderName);
            lock (filas)
                filas.AddRange(Convert.ToString(Delta).Split('\n').Where(f => f != ""));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            List<string> filas = Filas(ProviderName);
            parametros[ProviderName] = Params;
            lock (filas)
            {
                List<string> leidas = Count < 0 ? filas.ToList() : filas.Take(Count).ToList();
                RecsOut = leidas.Count;
                return string.Join("\n", leidas);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            Filas(ProviderName);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            Filas(ProviderName);
            return parametros.ContainsKey(ProviderName) ? string.Join(",", parametros[ProviderName]) : "";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType);
            List<string> filas = Filas(ProviderName);
            lock (filas)
                return string.Join("\n", filas.Where(f => f.StartsWith(Convert.ToString(Row))));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params);
            Filas(ProviderName);
            parametros[ProviderName] = Params as object[] ?? new object[] { Params };
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN[0]);
            pDataOUT = null;
            pStError = null;
            if (Convert.ToString(pDataIN[0]) == "")
                pStError = "El usuario está vacío";
            else if (Convert.ToString(pDataIN[1]) == "")
                pStError = "La clave está vacía";
            else
            {
                usuario = Convert.ToString(pDataIN[0]);
                pDataOUT = new object[] { usuario, DateTime.Now };
                return 0;
            }
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg, usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)("programas/" + p + ".exe" + (string.IsNullOrEmpty(pStParams) ? "" : " " + pStParams))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = null;
            pStError = null;
            if (Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], usuario, empresa };
            return 0;
        }
    }
}
