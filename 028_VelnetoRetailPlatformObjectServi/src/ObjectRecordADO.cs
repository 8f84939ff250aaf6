/*
 * Wraps one database row for a stored object, together with its id, storage name, numeric record
 * id and the object itself. Ids have the form name.recid, built by ToId and split again by Parse.
 * Field writes through the indexer or SetField go straight into the DataRow and are remembered in
 * DirtyFields. Update hands the record to the store to write those changes and then clears the
 * set, so a record with no changes causes no database call.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    //--------------------------------------------------------------------------------------------
    //
    // ObjectRecordADO
    //
    //--------------------------------------------------------------------------------------------

    class ObjectRecordADO : IObjectRecordADO, IObjectRecord
    {
        #region static members
        //------------------------------------------------
        //
        // ToId
        //
        //------------------------------------------------

        public static string ToId(string name, long recid)
        {
            // The name is lowercased, so ToId("Order", 42) gives "order.42" and differently cased
            // names produce the same id.
            return name.ToLower() + "." + recid.ToString();
        }

        //------------------------------------------------
        //
        // Parse
        //
        //------------------------------------------------

        public static void Parse(string id, out string name, out long recid)
        {
            name = null;
            recid = 0;
            if (!string.IsNullOrEmpty(id))
            {
                // Splits at the first dot, so "order.42" gives name "order" and recid 42; an id
                // with no dot makes Substring throw, and a non-numeric tail makes long.Parse
                // throw. Null or empty ids leave null and 0.
                var dot = id.IndexOf('.');
                name = id.Substring(0, dot);
                recid = long.Parse(id.Substring(dot + 1));
            }
        }
        #endregion //static members

        /// <summary>
        /// The store that writes this record's dirty fields when Update is called.
        /// </summary>
        private IObjectStoreADO mObjectStore;

        //------------------------------------------------
        //
        // Constructors
        //
        //------------------------------------------------

        public ObjectRecordADO(string name, long recid, DataRow row, object obj, IObjectStoreADO objectStore)
            : this(ToId(name, recid), name, recid, row, obj, objectStore)
        {
        }

        /// <summary>
        /// Takes an id computed by the caller; the public constructor passes ToId(name, recid).
        /// </summary>
        internal ObjectRecordADO(string objectId, string name, long recid, DataRow row, object obj, IObjectStoreADO objectStore)
        {
            Name = name;
            RecordId = recid;
            Id = objectId;
            Row = row;
            Obj = obj;
            mObjectStore = objectStore;
        }

        //------------------------------------------------
        //
        // Row
        //
        //------------------------------------------------

        public DataRow Row
        {
            get;
            private set;
        }

        //------------------------------------------------
        //
        // Name
        //
        //------------------------------------------------

        public string Name
        {
            get;
            private set;
        }

        //------------------------------------------------
        //
        // RecordId
        //
        //------------------------------------------------

        public long RecordId
        {
            get;
            private set;
        }

        //------------------------------------------------
        //
        // DirtyFields
        //
        //------------------------------------------------

        public HashSet<string> DirtyFields
        {
            get;
            private set;
        }

        //------------------------------------------------
        //
        // SetField
        //
        //------------------------------------------------

        public void SetField(string fieldName, object val)
        {
            // Created on the first write, so DirtyFields stays null until then and Update can read
            // null as nothing changed.
            if (DirtyFields == null)
            {
                DirtyFields = new HashSet<string>();
            }
            // Lowercasing makes "Price" and "price" the same dirty field.
            fieldName = fieldName.ToLower();
            Row[fieldName] = val;
            DirtyFields.Add(fieldName);
        }

        //------------------------------------------------
        //
        // Persisting
        //
        //------------------------------------------------

        public bool Persisting
        {
            get;
            set;
        }

        //------------------------------------------------
        //
        // Obj
        //
        //------------------------------------------------

        public object Obj
        {
            get;
            set;
        }

        #region IObjectRecord Members

        //------------------------------------------------
        //
        // Id
        //
        //------------------------------------------------

        public string Id
        {
            get;
            private set;
        }

        //------------------------------------------------
        //
        // Indexer
        //
        //------------------------------------------------

        public object this[string fieldName]
        {
            get
            {
                // Reads pass the name to the DataRow unchanged, unlike writes.
                return Row[fieldName];
            }
            set
            {
                // Lowercasing first makes the checks below reject "ID" or "Blob" as well; SetField
                // called directly does not perform these checks.
                fieldName = fieldName.ToLower();
                if (fieldName == "id")
                {
                    throw new Exception("ObjectRecordADO: Cannot set field \"id\"");
                }
                if (fieldName == "created")
                {
                    throw new Exception("ObjectRecordADO: Cannot set field \"created\"");
                }
                if (fieldName == "blob")
                {
                    throw new Exception("ObjectRecordADO: Cannot set field \"blob\"");
                }
                SetField(fieldName, value);
            }
        }

        public void Update()
        {
            if (DirtyFields != null)
            {
                // DirtyFields is cleared only after UpdateDatabase returns, so if it throws the
                // fields stay marked and a later Update sends them again.
                mObjectStore.UpdateDatabase(this);
                DirtyFields = null;
            }
        }

        #endregion
    }
}
