/*
 * COM-visible contract with a fixed interface GUID. COM clients use it to pick the server aliases
 * and call the custom operations, which the implementing class forwards to the service.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiIncarBD
{
    [Guid("AD5F816B-9B8B-41E2-8DAD-2CDCE7DA94B2")]

    [ComVisible(true)]
    public interface IKBiIncar
    {
        /// <summary>
        /// Call this first: the implementing class builds its service channel here, and until then
        /// the other members fail.
        /// </summary>
        void Set_Appserver(string applicationAlias, string dataBaseAlias);

        /*Metodos Personalizados*/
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
