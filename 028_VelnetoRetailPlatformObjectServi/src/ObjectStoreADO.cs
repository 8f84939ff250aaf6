/*
 * Persists objects as rows in SQL Server tables, one table per lowercased name, using the id,
 * modified and blob columns that the queries here read and write. Objects are serialized with
 * BinaryFormatter into the blob column. An identity map keeps one in-memory object per string id:
 * RecordsById and RecordsByObj hold loaded records, and mRecordsWithNullObjsById holds rows
 * fetched by GetRecord2 until Get deserializes them. IPersistentObject callbacks bracket loads and
 * saves, and a Dependency table links records so LastModified can walk the graph. Init must be
 * called first; the connection, adapter, schema cache and maps are created lazily and dropped by
 * Close, so a later call starts over with a new connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    internal class ObjectStoreADO : IObjectStoreADO, IObjectStore3, IObjectStoreInit
    {
        /// <summary>
        /// Set once by Init; read by the Connection property when a connection is opened.
        /// </summary>
        private string mConnectionString = null;
        /// <summary>
        /// Lazily created by the property of the same name; Close sets it back to null.
        /// </summary>
        private SqlConnection mConnection = null;
        /// <summary>
        /// One adapter serves every query; each operation assigns its own Select, Insert or Update
        /// command before using it, so no command carries over between operations.
        /// </summary>
        private SqlDataAdapter mAdapter = null;
        /// <summary>
        /// Schema-only tables keyed by name, filled by GetDataTable and disposed by Close.
        /// </summary>
        private Dictionary<string, DataTable> mDataTables = null;
        // Keyed by id: a string type token, concatenated to a '#' followed by a stringified integer
        private Dictionary<string, IObjectRecordADO> mRecordsById = null;
        // Uses reference equality for the key object (IdentityComparer), not value equality.
        private Dictionary<object, IObjectRecordADO> mRecordsByObj = null;
        // This dictionary gets populated during calls to GetRecord2
        private Dictionary<string, IObjectRecordADO> mRecordsWithNullObjsById = null;


        public ObjectStoreADO()
        {

        }

        public void UpdateDatabase(IObjectRecordADO record)
        {
            // Nothing to do when there are no dirty fields to be updated on the database.
            if (record.DirtyFields == null || record.DirtyFields.Count == 0)
            {
                return;
            }

            // Construct an UPDATE statement to update database DB row from record.Row

            // First, Construct "UPDATE [TYPE] SET" phrase
            StringBuilder sb = new StringBuilder();

            sb.Append("UPDATE [");
            sb.Append(record.Name);
            sb.Append("] SET");

            // Sized to the number of dirty fields; parmIdx fills it in the same order as the SET
            // clause.
            SqlParameter[] parms = new SqlParameter[record.DirtyFields.Count];
            int parmIdx = 0;

            // The cached schema table, which is used here only to look up each column's CLR type.
            DataTable table = GetDataTable(record.Name, false);

            foreach (string colName in record.DirtyFields)
            {
                // Next, for each row column, construct [COLUMN] = @COLUMN for the UPDATE SET clause
                // and set parms to be the cloned column

                switch (table.Columns[colName].DataType.Name)
                {
                    // Maps the column's CLR type name to a SqlDbType; size 0 with the column as
                    // source column makes the value come from the row. Any other type, such as
                    // Single or Guid, throws before the command is built.
                    case "Int32":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.Int, 0, colName);
                        break;
                    case "Int64":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.BigInt, 0, colName);
                        break;
                    case "DateTime":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.DateTime, 0, colName);
                        break;
                    case "Boolean":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.Bit, 0, colName);
                        break;
                    case "String":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.NVarChar, 0, colName);
                        break;
                    case "Double":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.Float, 0, colName);
                        break;
                    case "Decimal":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.Decimal, 0, colName);
                        break;
                    case "Byte[]":
                        parms[parmIdx] = new SqlParameter("@" + colName, SqlDbType.Image, 0, colName);
                        break;
                    default:
                        throw new Exception(string.Format("ObjectStoreADO: Custom field data type \"{0}\" not supported by this version of ObjectStoreADO", table.Columns[colName].DataType.Name));
                }

                // The first assignment follows "SET" with a space; later ones are separated by
                // commas.
                sb.Append(parmIdx == 0 ? " [" : ", [");
                sb.Append(colName);
                sb.Append("] = @");
                sb.Append(colName);
                parmIdx++;
            }

            // Lastly, construct "WHERE ID = ID" phrase, where ID = record.RecId, and execute it
            sb.Append(" WHERE [id] = ");
            // The numeric record id is written into the text directly; it is the only value that
            // is not a parameter.
            sb.Append(record.RecordId);

            SqlDataAdapter adapter = Adapter;
            adapter.UpdateCommand = new SqlCommand(sb.ToString(), Connection);
            adapter.UpdateCommand.Parameters.AddRange(parms);

            adapter.Update(new DataRow[] { record.Row });
        }

        #region IObjectStore Members

        /// <summary>
        /// The name is lowercased so that it matches stored record names and the schema cache keys.
        /// An object already in the identity map is rewritten in place, and a name mismatch throws.
        /// A new plain object is inserted with its blob in one step. A new IPersistentObject first
        /// gets an empty row to reserve its id and is then fully saved through
        /// SaveToExistingRecord.
        /// </summary>
        public IObjectRecord Save(string name, object obj, bool onlyIfDirty)
        {
            // Save the object to the store

            name = name.ToLower();

            // Lookup by reference identity, so an equal but distinct object counts as new and gets
            // a new row.
            IObjectRecordADO record = FindByObj(obj);
            if (record != null)
            {
                if (name != record.Name)
                {
                    throw new Exception(string.Format("ObjectStoreADO: Cannot save object under name \"{0}\", because it is already saved under name \"{1}\"",
                                                      name, record.Name));
                }
                // This object is already in the database, in its record, so let it save itself to the existing record
                return SaveToExistingRecord(record, onlyIfDirty, false);
            }

            IPersistentObject persObj = obj as IPersistentObject;

            // Give it a new record with whatever fields it has currently

            // Add a new raw DB row to the typed table object, creating a new DataRow object
            SqlDataAdapter adapter = Adapter;
            DataTable table;
            DataRow row;
            string insert;
            if (persObj == null)
            {
                // If the object is not a IPersistentObject, then serialize it and store it as a blob
                table = GetDataTable(name, true);
                // The row goes into a clone of the cached schema table, so the cached table stays
                // empty.
                row = table.NewRow();
                row["blob"] = Serialize(obj);
                table.Rows.Add(row);
                // The trailing SELECT combined with UpdatedRowSource.Both copies the
                // server-generated row, including its identity id, back into row; this is what
                // makes row["id"] readable after Update. The (long) cast requires a bigint id
                // column.
                insert = string.Format("INSERT INTO [{0}]([blob]) VALUES(@blob); SELECT * FROM [{0}] WHERE [id] = SCOPE_IDENTITY();", name);
                adapter.InsertCommand = new SqlCommand(insert, Connection);
                adapter.InsertCommand.Parameters.Add(new SqlParameter("@blob", SqlDbType.Image, 0, "blob"));
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;
                adapter.Update(table);
                record = new ObjectRecordADO(name, (long)row["id"], row, obj, this);
                RecordsById[record.Id] = record;
                RecordsByObj[record.Obj] = record;
                return record;
            }
            else
            {
                table = GetDataTable(name, true);
                row = table.NewRow();
                table.Rows.Add(row);
                // DEFAULT VALUES only reserves the id. The modified and blob columns are filled by
                // the SaveToExistingRecord call below.
                insert = string.Format("INSERT INTO [{0}] DEFAULT VALUES; SELECT * FROM [{0}] WHERE [id] = SCOPE_IDENTITY();", name);
                adapter.InsertCommand = new SqlCommand(insert, Connection);
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;
                adapter.Update(table);
                record = new ObjectRecordADO(name, (long)row["id"], row, obj, this);
                RecordsById[record.Id] = record;
                RecordsByObj[record.Obj] = record;
                // Passing false for onlyIfDirty and true for firstTime forces OnSaving,
                // serialization and the dependency write on this first save.
                return SaveToExistingRecord(record, false, true);
            }
        }

        public object Get(string id)
        {
            // Get the object corresponding to the persisted record, unless the object has already been instantiated,
            // in which case return that instance (i.e., two gets of the same record, e.g., store.Get("Foo#1"),
            // return the same object instance each time).

            IObjectRecordADO record = FindById(id);
            // Not loaded yet: the row either comes from a record GetRecord2 kept without its
            // object, or is fetched from the database.
            if (record == null)
            {
                record = FindRecordWithNullObj(id);  // A record previously retrieved by GetRecord2 without its object
                string name = null;
                long recId = 0;
                DataRow row = null;
                if (record != null)
                {
                    // This record was retrieved previously without its object, so deserialize the object now.
                    record.Obj = Deserialize(record.Row["blob"]);
                    // The record moves from the objectless map into the identity maps below, so a
                    // later GetRecord2 finds it as a loaded record.
                    mRecordsWithNullObjsById.Remove(id);
                }
                else
                {
                    // Parse splits the id into a table name and a numeric record id.
                    ObjectRecordADO.Parse(id, out name, out recId);
                    row = GetRow(name, recId);
                    if (row == null)
                    {
                        // Also returned when the named table does not exist, because GetRow maps
                        // that case to null.
                        return null;  // Requested ID was not found
                    }
                    record = new ObjectRecordADO(id, name, recId, row, Deserialize(row["blob"]), this);
                }
                IPersistentObject persObj = record.Obj as IPersistentObject;

                // The record is registered before OnLoaded runs, so an OnLoaded that calls Get
                // with the same id receives this instance rather than loading a second copy.
                RecordsById[id] = record;
                RecordsByObj[record.Obj] = record;
                
                if (persObj != null)
                {
                    persObj.OnLoaded(this, record);
                }
            }
            return record.Obj;
        }

        public IObjectRecord GetRecord(object obj)
        {
            // Only objects already in memory are found; this never queries the database and
            // returns null otherwise.
            return FindByObj(obj);
        }

        /// <summary>
        /// Looks in three places in turn: loaded records, records kept without objects, then the
        /// database. A row found in the database is wrapped with a null object and kept, so a later
        /// Get can deserialize it without another query.
        /// </summary>
        public IObjectRecord GetRecord2(string id)
        {
            IObjectRecordADO record = FindById(id);
            if (record != null)
            {
                return record;
            }
            record = FindRecordWithNullObj(id);
            if (record != null)
            {
                return record;
            }

            string tokenName;
            long recid;
            ObjectRecordADO.Parse(id, out tokenName, out recid);
            DataRow row = GetRow(tokenName, recid);
            if (row == null)
            {
                return null;
            }
            record = new ObjectRecordADO(id, tokenName, recid, row, null, this);

            // Retain the IObjectRecord without deserializing its object
            if (mRecordsWithNullObjsById == null)
            {
                mRecordsWithNullObjsById = new Dictionary<string, IObjectRecordADO>();
            }
            // Add cannot meet a duplicate here, because FindRecordWithNullObj already returned
            // null for this id.
            mRecordsWithNullObjsById.Add(id, record);

            return record;
        }

        #endregion

        #region IObjectStore3 Members

        /// <summary>
        /// The loop runs on a copy, and records that OnSaving or OnSaved callbacks add through Get
        /// during the loop are not saved in this pass.
        /// </summary>
        public void Update(bool assumeDirty)
        {
            // Updates the server with all loaded objects, which are dirty.

            if (mRecordsById != null)
            {
                Dictionary<string, IObjectRecordADO>.ValueCollection valueCollection = mRecordsById.Values;
                IObjectRecordADO[] recordsAtEntry = new IObjectRecordADO[valueCollection.Count];
                valueCollection.CopyTo(recordsAtEntry, 0);  // (Using object collection directly doesn't work, because collection changes during enumeration
                foreach (IObjectRecordADO rec in recordsAtEntry)
                {
                    // Objects without IPersistentObject have no dirty flag, so assumeDirty decides
                    // for them. For example, with assumeDirty false, every blob-only object is
                    // skipped, while IPersistentObject objects follow their own Dirty flag
                    // regardless.
                    if (IsDirty(rec.Obj, assumeDirty))
                    {
                        SaveToExistingRecord(rec, false, false);
                    }
                }
            }
        }

        public void Flush(bool assumeDirty)
        {
            // Close comes after Update, so later calls start with empty maps and Get returns new
            // instances.
            Update(assumeDirty);
            Close();
        }

        /// <summary>
        /// The fields are nulled before any notification or disposal, so a callback that re-enters
        /// the store finds empty maps and lazily creates new ones instead of touching what is being
        /// torn down. All exceptions are swallowed, so Close does not throw.
        /// </summary>
        public void Close()
        {
            try
            {
                SqlConnection connection = mConnection;
                SqlDataAdapter adapter = mAdapter;
                Dictionary<string, DataTable> dataTables = mDataTables;
                Dictionary<string, IObjectRecordADO> recordsById = mRecordsById;
                Dictionary<string, IObjectRecordADO> recordsWithNullObjsById = mRecordsWithNullObjsById;

                mConnection = null;
                mAdapter = null;
                mDataTables = null;
                mRecordsById = null;
                mRecordsByObj = null;
                mRecordsWithNullObjsById = null;

                // OnDiscarded is sent only for records in RecordsById that have an object; records
                // kept without objects get no notification.
                DoDiscardNotifications(recordsById);

                // Disposes the table behind each record's row; for rows inserted by Save, these
                // are the per-insert clones.
                Cleanup(recordsById);
                Cleanup(recordsWithNullObjsById);
                Cleanup(dataTables);
                Cleanup(adapter);
                CloseConnection(connection);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves a record's identity from oldObj to newObj. The old object leaves both maps and
        /// gets OnDiscarded, and the new one is bound to the same id and row and then written. With
        /// newObj null, the record simply leaves memory and its database row is left as it is.
        /// </summary>
        public void ReplaceInMemoryObject(object oldObj, object newObj)
        {
            if (oldObj == null)
            {
                return;
            }
            IObjectRecordADO record = FindByObj(oldObj);
            if (record == null)
            {
                return;  // Object not found to be in memory
            }
            RecordsById.Remove(record.Id);
            RecordsByObj.Remove(oldObj);
            IPersistentObject2 persObj2 = oldObj as IPersistentObject2;
            if (persObj2 != null)
            {
                persObj2.OnDiscarded(this);
            }
            if (newObj != null)
            {
                // Create a new record for the new in-memory object, but based on the same record buffer
                record = new ObjectRecordADO(record.Id, record.Name, record.RecordId, record.Row, newObj, this);
                RecordsById[record.Id] = record;
                RecordsByObj[newObj] = record;
                // newObj is now in RecordsByObj, so Save takes the existing-record path and
                // overwrites this id's blob instead of inserting a row.
                Save(record.Name, newObj, false);  // Write it to the database also
            }
        }

        public DateTime LastModified(string id)
        {
            // A null visited set starts a new walk of the dependency graph.
            return LastModified(id, null);
        }

        #endregion

        #region Private members

        /// <summary>
        /// Opens the connection on first use and again after Close. On failure, the field is reset
        /// so the next access retries, and the exception is rewrapped with the connection string in
        /// its message.
        /// </summary>
        private SqlConnection Connection
        {
            get
            {
                if (mConnection == null)
                {
                    try
                    {
                        mConnection = new SqlConnection(mConnectionString);
                        mConnection.Open();
                    }
                    catch (Exception ex)
                    {
                        mConnection = null;
                        throw new Exception(string.Format("Could not connect to database using connection string \"{0}\"", mConnectionString), ex);
                    }
                }
                return mConnection;
            }
        }

        private SqlDataAdapter Adapter
        {
            get
            {
                if (mAdapter == null)
                {
                    mAdapter = new SqlDataAdapter();
                }
                return mAdapter;
            }
        }

        private Dictionary<string, DataTable> DataTables
        {
            get
            {
                if (mDataTables == null)
                {
                    mDataTables = new Dictionary<string, DataTable>();
                }
                return mDataTables;
            }
        }

        private Dictionary<string, IObjectRecordADO> RecordsById
        {
            get
            {
                if (mRecordsById == null)
                {
                    mRecordsById = new Dictionary<string, IObjectRecordADO>();
                }
                return mRecordsById;
            }
        }

        private Dictionary<object, IObjectRecordADO> RecordsByObj
        {
            get
            {
                if (mRecordsByObj == null)
                {
                    mRecordsByObj = new Dictionary<object, IObjectRecordADO>(IdentityComparer.Instance);
                }
                return mRecordsByObj;
            }
        }

        private IObjectRecordADO FindById(string id)
        {
            IObjectRecordADO record = null;
            RecordsById.TryGetValue(id, out record);
            return record;
        }

        private IObjectRecordADO FindByObj(object obj)
        {
            IObjectRecordADO record = null;
            RecordsByObj.TryGetValue(obj, out record);
            return record;
        }

        private IObjectRecordADO FindRecordWithNullObj(string id)
        {
            IObjectRecordADO record = null;
            if (mRecordsWithNullObjsById != null)
            {
                mRecordsWithNullObjsById.TryGetValue(id, out record);
            }
            return record;
        }

        /// <summary>
        /// For example, Save on "order" twice queries the schema once; the second call clones the
        /// cached table.
        /// </summary>
        private DataTable GetDataTable(string name, bool clone)
        {
            // Given a type name, queries the table so that SqlDataAdapter fills a DataTable with its schema.
            // The same DataTable instance is cached per name.
            // If clone arg is true, the returned DataTable instance has its schema only (no added rows).

            DataTable table;
            DataTables.TryGetValue(name, out table);
            if (table == null)
            {
                // Get the empty curr table and its schema, given the type name
                string select = string.Format("SELECT * FROM [{0}] WHERE [id] = 0", name);
                SqlDataAdapter adapter = Adapter;
                adapter.SelectCommand = new SqlCommand(select, Connection);
                table = new DataTable();
                adapter.Fill(table);
                DataTables[name] = table;  // Save for use by other tables of this type
            }
            if (clone)
            {
                // The clone lets Save add a row without growing the cached table that
                // UpdateDatabase reads column types from.
                return table.Clone();
            }
            return table;
        }

        private bool IsDirty(object obj, bool assumeDirty)
        {
            IPersistentObject persObj = obj as IPersistentObject;
            if (persObj == null)
            {
                return assumeDirty;
            }
            return persObj.Dirty;
        }

        private byte[] Serialize(object obj)
        {
            IFormatter serializer = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        private object Deserialize(object byteArr)
        {
            IFormatter serializer = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream((byte[])byteArr))
            {
                return serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Each call fills a new DataTable, whose lifetime then follows the returned row. A
        /// SqlException is turned into null only when the table does not exist; any other SQL error
        /// is rethrown. No matching row also gives null, and the table is disposed.
        /// </summary>
        private DataRow GetRow(string name, long recid)
        {
            DataRow row = null;

            string select = string.Format("SELECT * FROM [{0}] WHERE [id] = {1}", name, recid);
            SqlDataAdapter adapter = Adapter;
            adapter.SelectCommand = new SqlCommand(select, Connection);
            DataTable table = new DataTable();
            try
            {
                adapter.Fill(table);
            }
            catch (SqlException)
            {
                if (!TableExists(name))
                {
                    Cleanup(table);
                    return null;
                }
                throw;
            }
            if (table.Rows.Count > 0)
            {
                row = table.Rows[0];
            }
            else
            {
                Cleanup(table);
                return null;
            }
            return row;
        }

        /// <summary>
        /// Null or empty names return false without querying. The restriction array is catalog,
        /// schema and table, so a table of that name in any schema counts.
        /// </summary>
        private bool TableExists(string name)
        {
            if (name == null)
            {
                return false;
            }
            if (name.Length == 0)
            {
                return false;
            }

            DataTable table = null;
            try
            {
                // Gets meta info about this table
                table = Connection.GetSchema("Tables", new string[3] { null, null, name });

                // Returns true if this table exists on database
                if (table.Rows.Count > 0)
                    return true;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (table != null)
                    table.Dispose();
            }

            return false;
        }

        /// <summary>
        /// The Persisting flag is set for the whole save and cleared in finally, even on the early
        /// return for a clean object or on an exception. The steps run in order: OnSaving lets the
        /// object prepare itself before its dependencies are read and it is serialized, then the
        /// row is written, the dependency rows are replaced, and OnSaved follows. For example, with
        /// onlyIfDirty true and Dirty false, the method returns without OnSaving and without any
        /// write.
        /// </summary>
        private IObjectRecordADO SaveToExistingRecord(IObjectRecordADO record, bool onlyIfDirty, bool firstTime)
        {
            if (record.Persisting)
            {
                // Prevent recursion when the object is accessed again while it is being persisted
                return record;
            }

            record.Persisting = true;
            try
            {
                IPersistentObject persObj = record.Obj as IPersistentObject;

                if (persObj != null)
                {
                    if (onlyIfDirty && !persObj.Dirty)
                    {
                        return record;  // Return the unchanged, same RecId
                    }
                    persObj.OnSaving(this, record);
                }

                IPersistentObject3 persObj3 = record.Obj as IPersistentObject3;
                List<string> dependenciesAtEntry = null;
                if (persObj3 != null)
                {
                    // Dependencies are read only on the first save or when the object says they
                    // can change; otherwise the existing Dependency rows are left alone.
                    if (firstTime || persObj3.DepedenciesCanChange)
                    {
                        dependenciesAtEntry = persObj3.Dependencies;
                    }
                }

                // Local time is stored; LastModified compares these values across records.
                record.Row["modified"] = DateTime.Now;
                record.Row["blob"] = Serialize(record.Obj);

                // Unlike UpdateDatabase, this writes only the modified and blob columns, whatever
                // else changed in the row.
                string update = string.Format("UPDATE [{0}] SET [modified] = @modified, [blob] = @blob WHERE [id] = {1}", record.Name, record.RecordId);
                SqlCommand updateCommand = new SqlCommand(update, Connection);
                updateCommand.Parameters.Add(new SqlParameter("@modified", SqlDbType.DateTime, 0, "modified"));
                updateCommand.Parameters.Add(new SqlParameter("@blob", SqlDbType.Image, 0, "blob"));
                SqlDataAdapter adapter = Adapter;
                adapter.UpdateCommand = updateCommand;
                adapter.Update(new DataRow[] { record.Row });

                // Update server with any dependencies info
                if (persObj3 != null)
                {
                    if (firstTime || persObj3.DepedenciesCanChange)
                    {
                        // The delete followed by the insert replaces the whole set. A null or
                        // empty list leaves the record with no dependency rows.
                        EraseOldDependencies(record);
                        SaveDependencies(record, dependenciesAtEntry);
                    }
                }

                if (persObj != null)
                {
                    persObj.OnSaved(this, record);
                }
            }
            finally
            {
                record.Persisting = false;
            }
            return record;
        }

        private void Cleanup(Dictionary<string, IObjectRecordADO> recordsById)
        {
            try
            {
                if (recordsById != null)
                {
                    foreach (IObjectRecordADO record in recordsById.Values)
                    {
                        Cleanup(record.Row.Table);
                    }
                }
            }
            catch
            {
            }
        }

        private void Cleanup(Dictionary<string, DataTable> dataTables)
        {
            try
            {
                if (dataTables != null)
                {
                    foreach (DataTable table in dataTables.Values)
                    {
                        Cleanup(table);
                    }
                }
            }
            catch
            {
            }
        }

        private void Cleanup(DataTable dataTable)
        {
            try
            {
                if (dataTable != null)
                {
                    dataTable.Dispose();
                }
            }
            catch
            {
            }
        }

        private void Cleanup(SqlDataAdapter adapter)
        {
            if (adapter != null)
            {
                try
                {
                    adapter.Dispose();
                }
                catch
                {
                }
            }
        }

        private void CloseConnection(SqlConnection connection)
        {
            if (connection != null)
            {
                try
                {
                    connection.Close();
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Each notification is guarded separately in DoDiscardNotification, so one object's
        /// throwing OnDiscarded does not stop the rest.
        /// </summary>
        private void DoDiscardNotifications(Dictionary<string, IObjectRecordADO> recordsById)
        {
            if (recordsById == null)
            {
                return;
            }

            try
            {
                foreach (IObjectRecordADO record in recordsById.Values)
                {
                    if (record != null && record.Obj != null)
                    {
                        DoDiscardNotification(record);
                    }
                }
            }
            catch
            {
            }
        }

        private void DoDiscardNotification(IObjectRecordADO record)
        {
            IPersistentObject2 persObj2 = record.Obj as IPersistentObject2;
            if (persObj2 == null)
            {
                return;
            }

            try
            {
                persObj2.OnDiscarded(this);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the latest modified time of the record and everything it depends on, directly or
        /// through other records. An unknown id yields DateTime.MinValue. Records visited along the
        /// way are cached without objects by GetRecord2.
        /// </summary>
        private DateTime LastModified(string id, HashSet<string> visited)  // L.M. time of most recently modified object in dependency heirarchy
        {
            DateTime latest = DateTime.MinValue;

            IObjectRecord record = GetRecord2(id);
            if (record == null)
            {
                return latest;
            }

            latest = (DateTime)record["modified"];

            // Go through each dependee and get its own last modified time
            DataTable dependees = GetDependencies(id);
            if (dependees != null)
            {
                try
                {
                    int dependeeNameCol = dependees.Columns.IndexOf("dependeeName");
                    int dependeeIdCol = dependees.Columns.IndexOf("dependeeId");

                    if (dependees.Rows.Count > 0)
                    {
                        // The root is added to visited, so a cycle back to it stops. For example,
                        // A (10:00) depends on B (11:00), which depends on A: B is visited, A is
                        // skipped, and the result is 11:00.
                        if (visited == null)
                        {
                            // Holds the ids already visited, to be able to detect cycles
                            visited = new HashSet<string>();
                            visited.Add(id);
                        }

                        foreach (DataRow row in dependees.Rows)
                        {
                            string name = (string)row[dependeeNameCol];
                            long recId = (long)row[dependeeIdCol];
                            // Rebuilds the string id form that GetRecord2 and visited use as keys.
                            string dependeeId = ObjectRecordADO.ToId(name, recId);
                            if (!visited.Contains(dependeeId))
                            {
                                visited.Add(dependeeId);
                                DateTime modified = LastModified(dependeeId, visited);
                                if (latest < modified)
                                {
                                    latest = modified;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The dependee table is disposed even when a recursive call throws.
                    Cleanup(dependees);
                }
                
            }

            return latest;
        }

        /// <summary>
        /// Deletes every row that has this record as the depender. Any error is rewrapped with the
        /// method name in its message.
        /// </summary>
        private void EraseOldDependencies(IObjectRecordADO record)
        {
            try
            {
                string delete = string.Format("DELETE FROM [Dependency] WHERE dependerName = @dependerName AND dependerId = {0}", record.RecordId);
                SqlCommand deleteCommand = new SqlCommand(delete, Connection);
                deleteCommand.Parameters.AddWithValue("@dependerName", record.Name ?? string.Empty);
                deleteCommand.ExecuteNonQuery();
                deleteCommand.Dispose();
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("Exception in ObjectStoreADO.EraseOldDependencies: {0}", exc.Message), exc);
            }
        }

        /// <summary>
        /// One insert command is reused, and only its dependee parameters change per entry. Entries
        /// whose parsed name is null or whose id is not positive are skipped without error.
        /// </summary>
        private void SaveDependencies(IObjectRecordADO record, List<string> dependencies)
        {
            if (dependencies != null && dependencies.Count > 0)
            {
                // prepare a command for the insert

                string insert = string.Format("INSERT INTO [Dependency] (dependerName,dependerId,dependeeName,dependeeId) VALUES (@dependerName,{0},@dependeeName,@dependeeId)", record.RecordId);
                string dependerName = record.Name.ToLower();
                SqlCommand insertCommand = new SqlCommand(insert, Connection);

                try
                {
                    SqlParameter parmName = new SqlParameter("@dependeeName", "");
                    SqlParameter parmId = new SqlParameter("@dependeeId", SqlDbType.BigInt);

                    insertCommand.Parameters.AddWithValue("@dependerName", dependerName);
                    insertCommand.Parameters.Add(parmName);
                    insertCommand.Parameters.Add(parmId);

                    foreach (string dependeeId in dependencies)
                    {
                        string dependeeName = null;
                        long dependeeRecId = 0;
                        ObjectRecordADO.Parse(dependeeId, out dependeeName, out dependeeRecId);
                        if (dependeeName != null && dependeeRecId > 0)
                        {
                            parmName.Value = dependeeName;
                            parmId.Value = dependeeRecId;

                            insertCommand.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception exc)
                {
                    throw new Exception(string.Format("Exception in ObjectStoreADO.SaveDependencies: {0}", exc.Message), exc);
                }
                finally
                {
                    insertCommand.Dispose();
                }
            }
        }

        /// <summary>
        /// The caller owns the returned table and must dispose it, as LastModified does in its
        /// finally block.
        /// </summary>
        private DataTable GetDependencies(string id)
        {
            // Return a DataTable holding all dependees of a given id.
            try
            {
                string name;
                long recId;
                ObjectRecordADO.Parse(id, out name, out recId);
                string select = string.Format("SELECT * FROM [Dependency] WHERE [dependerName] = @dependerName AND [dependerId] = {0}", recId);
                SqlDataAdapter adapter = Adapter;
                adapter.SelectCommand = new SqlCommand(select, Connection);
                adapter.SelectCommand.Parameters.AddWithValue("@dependerName", name ?? string.Empty);
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Exception in ObjectStoreADO.GetDependencies: {0}", ex.Message), ex);
            }
        }

        #endregion

        #region IObjectStoreInit Members

        /// <summary>
        /// A second call throws, so an instance is bound to one connection string for its whole
        /// life.
        /// </summary>
        public void Init(string connectionString)
        {
            if (mConnectionString != null)
            {
                throw new Exception("ObjectStoreADO.Init may only be called once per instance");
            }
            mConnectionString = connectionString;
        }

        #endregion
    }
}
