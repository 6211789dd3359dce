// Stand-in for the KBiExpedWCF application server, a host program that cannot be had here: it
// serves IKBiExpedWCF (Reference.cs) over net.tcp, keeps provider packets in memory and answers
// every other call with values computed from its input. One line on the console a call.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KBiExpedBD.ServiceReference;

namespace KBiExpedServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KBiExpedWCF : IKBiExpedWCF
    {
        static readonly Dictionary<string, object> g_proveedores = new Dictionary<string, object>();
        private string g_usuario = "";

        public static ServiceHost Abrir(int pPuerto)
        {
            var __host = new ServiceHost(typeof(KBiExpedWCF));
            __host.AddServiceEndpoint(typeof(IKBiExpedWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + pPuerto + "/KBiExpedWCF");
            __host.Open();
            return __host;
        }

        static void Main(string[] args)
        {
            var __host = Abrir(int.Parse(args[0]));
            Console.WriteLine("KBiExpedWCF escuchando en " + __host.Description.Endpoints[0].Address + "; Enter para terminar");
            Console.ReadLine();
            __host.Close();
        }

        private void Registrar(string pStLlamada, object pEntrada)
        {
            Console.WriteLine(pStLlamada + " " + pEntrada + " usuario=" + g_usuario);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName);
            lock (g_proveedores)
            {
                g_proveedores[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName);
            object __paquete;
            lock (g_proveedores)
            {
                if (!g_proveedores.TryGetValue(ProviderName, out __paquete))
                {
                    throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
                }
            }
            RecsOut = 1;
            return __paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames", "");
            lock (g_proveedores)
            {
                return string.Join(",", g_proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", CommandText);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string __usuario = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Registrar("ProgramLogin", __usuario);
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(__usuario))
            {
                pStError = "Usuario no informado";
                return 1;
            }
            g_usuario = __usuario;
            pDataOUT = new object[] { __usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN[0]);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + pStParams));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string __sentencia = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Registrar("EjecutarSQL", __sentencia);
            pDataOUT = new object[] { __sentencia };
            if (string.IsNullOrEmpty(__sentencia))
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pStError = "";
            return 0;
        }
    }
}
