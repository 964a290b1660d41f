/*
 * COM-visible contract for the login, generic-call, server-date, SQL and related operations that
 * KNmSalri implements alongside its IAppServer members. Array arguments and results are typed
 * Object so COM callers can pass variants, which KNmSalri casts to object arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmSalriBD
{
    [GuidAttribute("F9DE5B51-CE6C-4FFB-869A-729D894922E7")]
    [ComVisible(true)]
    public interface ISalriBridge
    {
        void Set_Appserver(String valueA, String valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}
