/*
 * Declares a fixed list of cache names, plus an internal record interface that adds a persisting
 * flag, serialization type, modification time, record id and object setter to IObjectRecord.
 */
using System;

using Instr = Velneto.RetailPlatform.Instrumentation;
using AF = Microsoft.ApplicationServer.Caching;


namespace NorveRex.Caching {
  /// <summary>
  /// Members take implicit values 0 through 8 in declaration order, so inserting or reordering
  /// entries shifts the numbers of every later member.
  /// </summary>
  public enum CumulusCacheNamesEnum {
    Application,
    ContentSearchStarterCollection,
    Currency,
    PriceCatalog,
    ProductCodeMapping,
    ProductDescription,
    RetailerCatalog,
    RetailerResponse,
    Retailer
  }



  internal interface IObjectRecordAppFabric : Velneto.RetailPlatform.CommonDefs.IObjectRecord {
    #region IObjectRecord
    Boolean                                          Persisting       { get; set; }

    void                                             SetObject(Object obj);

    ObjectStoreAppFabric.SerializationType           SerializationType { get; set; }

    System.DateTime                                  LastModified { get; set; }
    Int64                                            RecordId { get; set; }
    #endregion
  }
}
