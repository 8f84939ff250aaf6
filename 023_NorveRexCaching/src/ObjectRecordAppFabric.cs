/*
 * Holds one stored object with its serialization type, last-modified time and numeric record id,
 * plus a Persisting flag for other code to set. The per-field indexer and Update throw
 * NotImplementedException, so the object can only be read whole or replaced through SetObject.
 */
using System;

using Velneto.RetailPlatform.CommonDefs;

namespace NorveRex.Caching
{
    /// <summary>
    /// Store object and related necessary persistence info.
    /// </summary>
    internal class ObjectRecordAppFabric : IObjectRecordAppFabric, IObjectRecord
    {
        /// <summary>
        /// The id is the record number as text and ignores name, so ToId("x", 42) gives "42".
        /// </summary>
        public static string ToId(string name, long recid)
        {
            return recid.ToString();
        }

        public ObjectRecordAppFabric(string id, Object obj, ObjectStoreAppFabric.SerializationType serializationType,
                              DateTime lastModified, long recordId)
        {
            Id = id;
            Obj = obj;
            Persisting = false;
            SerializationType = serializationType;
            LastModified = lastModified;
            RecordId = recordId;
        }

        #region IObjectRecord Members

        public string Id { get; private set; }

        /// <summary>
        /// Settable after construction, unlike Id, so changing it leaves Id unchanged.
        /// </summary>
        public long RecordId { get; set; }

        public Object Obj { get; private set; }

        public void Update()
        {
            throw new NotImplementedException("ObjectRecordAppFabric does not support tramp data fields");
        }

        public Object this[string fieldName]
        {
            get { throw new NotImplementedException("ObjectRecordAppFabric does not support tramp data fields"); }
            set { throw new NotImplementedException("ObjectRecordAppFabric does not support tramp data fields"); }
        }

        #endregion

        public bool Persisting { get; set; }

        public void SetObject(Object obj)
        {
            Obj = obj;
        }

        public ObjectStoreAppFabric.SerializationType SerializationType { get; set; }

        public DateTime LastModified { get; set; }
    }
}
