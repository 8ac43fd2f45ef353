// Stand-in for the application server, which can't be had here: it hosts IKBiIncarWCF at the
// address that ServiceWrapper makes for the aliases on its command line, runs no SQL and builds
// every answer from the call's input.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KBiIncarBD.ServiceReference;

namespace KBiIncarServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKBiIncarWCF
    {
        /// <summary>What ActualizarSalidas and AsignaEmpresa received, oldest first.</summary>
        public static readonly ConcurrentQueue<string> Recibido = new ConcurrentQueue<string>();
        static string providers;
        bool logged;

        public static void Main(string[] args)
        {
            ServiceHost host = Start(args[0], args[1]);
            Console.WriteLine("Listening at " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(string applicationAlias, string dataBaseAlias)
        {
            providers = applicationAlias + "," + dataBaseAlias;
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKBiIncarWCF), new NetTcpBinding(SecurityMode.None),
                ServiceWrapper<IKBiIncarWCF>.Address(applicationAlias, dataBaseAlias));
            host.Open();
            return host;
        }

        void Check()
        {
            if (!logged)
                throw new FaultException("La sesion no ha hecho ProgramLogin");
        }

        static string Join(params object[] parts) => string.Join(":", Array.ConvertAll(parts, part => part ?? "null"));

        static void Record(string what)
        {
            Recibido.Enqueue(what);
            Console.WriteLine(what);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "El usuario es obligatorio";
                return 1;
            }
            logged = true;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Check();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Check();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Check();
            pDataOUT = pArrPrograma;
        }

        public DateTime BuscarFechaServidor()
        {
            Check();
            return DateTime.Now;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Check();
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Check();
            Record("ActualizarSalidas " + pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Check();
            Record("AsignaEmpresa " + string.Join(",", pDataIN));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Check();
            ErrorCount = 0;
            OwnerData = Join(ProviderName, Delta, MaxErrors);
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Check();
            RecsOut = Params.Length;
            OwnerData = ProviderName;
            return Join(ProviderName, CommandText, Count, Options, string.Join(",", Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Check();
            return Join(ProviderName, string.Join(",", Data));
        }

        public object AS_GetProviderNames()
        {
            Check();
            return providers;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Check();
            object answer = Join(ProviderName, OwnerData);
            OwnerData = ProviderName;
            return answer;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Check();
            OwnerData = ProviderName;
            return Join(ProviderName, Row, RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Check();
            OwnerData = Join(ProviderName, CommandText, Params);
        }
    }
}
