// Stand-in for the application server that serves ISalriWcfService, a whole back end that can't be
// had here. Its answers are computed from each call's input or from what earlier calls gave it.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KNmSalriBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SalriService : ISalriWcfService
    {
        /// <summary>
        /// One store per server process, by provider name, shared by every session.
        /// </summary>
        private static Dictionary<String, Object> providerData = new Dictionary<String, Object>();
        private static Dictionary<String, Object> providerParams = new Dictionary<String, Object>();
        private String user;
        private Object company;

        #region Providers

        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            Print("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            CheckLogin();
            lock (providerData)
            {
                providerData[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object[] Params, ref Object OwnerData)
        {
            Print("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            CheckLogin();
            Object data;
            lock (providerData)
            {
                if (!providerData.TryGetValue(ProviderName, out data))
                {
                    throw new FaultException("Provider " + ProviderName + " holds no data");
                }
                providerParams[ProviderName] = Params;
            }
            Object[] records = data as Object[];
            RecsOut = records == null ? 1 : records.Length;
            return data;
        }

        public Object AS_DataRequest(String ProviderName, Object[] Data)
        {
            Print("AS_DataRequest", ProviderName, Data);
            CheckLogin();
            return Data;
        }

        public Object AS_GetProviderNames()
        {
            Print("AS_GetProviderNames");
            CheckLogin();
            lock (providerData)
            {
                return String.Join(",", providerData.Keys);
            }
        }

        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            Print("AS_GetParams", ProviderName, OwnerData);
            CheckLogin();
            Object parameters;
            lock (providerData)
            {
                providerParams.TryGetValue(ProviderName, out parameters);
            }
            return parameters;
        }

        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            Print("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            CheckLogin();
            return Row;
        }

        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            Print("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            CheckLogin();
            lock (providerData)
            {
                providerParams[ProviderName] = Params;
            }
            OwnerData = CommandText;
        }

        #endregion

        #region Session

        public Int32 ProgramLogin(Object[] pDataIN, out Object[] pDataOUT, out String pStError)
        {
            Print("ProgramLogin", (Object)pDataIN);
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || String.IsNullOrEmpty(pDataIN[0] as String))
            {
                pStError = "No user was given";
                return 1;
            }
            user = (String)pDataIN[0];
            pDataOUT = new Object[] { user };
            pStError = "";
            return 0;
        }

        public Int32 Generic(Object[] pDataIN, out Object[] pDataOUT)
        {
            Print("Generic", (Object)pDataIN);
            CheckLogin();
            pDataOUT = (Object[])pDataIN.Clone();
            Array.Reverse(pDataOUT);
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            Print("ActualizarSalidas", pStCodProg, user, company);
            CheckLogin();
        }

        public void BuscarPathProgramaArreglo(Object[] pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object[] pDataOUT)
        {
            Print("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            CheckLogin();
            pDataOUT = new Object[pArrPrograma.Length];
            for (Int32 i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pArrPrograma[i] + ".exe " + pStParams;
            }
        }

        public Int32 GenerarRMT(Object[] pDataIN)
        {
            Print("GenerarRMT", (Object)pDataIN);
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(Object[] pDataIN)
        {
            Print("AsignaEmpresa", (Object)pDataIN);
            CheckLogin();
            company = pDataIN[0];
        }

        public Int32 EjecutarSQL(Object[] pDataIN, out Object[] pDataOUT, out String pStError)
        {
            Print("EjecutarSQL", (Object)pDataIN);
            CheckLogin();
            pDataOUT = null;
            String sql = pDataIN[0] as String;
            if (String.IsNullOrEmpty(sql))
            {
                pStError = "No SQL text was given";
                return 1;
            }
            pDataOUT = new Object[] { sql, company };
            pStError = "";
            return 0;
        }

        #endregion

        private void CheckLogin()
        {
            if (user == null)
            {
                throw new FaultException("not logged in");
            }
        }

        /// <summary>
        /// Prints one line: the operation and its arguments, arrays in braces.
        /// </summary>
        private static void Print(String operation, params Object[] arguments)
        {
            Console.WriteLine(operation + " " + Format(arguments));
        }

        private static String Format(Object value)
        {
            Object[] items = value as Object[];
            if (items == null)
            {
                return value == null ? "null" : value.ToString();
            }
            return "{" + String.Join(", ", Array.ConvertAll(items, Format)) + "}";
        }
    }
}
