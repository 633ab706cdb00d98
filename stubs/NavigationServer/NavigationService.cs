// Plain stand-in for the application server that the bridge calls, a whole host program that can't
// be had here. It implements INavigationService with no database: each answer is computed from what
// the call sent, and each call writes one line to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using DpnavBridge.ServiceReference;

namespace NavigationServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class NavigationService : INavigationService
    {
        bool loggedIn;
        readonly List<string> providerNames = new List<string>();

        /// <summary>
        /// Writes the log line, then refuses a session that has not logged in.
        /// </summary>
        void Called(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
            if (!loggedIn)
            {
                throw new FaultException("Session not logged in: call ProgramLogin first");
            }
        }

        /// <summary>
        /// Called, for the data-provider calls: the ProviderName is kept for AS_GetProviderNames.
        /// </summary>
        void ProviderCalled(string operation, string providerName, params object[] args)
        {
            Called(operation, new object[] { providerName }.Concat(args).ToArray());
            if (!providerNames.Contains(providerName))
            {
                providerNames.Add(providerName);
            }
        }

        static string Show(object value)
        {
            var array = value as object[];
            if (array != null)
            {
                return "[" + string.Join(", ", array.Select(Show)) + "]";
            }
            if (value is string)
            {
                return "\"" + value + "\"";
            }
            return value == null ? "null" : value.ToString();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ProviderCalled("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ProviderCalled("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return CommandText;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ProviderCalled("AS_DataRequest", ProviderName, (object)Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Called("AS_GetProviderNames");
            return string.Join(",", providerNames);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ProviderCalled("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ProviderCalled("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ProviderCalled("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Login rejected: no user given";
                return 1;
            }
            loggedIn = true;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Called("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Called("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Called("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Called("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Called("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Called("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Called("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
