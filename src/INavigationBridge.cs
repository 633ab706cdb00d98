/*
 * Declares the COM-visible contract for the navigation bridge. Every array crosses COM as Object
 * and is unpacked by the implementing class, and errors return either through COMException or
 * through an out error text.
 */
using System;
using System.Runtime.InteropServices;

namespace DpnavBridge
{
    [ComVisible(true)]
    [Guid("F499B6C6-733F-4ED9-A164-4CD9DEF8202D")]
    public interface INavigationBridge
    {
        void Set_Appserver(string valueA, String valueB);
        /// <summary>
        /// The login input is kept by the implementation, so it can be replayed when the channel is
        /// rebuilt.
        /// </summary>
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
