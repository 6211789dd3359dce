/*
 * Declares the COM-visible contract that the application server class implements: connection
 * setup, login, a generic call, server date, program path lookup and SQL execution. Arrays travel
 * as plain object values so COM clients can pass variants.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace KBiExpedBD
{
    [ComVisible(true)]
    [Guid("1D3151CB-BFD1-4256-BD25-CA5EE76D96C2")]


    public interface IKBiExped
    {
        void Set_Appserver(string valueA,string valueB);
        /// <summary>
        /// Returns an int status and fills the output data and error text.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
}
