/*
 * Adds to IObjectStore3 one internal method, UpdateDatabase, taking a single IObjectRecordADO.
 */
using System.Data.SqlClient;
using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    internal interface IObjectStoreADO : IObjectStore3
    {
         void UpdateDatabase(IObjectRecordADO record);
    }
    
}
