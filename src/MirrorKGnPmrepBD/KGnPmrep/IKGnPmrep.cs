/*
 * Declares the COM-visible operations a client calls on the server proxy: choosing the server,
 * logging in, and forwarding generic, date, program-path, company and SQL requests. Array
 * arguments are typed as object so COM clients can pass variants.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnPmrepBD
{
    [
     ComVisible(true),
     Guid("8ED0305B-D554-4CDA-9B9A-D40D71D019B5")
   ]
    public interface IKGnPmrep
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that all of them
        /// use.
        /// </summary>
        void Set_Appserver(string server, string service);        
        int ProgramLogin(
           object p_data_in,
           out object p_data_out,
           out string p_txtError
          );
        int Generic(
          object pDataIN,
          out object pDataOUT
        );
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(
        string pStCodProg
        );
        void BuscarPathProgramaArreglo(
            object pArrPrograma,
            string pStParams,
            string pStTipUsua,
            string pStCodUsua,
            out object pDataOUT
        );
        int GenerarRMT(
            object pDataIN
        );
        void AsignaEmpresa(
            object pDataIN
        );
        int EjecutarSQL(
            object pDataIN,
            out object pDataOUT,
         out string pStError
        );
    }
}
