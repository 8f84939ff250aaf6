/*
 * Keeps objects under string ids in a distributed AppFabric cache, with an optional SQL Server
 * backup table [MemBack] and a [Dependency] table linking saved objects. Each instance tracks the
 * objects it has loaded or saved in two maps, one by id and one by object, so a read tries memory
 * first, then the cache, then the database, and a database hit is copied back into the cache. A
 * save inserts or updates both stores and succeeds when at least one store accepts it, but throws
 * when a store that still holds an old copy could not be updated. The cache handle, expiration
 * settings and default serialization type are static and shared by all instances, while the maps
 * and the dependency connection belong to one instance. Init supplies the database, and Close or
 * Flush ends the instance; the nested LogRequest class writes a separate text log on a background
 * thread.
 */
namespace NorveRex.Caching
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Threading;
    using System.Xml;
    using Velneto.RetailPlatform.CommonDefs;
    using Velneto.RetailPlatform.Config;
    using Velneto.RetailPlatform.Instrumentation;
    using Velneto.RetailPlatform.ObjectServices;
    using Microsoft.ApplicationServer.Caching;

    public partial class ObjectStoreAppFabric : IObjectStoreInit, IObjectStore2, IObjectStore3, IObjectStore
    {
        #region Configuration

        /// <summary>
        /// The numeric value of each member is written into the [sertype] column and read back by
        /// GetFromDB, so NetDataContract is stored as 0 and BinaryFormatter as 1; reordering or
        /// inserting members would change how existing rows are deserialized.
        /// </summary>
        public enum SerializationType
        {
            NetDataContract,
            BinaryFormatter
        }

        /// <summary>
        /// Only LogRequest uses this, and it writes the member's name as the first field of each
        /// log line.
        /// </summary>
        public enum LogLevel
        {
            I,
            W,
            E
        }

        /// <summary>
        /// Guards creation of the shared cache in DoInit; the per-instance maps are not locked.
        /// </summary>
        private static object mLock = new object();
        /// <summary>
        /// One cache handle shared by every instance in the process; DoInit sets it once, and a
        /// non-null value short-circuits all later initialisation.
        /// </summary>
        private static DataCache mCache = null;
        /// <summary>
        /// Three states: null means the configuration has not been checked yet, and after the first
        /// check the answer is kept for the life of the process, so a false here disables AppFabric
        /// permanently.
        /// </summary>
        private static bool? mAppFabricAvailable = null;
        /// <summary>
        /// These three settings are copied from configuration only when the cache is first created,
        /// so later configuration changes are not picked up.
        /// </summary>
        private static TimeSpan mObjectExpiration = default(TimeSpan);
        private static bool mResetExpirationOnGet = true;
        private static bool mResetExpirationOnPut = false;
        /// <summary>
        /// Filled by the first constructor call and then shared, so the configured default is read
        /// once per process.
        /// </summary>
        private static SerializationType? mDefaultSerializationType = null;
        private static ITraceLoggingHelper mLog = null;
        private static string DefaultRegion = "default";

        /// <summary>
        /// Both maps hold the same record objects, and NewRecord adds to both together; Close drops
        /// them both, and ReplaceInMemoryObject rekeys only the object map.
        /// </summary>
        private Dictionary<string, IObjectRecordAppFabric> mRecordsById;
        private Dictionary<object, IObjectRecordAppFabric> mRecordsByObj;
        /// <summary>
        /// Null means there is no backup database; every database method returns false or null
        /// straight away in that case.
        /// </summary>
        private string mConnectionString;
        private SqlConnection mConnection;
        private SqlDataAdapter mAdapter;

        /// <summary>
        /// Returns true only when the shared cache handle exists, creating it on first use. If the
        /// configuration says AppFabric is absent, that answer is remembered and the method keeps
        /// returning false without retrying. If the factory is missing or GetCache throws, mCache
        /// stays null and the next call tries again, so a cache that was briefly unreachable can
        /// still be connected later.
        /// </summary>
        internal bool DoInit()
        {
            if (mCache != null)
            {
                return true;
            }
            // The outer null check on mCache runs without the lock, so two threads may both reach
            // the locked block; the second then calls GetCache again and replaces the handle.
            if (!mAppFabricAvailable.HasValue)
            {
                mAppFabricAvailable = AppFabricHelper.AppFabricConfigured;
                Log.LogInfo("AppFabric is{0}configured.", mAppFabricAvailable.Value ? " " : " NOT ");
            }

            if (!mAppFabricAvailable.Value)
            {
                return false;
            }

            if (AppFabricHelper.DataCacheFactory != null)
            {
                lock (mLock)
                {
                    try
                    {
                        mCache = AppFabricHelper.DataCacheFactory.GetCache("ObjectServices");
                        // The expiration settings are copied inside the lock, next to the cache
                        // assignment, so the methods that use the cache see them set whenever
                        // mCache is non-null.
                        mResetExpirationOnGet = RenewExpirationOnGet;
                        mResetExpirationOnPut = RenewExpirationOnPut;
                        mObjectExpiration = ObjectExpiration;
                        return true;
                    }
                    catch (DataCacheException dce)
                    {
                        mCache = null;
                        Log.LogErr("DataCacheException creating AppFabric data cache for ObjectServices (error code = {0}) (substatus = {1}): {2}", dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                    catch (Exception e)
                    {
                        mCache = null;
                        Log.LogErr("Exception creating AppFabric data cache for ObjectServices: {0}", e.Message);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Created lazily without a lock; two threads racing here may each build a helper, and the
        /// last assignment wins.
        /// </summary>
        private static ITraceLoggingHelper Log
        {
            get
            {
                if (mLog == null)
                {
                    mLog = new SimpleTraceLoggingHelper("OBS");
                }
                return mLog;
            }
        }

        private static TimeSpan ObjectExpiration
        {
            // The value is read from the Lifetime section of the configuration; the third argument
            // is the default used when the key is absent.
            get { return AppFabricHelper.GetCfgTimeSpan(@"ObjectServices\AppFabric\Lifetime", @"ObjectExpirationMsecs", 3600000 * 3); }// Default = 180 min.
        }

        private static bool RenewExpirationOnGet
        {
            get { return AppFabricHelper.GetCfgBool(@"ObjectServices\AppFabric\Lifetime", @"RenewExpirationOnGet", false); }
        }

        private static bool RenewExpirationOnPut
        {
            get { return AppFabricHelper.GetCfgBool(@"ObjectServices\AppFabric\Lifetime", @"RenewExpirationOnPut", false); }
        }

        /// <summary>
        /// Parses the configured name with Enum.Parse, which by default matches case-sensitively:
        /// for example "BinaryFormatter" gives BinaryFormatter, while "binaryformatter" or an
        /// unknown name throws, is logged as a warning and falls back to NetDataContract.
        /// </summary>
        private static SerializationType DefaultSerializationType
        {
            get
            {
                string region = @"ObjectServices";
                string key = @"DefaultSerializationType";
                try
                {
                    string typename = Cfg.GetString(region, key, @"NetDataContract");
                    return (SerializationType)Enum.Parse(typeof(SerializationType), typename);
                }
                catch (Exception e)
                {
                    Log.LogWarn(@"Exception getting serialization type Cfg val {0}\{1}: {2}", region, key, e.Message);
                }
                return SerializationType.NetDataContract;
            }
        }
        #endregion

        #region Interface IObjectStore2

        /// <summary>
        /// Only the first instance in the process reads the configuration; every later instance
        /// reuses the stored default.
        /// </summary>
        public ObjectStoreAppFabric()
        {
            if (!mDefaultSerializationType.HasValue)
            {
                mDefaultSerializationType = DefaultSerializationType;
            }
        }

        /// <summary>
        /// Only the first non-empty string sticks: an empty or null argument leaves
        /// mConnectionString null, so a later call may still set it, but once a real string is
        /// stored further calls are ignored. Without one, the store runs on the AppFabric cache
        /// alone.
        /// </summary>
        public void Init(string connectionString)
        {
            if (mConnectionString == null)
            {
                mConnectionString = connectionString;
                if (string.IsNullOrEmpty(mConnectionString))
                {
                    mConnectionString = null;
                }
            }
        }

        /// <summary>
        /// Tells each loaded object that it is being discarded, then forgets all records, so
        /// objects fetched afterwards are reloaded from the cache or database. The shared
        /// dependency connection is disposed here, and Connection reopens it if it is needed again.
        /// </summary>
        public void Close()
        {
            if (mRecordsById != null)
            {
                DoDiscardNotifications();
                mRecordsById = null;
                mRecordsByObj = null;
            }
            if (mConnection != null)
            {
                mConnection.Dispose();
                mConnection = null;
            }
        }

        /// <summary>
        /// Works on a copied array of records, so callbacks raised during a save may change the
        /// maps without breaking the loop. The record is copied into a local because a foreach
        /// variable cannot be passed by ref.
        /// </summary>
        public void Update(bool assumeDirty)
        {
            if (mRecordsById != null)
            {
                IObjectRecordAppFabric[] records = PersistentObjects;
                foreach (IObjectRecordAppFabric item in records)
                {
                    IObjectRecordAppFabric record = item;
                    // Objects that implement IPersistentObject decide through their own Dirty
                    // flag; any other object is saved only when assumeDirty is true.
                    if (IsDirty(record.Obj, assumeDirty))
                    {
                        Save(ref record, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Update must run before Close, because Close discards the records that Update saves.
        /// </summary>
        public void Flush(bool assumeDirty)
        {
            Update(assumeDirty);
            Close();
        }

        /// <summary>
        /// Looks in the in-memory map, then the AppFabric cache, then the backup database, and
        /// copies a database hit into the cache. A hit from the cache or database is registered as
        /// a new record and receives OnLoaded, so a second Get for the same id returns the same
        /// object from memory. Returns null for an empty id or an id found nowhere.
        /// </summary>
        public object Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log.LogWarn("ObjectStoreAppFabric.Get passed a null or empty id");
                return null;
            }
            object obj = null;
            IObjectRecordAppFabric record = FindById(id);
            if (record != null)
            {
                obj = record.Obj;
            }
            else
            {
                // Stays at the process default unless the database supplies the type the row was
                // stored with; a cache hit carries no serialization type of its own.
                SerializationType serializationType = mDefaultSerializationType.Value;
                DateTime lastModified = DateTime.MinValue;
                long recordId = 0;
                obj = GetFromAppFabric(id, out lastModified, out recordId);
                if (obj == null)
                {
                    obj = GetFromDB(id, out serializationType, out lastModified, out recordId);
                    if (obj != null)
                    {
                        AddObjectFromDBToCache(id, obj, lastModified, recordId);
                    }
                }
                if (obj != null)
                {
                    record = NewRecord(id, obj, serializationType, lastModified, recordId);
                    IPersistentObject persistent = record.Obj as IPersistentObject;
                    if (persistent != null)
                    {
                        persistent.OnLoaded(this, record);
                    }
                }
                else
                {
                    // Creating the request is enough to queue the line for the file log; nothing
                    // is returned or kept.
                    new LogRequest(LogLevel.W, "{0} NOT FOUND!", id);
                }
            }
            return obj;
        }

        /// <summary>
        /// Follows the same lookup chain as Get and, as a side effect, loads and registers the
        /// object in memory; a later Get for the same id is then answered from the map. Returns
        /// DateTime.MinValue for an empty or unknown id.
        /// </summary>
        protected DateTime GetLastModified(string id)
        {
            DateTime lastModified = DateTime.MinValue;
            if (string.IsNullOrEmpty(id))
            {
                Log.LogWarn("ObjectStoreAppFabric.Get passed a null or empty id");
                return lastModified;
            }
            object obj = null;
            IObjectRecordAppFabric record = FindById(id);
            if (record != null)
            {
                lastModified = record.LastModified;
            }
            else
            {
                SerializationType serializationType = mDefaultSerializationType.Value;
                long recordId = 0;
                // A cache hit yields a real time only if the object implements IPersistentObject;
                // otherwise lastModified stays DateTime.MinValue.
                obj = GetFromAppFabric(id, out lastModified, out recordId);
                if (obj == null)
                {
                    obj = GetFromDB(id, out serializationType, out lastModified, out recordId);
                    if (obj != null)
                    {
                        AddObjectFromDBToCache(id, obj, lastModified, recordId);
                    }
                }
                if (obj != null)
                {
                    record = NewRecord(id, obj, serializationType, lastModified, recordId);
                    IPersistentObject persistent = record.Obj as IPersistentObject;
                    if (persistent != null)
                    {
                        persistent.OnLoaded(this, record);
                    }
                }
                else
                {
                    new LogRequest(LogLevel.W, "{0} NOT FOUND!", id);
                }
            }
            return lastModified;
        }

        /// <summary>
        /// Same as Get except the backup database is never read, so an object that exists only in
        /// the database is reported as not found.
        /// </summary>
        public object GetInMemoryOrCached(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log.LogWarn("ObjectStoreAppFabric.Get passed a null or empty id");
                return null;
            }
            object obj = null;
            IObjectRecordAppFabric record = FindById(id);
            if (record != null)
            {
                obj = record.Obj;
            }
            else
            {
                DateTime lastModified = DateTime.MinValue;
                long recordId = 0;
                obj = GetFromAppFabric(id, out lastModified, out recordId);
                SerializationType serializationType = mDefaultSerializationType.Value;
                if (obj != null)
                {
                    record = NewRecord(id, obj, serializationType, lastModified, recordId);
                    IPersistentObject persistent = record.Obj as IPersistentObject;
                    if (persistent != null)
                    {
                        persistent.OnLoaded(this, record);
                    }
                }
                else
                {
                    new LogRequest(LogLevel.W, "{0} NOT FOUND!", id);
                }
            }
            return obj;
        }

        public IObjectRecord GetRecord(object obj)
        {
            return FindByObj(obj);
        }

        /// <summary>
        /// The record of the object with this id, loading the object as Get does; null when it is
        /// not found.
        /// </summary>
        public IObjectRecord GetRecord2(string id)
        {
            // Get loads and registers the record, so FindById can then find it; when Get returns
            // null nothing was registered and null is returned.
            return Get(id) == null ? null : FindById(id);
        }

        /// <summary>
        /// The result covers the object and, through its dependencies, every object it depends on
        /// directly or indirectly; see the private overload below.
        /// </summary>
        public DateTime LastModified(string id)
        {
            return LastModified(id, null);
        }

        /// <summary>
        /// A null newObj makes the store forget the record without touching the cache or database.
        /// Otherwise the record keeps its id and record id but points at newObj, the object map is
        /// rekeyed, and the new object is written over the stored copy as an update rather than an
        /// insert. Adding newObj throws if it is already tracked by another record. Calls with an
        /// untracked oldObj are ignored.
        /// </summary>
        public void ReplaceInMemoryObject(object oldObj, object newObj)
        {
            if (oldObj == null)
            {
                return;
            }
            IObjectRecordAppFabric record = FindByObj(oldObj);
            if (record == null)
            {
                return;
            }
            if (newObj == null)
            {
                RecordsById.Remove(record.Id);
                RecordsByObj.Remove(oldObj);
                return;
            }
            record.SetObject(newObj);
            RecordsByObj.Remove(oldObj);
            RecordsByObj.Add(newObj, record);
            Save(ref record, false, false);
        }

        /// <summary>
        /// A tracked object is updated in place, honouring onlyIfDirty; an untracked object gets a
        /// fresh id, the 32 hexadecimal digits of a new Guid without hyphens, and is inserted as a
        /// first save.
        /// </summary>
        public IObjectRecord Save(string name, object obj, bool onlyIfDirty)
        {
            if (obj == null)
            {
                return null;
            }
            IObjectRecordAppFabric record = FindByObj(obj);
            if (record != null)
            {
                Save(ref record, onlyIfDirty, false);
            }
            else
            {
                Guid guid = Guid.NewGuid();
                record = NewRecord(guid.ToString("N"), obj, mDefaultSerializationType.Value, DateTime.UtcNow, 0);
                Save(ref record, false, true);
                new LogRequest(LogLevel.I, "New {0} = {1}", record.Id, obj.GetType().Name);
            }
            return record;
        }

        public bool CanStoreWithId
        {
            get { return true; }
        }

        /// <summary>
        /// Refuses an empty id, a null object, an object already tracked under any id, and an id
        /// that already exists. The existence check goes through Get, so it consults memory, the
        /// cache and the database, and it loads any object it finds into this instance.
        /// </summary>
        public IObjectRecord StoreWithId(string id, object obj)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log.LogConcern("Null or empty id passed to ObjectStoreAppFabric.StoreWithId");
                return null;
            }
            if (obj == null)
            {
                Log.LogConcern("Null obj passed to ObjectStoreAppFabric.StoreWithId");
                return null;
            }
            IObjectRecordAppFabric record = FindByObj(obj);
            if (record != null)
            {
                Log.LogConcern("In-memory object of type {0} passed to ObjectStoreAppFabric.StoreWithId is already a persistent object", obj.GetType().Name);
                return null;
            }
            if (Get(id) != null)
            {
                Log.LogConcern("Id \"{0}\" passed to ObjectStoreAppFabric.StoreWithId already exists in the object store", id);
                return null;
            }
            record = NewRecord(id, obj, mDefaultSerializationType.Value, DateTime.UtcNow, 0);
            Save(ref record, false, true);
            new LogRequest(LogLevel.I, "New {0} = {1}", record.Id, obj.GetType().Name);
            return record;
        }

        /// <summary>
        /// A lazily opened connection shared by the dependency queries and kept open until Close.
        /// The main row operations open their own short-lived connections instead.
        /// </summary>
        private SqlConnection Connection
        {
            // Opens on first use and stays open until Close; a failed open leaves the field null
            // so the next access tries again, and the caller gets a wrapping exception that holds
            // the original.
            get
            {
                if (mConnection == null)
                {
                    try
                    {
                        mConnection = new SqlConnection(mConnectionString);
                        mConnection.Open();
                    }
                    catch (Exception e)
                    {
                        mConnection = null;
                        throw new Exception("Could not connect to database using the configured connection string", e);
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

        /// <summary>
        /// The maps are created on first write; FindById and FindByObj read the fields directly, so
        /// lookups before any record exists cost nothing and return null.
        /// </summary>
        private Dictionary<string, IObjectRecordAppFabric> RecordsById
        {
            get
            {
                if (mRecordsById == null)
                {
                    mRecordsById = new Dictionary<string, IObjectRecordAppFabric>();
                }
                return mRecordsById;
            }
        }

        private Dictionary<object, IObjectRecordAppFabric> RecordsByObj
        {
            get
            {
                if (mRecordsByObj == null)
                {
                    // The comparer replaces the objects' own Equals and GetHashCode for this map,
                    // so lookups follow whatever IdentityComparer decides.
                    mRecordsByObj = new Dictionary<object, IObjectRecordAppFabric>(IdentityComparer.Instance);
                }
                return mRecordsByObj;
            }
        }

        /// <summary>
        /// The id must not be null once the map exists, because Dictionary.TryGetValue throws on a
        /// null key; the public callers reject empty ids first.
        /// </summary>
        private IObjectRecordAppFabric FindById(string id)
        {
            IObjectRecordAppFabric record = null;
            if (mRecordsById != null)
            {
                mRecordsById.TryGetValue(id, out record);
            }
            return record;
        }

        private IObjectRecordAppFabric FindByObj(object obj)
        {
            IObjectRecordAppFabric record = null;
            if (mRecordsByObj != null)
            {
                mRecordsByObj.TryGetValue(obj, out record);
            }
            return record;
        }

        /// <summary>
        /// Dictionary.Add throws if either the id or the object is already registered, so callers
        /// look up the id or object before creating a record.
        /// </summary>
        private IObjectRecordAppFabric NewRecord(string id, object obj, SerializationType serializationType, DateTime lastModified, long recordId)
        {
            IObjectRecordAppFabric record = new ObjectRecordAppFabric(id, obj, serializationType, lastModified, recordId);
            RecordsById.Add(id, record);
            RecordsByObj.Add(obj, record);
            return record;
        }

        /// <summary>
        /// Failures are logged as warnings and otherwise ignored, because a read that already
        /// succeeded should not fail for this.
        /// </summary>
        private void ResetObjectTimeout(string id)
        {
            try
            {
                if (mCache != null)
                {
                    mCache.ResetObjectTimeout(id, mObjectExpiration);
                }
            }
            catch (DataCacheException dce)
            {
                Log.LogWarn("DataCacheException when resetting object expiration for object with id \"{0}\" (err code = {1}) (sub-status = {2}): {3}", id, dce.ErrorCode, dce.SubStatus, dce.Message);
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception when resetting object expiration for object with id \"{0}\": {1}", id, e.Message);
            }
        }

        /// <summary>
        /// Returns a snapshot array rather than the live values, so callers may save or discard
        /// records while the maps change; an empty array when nothing was ever loaded.
        /// </summary>
        private IObjectRecordAppFabric[] PersistentObjects
        {
            get
            {
                if (mRecordsById == null)
                {
                    return new IObjectRecordAppFabric[0];
                }
                Dictionary<string, IObjectRecordAppFabric>.ValueCollection values = mRecordsById.Values;
                IObjectRecordAppFabric[] records = new IObjectRecordAppFabric[values.Count];
                values.CopyTo(records, 0);
                return records;
            }
        }

        private bool IsDirty(object obj, bool assumeDirty)
        {
            IPersistentObject persistent = obj as IPersistentObject;
            if (persistent == null)
            {
                return assumeDirty;
            }
            return persistent.Dirty;
        }

        /// <summary>
        /// Exceptions from any callback are swallowed, both per object and for the whole loop, so
        /// Close always goes on to clear the maps.
        /// </summary>
        private void DoDiscardNotifications()
        {
            try
            {
                if (mRecordsById != null)
                {
                    IObjectRecord[] records = PersistentObjects;
                    foreach (IObjectRecord record in records)
                    {
                        if (record != null)
                        {
                            DoDiscardNotification(record);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void DoDiscardNotification(IObjectRecord record)
        {
            try
            {
                IPersistentObject2 persistent = record.Obj as IPersistentObject2;
                if (persistent != null)
                {
                    persistent.OnDiscarded(this);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes one record to both stores. Persisting guards against re-entry: if an OnSaving or
        /// OnSaved callback saves the same object again, the nested call returns at once, and the
        /// finally block clears the flag even when a store throws. onlyIfDirty only skips objects
        /// that implement IPersistentObject and report clean. OnSaved is called only after a write
        /// that did not throw.
        /// </summary>
        private IObjectRecordAppFabric Save(ref IObjectRecordAppFabric record, bool onlyIfDirty, bool firstTime)
        {
            if (record.Persisting)
            {
                return record;
            }
            record.Persisting = true;
            try
            {
                IPersistentObject persistent = record.Obj as IPersistentObject;
                if (persistent != null)
                {
                    if (onlyIfDirty && !persistent.Dirty)
                    {
                        return record;
                    }
                    persistent.OnSaving(this, record);
                }
                IPersistentObject3 persistent3 = record.Obj as IPersistentObject3;
                if (persistent3 != null)
                {
                    if (firstTime || persistent3.DepedenciesCanChange)
                    {
                        List<string> dependencies = persistent3.Dependencies;
                    }
                }
                // A first save inserts into both stores and fails only when both inserts fail, for
                // example a cache that is not configured together with no connection string.
                if (firstTime)
                {
                    bool addedToDB = AddToDB(record);
                    bool addedToAppFabric = AddToAppFabric(record);
                    if (!addedToDB && !addedToAppFabric)
                    {
                        throw new Exception(string.Format("ObjectStoreAppFabric failed to save new object of type {0} under id \"{1}\"", record.Obj.GetType().Name, record.Id));
                    }
                }
                else
                {
                    // For an existing record, if the database row is missing, UpdateInDB returns
                    // false and the row is inserted instead. If the database still failed while a
                    // row does exist, that row is out of date and the save throws; the same holds
                    // for a cache item that could not be replaced. When neither store took the
                    // write the save throws as well.
                    bool updatedInDB = UpdateInDB(record);
                    bool updatedInAppFabric = UpdateInAppFabric(record);
                    if (!updatedInDB && mConnectionString != null)
                    {
                        updatedInDB = AddToDB(record);
                    }
                    if (!updatedInDB && mConnectionString != null && ExistsInDB(record.Id))
                    {
                        throw new Exception(string.Format("A stale copy of the object with id \"{0}\" exists in the ObjectStoreAppFabric backup-database and we could not update it", record.Id));
                    }
                    if (!updatedInAppFabric && ExistsInAppFabric(record.Id))
                    {
                        throw new Exception(string.Format("A stale copy of the object with id \"{0}\" exists in AppFabric and we could not update it", record.Id));
                    }
                    if (!updatedInDB && !updatedInAppFabric)
                    {
                        throw new Exception(string.Format("ObjectStoreAppFabric failed to save existing object of type {0} under id \"{1}\"", record.Obj.GetType().Name, record.Id));
                    }
                    // Without a backup row the in-memory record carries the time of this save.
                    if (!updatedInDB)
                    {
                        // When the database update succeeded, UpdateInDB has already stored the
                        // row time in the record.
                        record.LastModified = DateTime.UtcNow;
                    }
                }
                if (persistent != null)
                {
                    persistent.OnSaved(this, record);
                }
            }
            finally
            {
                record.Persisting = false;
            }
            return record;
        }

        /// <summary>
        /// Reports false both when the item is absent and when the cache cannot be reached or
        /// throws, so a caller cannot tell those apart.
        /// </summary>
        private bool ExistsInAppFabric(string id)
        {
            if (DoInit())
            {
                try
                {
                    DataCacheItem item = mCache.GetCacheItem(id);
                    return item != null;
                }
                catch (DataCacheException dce)
                {
                    string message = "DataCacheException when checking whether id \"{0}\" exists in the AppFabric cache (err code = {1}) (sub-status = {2}): {3}";
                    // The same severity rule runs through all the cache methods: a cache failure
                    // is only a warning while a backup database exists, and an error when the
                    // cache is the only store.
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                    else
                    {
                        Log.LogErr(message, id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                }
                catch (Exception e)
                {
                    string message = "Exception when checking whether id \"{0}\" exists in the AppFabric cache: {1}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, id, e.Message);
                    }
                    else
                    {
                        Log.LogErr(message, id, e.Message);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses DataCache.Add, which fails when the key is already present, so it only succeeds for
        /// ids the cache does not hold yet.
        /// </summary>
        private bool AddToAppFabric(IObjectRecordAppFabric record)
        {
            if (DoInit())
            {
                try
                {
                    mCache.Add(record.Id, record.Obj, mObjectExpiration);
                    return true;
                }
                catch (DataCacheException dce)
                {
                    string message = "DataCacheException when adding object of type {0} to AppFabric under id \"{1}\" (err code = {2}) (sub-status = {3}): {4}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, record.Obj.GetType().Name, record.Id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                    else
                    {
                        Log.LogErr(message, record.Obj.GetType().Name, record.Id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                }
                catch (Exception e)
                {
                    string message = "Exception when adding object of type {0} to AppFabric under id \"{1}\": {2}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, record.Obj.GetType().Name, record.Id, e.Message);
                    }
                    else
                    {
                        Log.LogErr(message, record.Obj.GetType().Name, record.Id, e.Message);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses DataCache.Put, which replaces an existing item or creates a missing one. The
        /// expiration is restarted only when RenewExpirationOnPut was configured; otherwise Put is
        /// called without a timeout.
        /// </summary>
        private bool UpdateInAppFabric(IObjectRecordAppFabric record)
        {
            if (DoInit())
            {
                try
                {
                    if (mResetExpirationOnPut)
                    {
                        mCache.Put(record.Id, record.Obj, mObjectExpiration);
                        new LogRequest(LogLevel.I, "Update {0}", record.Id);
                    }
                    else
                    {
                        mCache.Put(record.Id, record.Obj);
                        new LogRequest(LogLevel.I, "Update {0}", record.Id);
                    }
                    return true;
                }
                catch (DataCacheException dce)
                {
                    string message = "DataCacheException when updating object of type {0} in AppFabric under id \"{1}\" (err code = {2}) (sub-status = {3}): {4}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, record.Obj.GetType().Name, record.Id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                    else
                    {
                        Log.LogErr(message, record.Obj.GetType().Name, record.Id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                }
                catch (Exception e)
                {
                    string message = "Exception when updating object of type {0} in AppFabric under id \"{1}\": {2}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, record.Obj.GetType().Name, record.Id, e.Message);
                    }
                    else
                    {
                        Log.LogErr(message, record.Obj.GetType().Name, record.Id, e.Message);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null both when the id is missing and when the cache fails. The time and record
        /// id come from the object itself only when it implements IPersistentObject; otherwise they
        /// stay DateTime.MinValue and 0. The expiration is reset only after a hit and only when
        /// RenewExpirationOnGet is set.
        /// </summary>
        private object GetFromAppFabric(string id, out DateTime lastModified, out long recordId)
        {
            object obj = null;
            lastModified = DateTime.MinValue;
            recordId = 0;
            if (DoInit())
            {
                try
                {
                    DataCacheItem item = mCache.GetCacheItem(id);
                    if (item != null)
                    {
                        obj = item.Value;
                        IPersistentObject persistent = obj as IPersistentObject;
                        if (persistent != null)
                        {
                            lastModified = persistent.LastModified;
                            recordId = persistent.DBRecordId;
                        }
                    }
                }
                catch (DataCacheException dce)
                {
                    string message = "DataCacheException getting object with id \"{0}\" from AppFabric (err code = {1}) (sub-status = {2}): {3}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                    else
                    {
                        Log.LogErr(message, id, dce.ErrorCode, dce.SubStatus, dce.Message);
                    }
                }
                catch (Exception e)
                {
                    string message = "Exception when getting object with id \"{0}\" from AppFabric: {1}";
                    if (mConnectionString != null)
                    {
                        Log.LogWarn(message, id, e.Message);
                    }
                    else
                    {
                        Log.LogErr(message, id, e.Message);
                    }
                }
                if (obj != null && mResetExpirationOnGet)
                {
                    ResetObjectTimeout(id);
                }
            }
            return obj;
        }

        /// <summary>
        /// Serializes the object and inserts a new [MemBack] row, returning false without a
        /// connection string, when serialization fails or when the insert throws. The object's
        /// LastModified is set before serializing, so the stored blob and the [created] and
        /// [modified] columns share one timestamp.
        /// </summary>
        private bool AddToDB(IObjectRecordAppFabric record)
        {
            if (mConnectionString == null)
            {
                return false;
            }
            byte[] bytes = null;
            DateTime now = DateTime.UtcNow;
            IPersistentObject persistent = record.Obj as IPersistentObject;
            try
            {
                if (persistent != null)
                {
                    persistent.LastModified = now;
                }
                SerializationType serializationType = record.SerializationType;
                // Serialize may fall back to the other serializer and report it through the ref
                // argument; the record keeps the type that actually produced the bytes, and
                // AddToDB writes that type into [sertype].
                bytes = Serialize(record.Obj, ref serializationType);
                if (bytes == null || bytes.Length == 0)
                {
                    Log.LogWarn("Failed to serialize object of type {0} (id = \"{1}\")", record.Obj.GetType().Name, record.Id);
                    return false;
                }
                record.SerializationType = serializationType;
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception while serializing object of type {0} (id = \"{1}\"): {2}", record.Obj.GetType().Name, record.Id, e.Message);
                return false;
            }
            try
            {
                object newId = 0;
                SqlParameter keyParam = new SqlParameter("@key", SqlDbType.NVarChar, 0, "key");
                keyParam.Value = record.Id;
                SqlParameter blobParam = new SqlParameter("@blob", SqlDbType.Image, 0, "blob");
                blobParam.Value = bytes;
                SqlParameter modifiedParam = new SqlParameter("@modified", SqlDbType.DateTime, 0, "modified");
                modifiedParam.Value = now;
                SqlParameter createdParam = new SqlParameter("@created", SqlDbType.DateTime, 0, "created");
                createdParam.Value = now;
                using (SqlConnection connection = new SqlConnection(mConnectionString))
                {
                    // The serialization type is written into the SQL text as its integer value,
                    // and SCOPE_IDENTITY returns the identity created by this INSERT in the same
                    // batch.
                    string sql = string.Format("INSERT INTO [MemBack] ([key],[sertype],[blob],[created],[modified]) VALUES(@key,{0},@blob,@created,@modified);SELECT SCOPE_IDENTITY()", (int)record.SerializationType);
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add(keyParam);
                        command.Parameters.Add(blobParam);
                        command.Parameters.Add(createdParam);
                        command.Parameters.Add(modifiedParam);
                        connection.Open();
                        newId = command.ExecuteScalar();
                    }
                    // SCOPE_IDENTITY comes back as a decimal, so Convert.ToInt64 turns it into the
                    // record id. The blob was serialized before this point, so it carries the
                    // object's earlier DBRecordId.
                    record.RecordId = Convert.ToInt64(newId);
                    record.LastModified = now;
                    if (persistent != null)
                    {
                        persistent.DBRecordId = record.RecordId;
                    }
                }
                IPersistentObject3 persistent3 = record.Obj as IPersistentObject3;
                List<string> dependencies = null;
                if (persistent3 != null)
                {
                    dependencies = persistent3.Dependencies;
                    // Dependency rows need the new record id, so they are written only after the
                    // insert. An exception from SaveDependencies lands in the catch below, so
                    // AddToDB then returns false although the row was already inserted.
                    SaveDependencies(record, dependencies);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception when adding record to backup-database for id \"{0}\" ({1} bytes): {2}", record.Id, bytes.Length, e.Message);
            }
            return false;
        }

        private void SaveDependencies(IObjectRecordAppFabric record, List<string> dependencies)
        {
            if (dependencies != null && dependencies.Count > 0)
            {
                string sql = "INSERT INTO [Dependency] (dependerName,dependerId,dependeeName,dependeeId) SELECT @dependerName, @dependerId ,@dependeeName, MemBack.id FROM MemBack WHERE MemBack.[Key]=@dependeeKey";
                SqlCommand command = new SqlCommand(sql, Connection);
                try
                {
                    try
                    {
                        SqlParameter dependerName = new SqlParameter("@dependerName", (object)"");
                        dependerName.Value = record.Obj.GetType().Name;
                        SqlParameter dependerId = new SqlParameter("@dependerId", (object)"");
                        dependerId.Value = record.RecordId;
                        SqlParameter dependeeName = new SqlParameter("@dependeeName", (object)"");
                        dependeeName.Value = "";
                        SqlParameter dependeeKey = new SqlParameter("@dependeeKey", (object)"");
                        dependeeKey.Value = "";
                        command.Parameters.Add(dependerName);
                        command.Parameters.Add(dependerId);
                        command.Parameters.Add(dependeeName);
                        command.Parameters.Add(dependeeKey);
                        foreach (string dependency in dependencies)
                        {
                            if (!string.IsNullOrEmpty(dependency))
                            {
                                dependeeKey.Value = dependency;
                                command.ExecuteNonQuery();
                            }
                            else
                            {
                                Log.LogWarn("Save Dependencies (id={0}, recordid={1}).  Empty dependency id in dependencies list.", record.Id, record.RecordId);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("Exception in ObjectStoreADO.SaveDependencies: {0}", e.Message), e);
                    }
                }
                finally
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Rewrites the blob, type and modified time of the row with this key and returns true only
        /// when exactly one row changed. No matching row gives false, which lets Save fall back to
        /// AddToDB. Serialization problems are handled as in AddToDB.
        /// </summary>
        private bool UpdateInDB(IObjectRecordAppFabric record)
        {
            if (mConnectionString == null)
            {
                return false;
            }
            byte[] bytes = null;
            DateTime now = DateTime.UtcNow;
            IPersistentObject persistent = record.Obj as IPersistentObject;
            try
            {
                if (persistent != null)
                {
                    persistent.LastModified = now;
                }
                SerializationType serializationType = record.SerializationType;
                bytes = Serialize(record.Obj, ref serializationType);
                if (bytes == null || bytes.Length == 0)
                {
                    Log.LogWarn("Failed to serialize object of type {0} (id = \"{1}\")", record.Obj.GetType().Name, record.Id);
                    return false;
                }
                record.SerializationType = serializationType;
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception while serializing object of type {0} (id = \"{1}\"): {2}", record.Obj.GetType().Name, record.Id, e.Message);
                return false;
            }
            try
            {
                int rowsAffected = 0;
                SqlParameter blobParam = new SqlParameter("@blob", SqlDbType.Image, 0, "blob");
                blobParam.Value = bytes;
                SqlParameter modifiedParam = new SqlParameter("@modified", SqlDbType.DateTime, 0, "modified");
                modifiedParam.Value = now;
                SqlParameter keyParam = new SqlParameter("@key", SqlDbType.NVarChar, 0, "key");
                keyParam.Value = record.Id;
                using (SqlConnection connection = new SqlConnection(mConnectionString))
                {
                    string sql = string.Format("UPDATE [MemBack] SET [modified] = @modified, [sertype] = {0}, [blob] = @blob WHERE [key] = @key", (int)record.SerializationType);
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add(modifiedParam);
                        command.Parameters.Add(blobParam);
                        command.Parameters.Add(keyParam);
                        connection.Open();
                        rowsAffected = command.ExecuteNonQuery();
                    }
                }
                if (rowsAffected != 1)
                {
                    Log.LogWarn("SQL UPDATE failed for object with id \"{0}\" ({1} bytes)", record.Id, bytes.Length);
                    return false;
                }
                record.LastModified = now;
                IPersistentObject3 persistent3 = record.Obj as IPersistentObject3;
                // Old dependency rows are deleted for every object that does not implement
                // IPersistentObject3 and for those whose dependencies can change, but new rows are
                // written only for the latter; an object without IPersistentObject3 ends up with
                // no dependency rows.
                if (persistent3 == null || persistent3.DepedenciesCanChange)
                {
                    EraseOldDependencies(record);
                }
                List<string> dependencies = null;
                if (persistent3 != null && persistent3.DepedenciesCanChange)
                {
                    dependencies = persistent3.Dependencies;
                    SaveDependencies(record, dependencies);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception when updating record to backup-database for id \"{0}\" ({1} bytes): {2}", record.Id, bytes.Length, e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns true when any row has this key; a missing connection string, an empty id or a
        /// query error all give false.
        /// </summary>
        private bool ExistsInDB(string id)
        {
            if (string.IsNullOrEmpty(id) || mConnectionString == null)
            {
                return false;
            }
            try
            {
                using (SqlConnection connection = new SqlConnection(mConnectionString))
                {
                    SqlParameter keyParam = new SqlParameter("@key", SqlDbType.NVarChar, 0, "key");
                    keyParam.Value = id;
                    string sql = "SELECT * FROM [MemBack] WHERE [key] = @key";
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add(keyParam);
                        connection.Open();
                        SqlDataReader reader = null;
                        try
                        {
                            reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow);
                            return reader.Read();
                        }
                        finally
                        {
                            Close(reader);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogErr("Exception when looking up object with id \"{0}\" in backup-database: {1}", id, e.Message);
            }
            return false;
        }

        /// <summary>
        /// Reads the row for this key and deserializes its blob with the type stored beside it.
        /// Reading and deserializing have separate catch blocks so the log tells which step failed,
        /// and both leave the result null. When no row is found the out values keep their defaults,
        /// the process default type, DateTime.MinValue and 0.
        /// </summary>
        private object GetFromDB(string id, out SerializationType serializationType, out DateTime lastModified, out long recordId)
        {
            serializationType = mDefaultSerializationType.Value;
            lastModified = DateTime.MinValue;
            recordId = 0;
            if (string.IsNullOrEmpty(id) || mConnectionString == null)
            {
                return null;
            }
            object obj = null;
            byte[] bytes = null;
            try
            {
                using (SqlConnection connection = new SqlConnection(mConnectionString))
                {
                    SqlParameter keyParam = new SqlParameter("@key", SqlDbType.NVarChar, 0, "key");
                    keyParam.Value = id;
                    string sql = "SELECT * FROM [MemBack] WHERE [key] = @key";
                    using (SqlCommand command = new SqlCommand(sql, connection))
                    {
                        command.Parameters.Add(keyParam);
                        connection.Open();
                        SqlDataReader reader = null;
                        try
                        {
                            reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow);
                            if (reader.Read())
                            {
                                // These casts require the column types to match exactly; a
                                // mismatch throws, is logged by the catch below and gives a null
                                // result.
                                recordId = (long)reader["id"];
                                lastModified = (DateTime)reader["modified"];
                                serializationType = (SerializationType)reader["sertype"];
                                bytes = reader["blob"] as byte[];
                            }
                        }
                        finally
                        {
                            Close(reader);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogErr("Exception when looking up object with id \"{0}\" in backup-database: {1}", id, e.Message);
            }
            try
            {
                if (bytes != null && bytes.Length > 0)
                {
                    obj = Deserialize(bytes, serializationType);
                }
            }
            catch (Exception e)
            {
                Log.LogErr("Exception when deserializing object with id \"{0}\" from backup-database: {1}", id, e.Message);
            }
            return obj;
        }

        /// <summary>
        /// Errors while closing are ignored so they cannot replace the result or exception of the
        /// query that used the reader.
        /// </summary>
        private void Close(SqlDataReader rdr)
        {
            if (rdr != null)
            {
                try
                {
                    rdr.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Uses the cache only when DoInit has already created it, and uses Add, so if another
        /// client stored the id first the call fails and is logged as a warning while the caller
        /// keeps the object read from the database.
        /// </summary>
        private void AddObjectFromDBToCache(string id, object obj, DateTime lastModified, long recordId)
        {
            if (mCache != null && obj != null)
            {
                try
                {
                    mCache.Add(id, obj, mObjectExpiration);
                }
                catch (DataCacheException dce)
                {
                    Log.LogWarn("DataCacheException adding object with id \"{0}\" retrieved from backup-database to AppFabric cache (err code = {1}) (sub-status = {2}): {3}", id, dce.ErrorCode, dce.SubStatus, dce.Message);
                }
                catch (Exception e)
                {
                    Log.LogWarn("Exception adding object with id \"{0}\" retrieved from backup-database to AppFabric cache: {1}", id, e.Message);
                }
            }
        }

        /// <summary>
        /// A [sertype] value that matches neither member throws here; GetFromDB catches it and
        /// returns null.
        /// </summary>
        private object Deserialize(byte[] bytes, SerializationType serializationType)
        {
            switch (serializationType)
            {
                case SerializationType.BinaryFormatter:
                    return DeserializeUsingBinaryFormatter(bytes);
                case SerializationType.NetDataContract:
                    return DeserializeUsingNetDataContractSerializer(bytes);
                default:
                    throw new Exception(string.Format("ObjectStoreAppFabric: Unrecognized serialization type \"{0}\"", serializationType));
            }
        }

        private object DeserializeUsingNetDataContractSerializer(byte[] bytes)
        {
            using (new MemoryStream(bytes))
            {
                // The bytes are read directly as binary XML; the Max quotas lift the reader's size
                // limits so large objects can be read.
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(bytes, XmlDictionaryReaderQuotas.Max))
                {
                    NetDataContractSerializer serializer = new NetDataContractSerializer();
                    return serializer.ReadObject(reader);
                }
            }
        }

        private object DeserializeUsingBinaryFormatter(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                IFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Tries each serializer at most once and reports through the ref argument the one that
        /// produced bytes. Example: a request for BinaryFormatter that fails moves to
        /// NetDataContract, and if that also fails the type is still BinaryFormatter, so the last
        /// step does not repeat the binary attempt. A request for NetDataContract fails over to
        /// BinaryFormatter. Returns null or an empty array when all attempts fail.
        /// </summary>
        private byte[] Serialize(object obj, ref SerializationType serializationType)
        {
            byte[] bytes = null;
            if (serializationType == SerializationType.BinaryFormatter)
            {
                bytes = SerializeUsingBinaryFormatter(obj, ref serializationType);
            }
            if (bytes == null || bytes.Length == 0)
            {
                bytes = SerializeUsingNetDataContractSerializer(obj, ref serializationType);
            }
            if (bytes == null || bytes.Length == 0)
            {
                if (serializationType == SerializationType.NetDataContract)
                {
                    bytes = SerializeUsingBinaryFormatter(obj, ref serializationType);
                }
            }
            if (bytes == null || bytes.Length == 0)
            {
                Log.LogErr("ObjectStoreAppFabric failed to serialize object of type {0}", obj.GetType().Name);
            }
            return bytes;
        }

        private byte[] SerializeUsingNetDataContractSerializer(object obj, ref SerializationType serializationType)
        {
            byte[] bytes = null;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The writer is disposed before ToArray so everything it buffered reaches the
                    // stream; MemoryStream.ToArray still works after the stream has been closed.
                    using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                    {
                        NetDataContractSerializer serializer = new NetDataContractSerializer();
                        serializer.WriteObject(writer, obj);
                    }
                    bytes = stream.ToArray();
                }
                // The ref argument is changed only on success, which Serialize depends on when
                // deciding whether to try the other serializer.
                if (bytes != null && bytes.Length > 0)
                {
                    serializationType = SerializationType.NetDataContract;
                }
                else
                {
                    Log.LogWarn("NetDataContractSerializer failed to serialize object of type {0}", obj.GetType().Name);
                }
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception caught when using NetDataContractSerializer to serialize object of type {0}: {1}", obj.GetType().Name, e.Message);
            }
            return bytes;
        }

        private byte[] SerializeUsingBinaryFormatter(object obj, ref SerializationType serializationType)
        {
            byte[] bytes = null;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, obj);
                    bytes = stream.ToArray();
                }
                if (bytes != null && bytes.Length > 0)
                {
                    serializationType = SerializationType.BinaryFormatter;
                }
                else
                {
                    Log.LogWarn("BinaryFormatter failed to serialize object of type {0}", obj.GetType().Name);
                }
            }
            catch (Exception e)
            {
                Log.LogWarn("Exception caught when using BinaryFormatter to serialize object of type {0}: {1}", obj.GetType().Name, e.Message);
            }
            return bytes;
        }

        /// <summary>
        /// Deletes every [Dependency] row whose depender id equals this record's id. Failures are
        /// rethrown with the original inside, and UpdateInDB catches them and reports the update as
        /// failed.
        /// </summary>
        private void EraseOldDependencies(IObjectRecordAppFabric record)
        {
            try
            {
                string sql = string.Format("DELETE FROM [Dependency] WHERE dependerId = {0}", record.RecordId);
                SqlCommand command = new SqlCommand(sql, Connection);
                command.ExecuteNonQuery();
                command.Dispose();
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Exception in ObjectStoreADO.EraseOldDependencies: {0}", e.Message), e);
            }
        }

        /// <summary>
        /// Asks the object itself for its dependency ids, loading it from memory or the cache but
        /// never from the database; null when the object cannot be found or does not implement
        /// IPersistentObject3.
        /// </summary>
        private List<string> GetDependencies(string id)
        {
            List<string> dependencies = null;
            object obj = GetInMemoryOrCached(id);
            if (obj != null)
            {
                IPersistentObject3 persistent3 = obj as IPersistentObject3;
                if (persistent3 != null)
                {
                    dependencies = persistent3.Dependencies;
                }
            }
            return dependencies;
        }

        /// <summary>
        /// Treats the id as a numeric record id and returns the dependee row ids stored for it, as
        /// strings. An id that does not parse, or any database error, is rethrown wrapped.
        /// </summary>
        private List<string> GetDependenciesFromDB(string id)
        {
            List<string> dependencies = new List<string>();
            try
            {
                long dependerId = long.Parse(id);
                string sql = string.Format("SELECT * FROM [Dependency] WHERE  [dependerId] = {0}", dependerId);
                SqlDataAdapter adapter = Adapter;
                adapter.SelectCommand = new SqlCommand(sql, Connection);
                DataTable table = new DataTable();
                adapter.Fill(table);
                int column = table.Columns.IndexOf("dependeeId");
                foreach (DataRow row in table.Rows)
                {
                    dependencies.Add(((long)row[column]).ToString());
                }
                return dependencies;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Exception in ObjectStoreAppFabric.GetDependencies: {0}", e.Message), e);
            }
        }

        /// <summary>
        /// Returns the latest modification time of the object and of everything it depends on,
        /// directly or indirectly. visited is created on the first level that has dependencies and
        /// then passed down, and each id is added before recursing, so cycles and shared
        /// dependencies are visited once. Example: A at 10:00 depends on B at 10:05, and B depends
        /// on A; A recurses into B, B skips A as already visited and returns 10:05, and A returns
        /// 10:05.
        /// </summary>
        private DateTime LastModified(string id, HashSet<string> visited)
        {
            DateTime lastModified = DateTime.MinValue;
            lastModified = GetLastModified(id);
            List<string> dependencies = GetDependencies(id);
            if (dependencies != null && dependencies.Count > 0)
            {
                if (visited == null)
                {
                    visited = new HashSet<string>();
                    visited.Add(id);
                }
                foreach (string dependency in dependencies)
                {
                    if (!visited.Contains(dependency))
                    {
                        visited.Add(dependency);
                        DateTime dependencyModified = LastModified(dependency, visited);
                        if (lastModified < dependencyModified)
                        {
                            lastModified = dependencyModified;
                        }
                    }
                }
            }
            return lastModified;
        }

        #region class LogRequest
        /// <summary>
        /// Creating an instance is the whole API: the constructor formats the message and queues it
        /// for a background thread that appends it to the file named by the LogFilename setting.
        /// </summary>
        public class LogRequest
        {
            private static object mLogLock = new object();
            private static string mLogFilename = null;
            private static bool? mDoLogging = null;
            private static Thread mLoggingThread = null;
            private static AutoResetEvent mRequestQueued = null;
            private static Queue<LogRequest> mRequests = null;
            private static Random mRandom = null;

            public LogLevel Level { get; private set; }

            public DateTime Timestamp { get; private set; }

            public string Message { get; private set; }

            /// <summary>
            /// The first instance reads the configuration under a double-checked lock. Without a
            /// LogFilename value, or when setup throws, logging stays off for the life of the
            /// process and every later call returns at once. The message is formatted only when
            /// arguments are given, so a format string with no arguments is written as it stands,
            /// braces included. Errors while queuing are swallowed.
            /// </summary>
            public LogRequest(LogLevel level, string format, params object[] args)
            {
                if (!mDoLogging.HasValue)
                {
                    lock (mLogLock)
                    {
                        if (!mDoLogging.HasValue)
                        {
                            bool doLogging = false;
                            try
                            {
                                if (Cfg.ValueExists("ObjectServices", "LogFilename"))
                                {
                                    mLogFilename = Cfg.GetString("ObjectServices", "LogFilename");
                                }
                                if (!string.IsNullOrEmpty(mLogFilename))
                                {
                                    mRequests = new Queue<LogRequest>();
                                    mRequestQueued = new AutoResetEvent(false);
                                    mRandom = new Random();
                                    mLoggingThread = new Thread(new ThreadStart(LoggingThreadMain));
                                    // A background thread does not keep the process alive when the
                                    // application exits.
                                    mLoggingThread.IsBackground = true;
                                    mLoggingThread.Name = "ObjSrvLog";
                                    mLoggingThread.Start();
                                    doLogging = true;
                                }
                            }
                            catch
                            {
                            }
                            mDoLogging = doLogging;
                        }
                    }
                }
                if (!mDoLogging.Value)
                {
                    return;
                }
                try
                {
                    Timestamp = DateTime.Now;
                    Level = level;
                    if (args == null || args.Length == 0)
                    {
                        Message = format;
                    }
                    else
                    {
                        Message = string.Format(format, args);
                    }
                    lock (mLogLock)
                    {
                        // Queuing and signalling happen under the same lock the worker uses to
                        // decide whether to run again, so a request queued while the worker is
                        // writing is not left behind.
                        mRequests.Enqueue(this);
                        mRequestQueued.Set();
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// The AutoResetEvent wakes the worker after requests are queued. After each batch it
            /// sets the event again if requests remain, either because more arrived or because the
            /// batch stopped at its size limit, so the next pass starts without waiting for a new
            /// request.
            /// </summary>
            private static void LoggingThreadMain()
            {
                while (true)
                {
                    mRequestQueued.WaitOne();
                    ProcessRequests();
                    lock (mLogLock)
                    {
                        if (mRequests.Count > 0)
                        {
                            mRequestQueued.Set();
                        }
                    }
                }
            }

            private static LogRequest NextRequest()
            {
                LogRequest request = null;
                lock (mLogLock)
                {
                    if (mRequests.Count > 0)
                    {
                        request = mRequests.Dequeue();
                    }
                }
                return request;
            }

            /// <summary>
            /// Opens the file once per batch, writes queued requests until the queue is empty or
            /// the size limit is reached, and then closes the file so other processes can write to
            /// it between batches.
            /// </summary>
            private static void ProcessRequests()
            {
                try
                {
                    int count = 0;
                    LogRequest request = NextRequest();
                    if (request == null)
                    {
                        return;
                    }
                    FileStream file = null;
                    while (file == null)
                    {
                        try
                        {
                            file = File.Open(mLogFilename, FileMode.Append, FileAccess.Write, FileShare.Read);
                        }
                        catch (IOException e)
                        {
                            // Only a file held by another process is retried; any other failure
                            // ends the retry loop at once.
                            if (!e.Message.Contains("used by another process"))
                            {
                                break;
                            }
                        }
                        catch
                        {
                            break;
                        }
                        if (file == null)
                        {
                            // Waits between 100 and 499 milliseconds, since Next(400) returns 0 to
                            // 399, and the random spread lets several processes sharing the file
                            // stop colliding.
                            Thread.Sleep(mRandom.Next(400) + 100);
                        }
                    }
                    // If the file cannot be opened, logging is switched off for the process and
                    // the queued lines are dropped; later constructors then return early.
                    if (file == null)
                    {
                        lock (mLogLock)
                        {
                            mDoLogging = false;
                            mRequests.Clear();
                        }
                        return;
                    }
                    StreamWriter writer = null;
                    try
                    {
                        try
                        {
                            writer = new StreamWriter(file);
                            for (; request != null; request = NextRequest())
                            {
                                // Each line holds the level name, the local timestamp as month/day
                                // and time with milliseconds, three spaces, and the message.
                                writer.WriteLine("{0} {1}   {2}", request.Level, request.Timestamp.ToString("MM/dd HH:mm:ss.fff"), request.Message);
                                count++;
                                // count is incremented after each write, so a batch stops after
                                // its 501st line; LoggingThreadMain re-signals for the rest.
                                if (count > 500)
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        Close(file, writer);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// The writer is closed first so its buffered text is flushed into the file before the
            /// stream itself is closed; each close ignores its own errors.
            /// </summary>
            private static void Close(FileStream file, StreamWriter writer)
            {
                if (writer != null)
                {
                    try
                    {
                        writer.Close();
                    }
                    catch
                    {
                    }
                }
                if (file != null)
                {
                    try
                    {
                        file.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        #endregion

    }
}
