// Stand-in for IAppServer, the data-provider interface of the Midas COM type library through which
// the desktop clients call the bridge. No registry serves that type library; this holds only the
// seven members that NavigationBridge implements.
using System;

namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData);
        object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText,
            ref Object Params, ref Object OwnerData);
        object AS_DataRequest(String ProviderName, Object Data);
        Object AS_GetProviderNames();
        object AS_GetParams(String ProviderName, ref Object OwnerData);
        object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData);
        void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData);
    }
}
