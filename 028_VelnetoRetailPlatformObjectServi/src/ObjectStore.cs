/*
 * Wraps a store implementation whose type is named in configuration, builds it with Activator and
 * forwards every call to it, optionally under a lock. The implementation type and the default
 * connection string are read from configuration once, cached in static fields and shared by every
 * instance. Construction creates the implementation and calls Init on it before any other call can
 * reach it. The optional capabilities, IObjectStore2 and IObjectStore3, are probed on the
 * implementation when they are used, so an implementation may provide only IObjectStore.
 */
using System;
using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    public class ObjectStore : IObjectStore2, IObjectStore3
    {
        /// <summary>
        /// Fallback used only when configuration has no DefaultConnectionString entry under
        /// ObjectServices.
        /// </summary>
        public const string DefaultConnectionString = @"Initial Catalog=ObjectStore;Data Source=(local);Integrated Security=SSPI";

        /// <summary>
        /// Created once in the constructor and never replaced; every call of the class ends up
        /// here.
        /// </summary>
        private IObjectStore mObjectStoreImpl = null;
        /// <summary>
        /// Same instance as mObjectStoreImpl, or null when the implementation does not implement
        /// IObjectStore2.
        /// </summary>
        private IObjectStore2 mObjectStoreImpl2 = null;
        /// <summary>
        /// Null means calls run without locking; each instance gets its own lock object, so two
        /// ObjectStore instances never block each other.
        /// </summary>
        private object mLock = null;

        /// <summary>
        /// Passing null makes the other constructor fall back to the configured default connection
        /// string.
        /// </summary>
        public ObjectStore(bool multiThreadSafe)
            : this(null, multiThreadSafe)
        {
        }

        public ObjectStore(string connectionString, bool multiThreadSafe)
        {
            // Resolved on the first construction only and then reused by every later instance.
            if (mImplDataType == null)
            {
                string type = Velneto.RetailPlatform.Config.Cfg.GetString("ObjectServices", "ImplDataType", @"Velneto.RetailPlatform.ObjectServices.ObjectStoreADO, Velneto.RetailPlatform.ObjectServices, Version=1.0.0.0,Culture=neutral,PublicKeyToken=null");
                // A name that does not resolve leaves the field null, and the CreateInstance call
                // below then fails.
                mImplDataType = Type.GetType(type);
            }

            if (connectionString == null)
            {
                if (mDefaultConnectionString == null)
                {
                    mDefaultConnectionString = Velneto.RetailPlatform.Config.Cfg.GetString("ObjectServices", "DefaultConnectionString", DefaultConnectionString);
                }
                connectionString = mDefaultConnectionString;
            }

            // The true argument allows a non-public constructor; the cast throws
            // InvalidCastException when the type lacks IObjectStoreInit.
            mObjectStoreImpl = (IObjectStore)Activator.CreateInstance(mImplDataType, true);
            ((IObjectStoreInit)mObjectStoreImpl).Init(connectionString);
            mObjectStoreImpl2 = mObjectStoreImpl as IObjectStore2;
            mLock = multiThreadSafe ? new object() : null;
        }

        #region IObjectStore Members

        /// <summary>
        /// The forwarding methods below share one shape: take mLock when it exists, otherwise call
        /// the implementation directly.
        /// </summary>
        public IObjectRecord Save(string name, object obj, bool onlyIfDirty)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    return mObjectStoreImpl.Save(name, obj, onlyIfDirty);
                }
            }
            return mObjectStoreImpl.Save(name, obj, onlyIfDirty);
        }

        public object Get(string id)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    return mObjectStoreImpl.Get(id);
                }
            }
            return mObjectStoreImpl.Get(id);
        }

        public IObjectRecord GetRecord(object obj)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    return mObjectStoreImpl.GetRecord(obj);
                }
            }
            return mObjectStoreImpl.GetRecord(obj);
        }

        public IObjectRecord GetRecord2(string id)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    return mObjectStoreImpl.GetRecord2(id);
                }
            }
            return mObjectStoreImpl.GetRecord2(id);
        }

        public void Flush(bool assumeDirty)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    mObjectStoreImpl.Flush(assumeDirty);
                }
                return;
            }
            mObjectStoreImpl.Flush(assumeDirty);
        }

        public void Close()
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    mObjectStoreImpl.Close();
                }
                return;
            }
            mObjectStoreImpl.Close();
        }

        public void ReplaceInMemoryObject(object oldObj, object newObj)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    mObjectStoreImpl.ReplaceInMemoryObject(oldObj, newObj);
                }
                return;
            }
            mObjectStoreImpl.ReplaceInMemoryObject(oldObj, newObj);
        }

        public DateTime LastModified(string id)
        {
            if (mLock != null)
            {
                lock (mLock)
                {
                    return mObjectStoreImpl.LastModified(id);
                }
            }
            return mObjectStoreImpl.LastModified(id);
        }

        #endregion

        #region IObjectStore2 Members

        /// <summary>
        /// False when the implementation does not implement IObjectStore2; the check takes no lock.
        /// </summary>
        public bool CanStoreWithId
        {
            get
            {
                if (mObjectStoreImpl2 == null)
                {
                    return false;
                }
                return mObjectStoreImpl2.CanStoreWithId;
            }
        }

        public IObjectRecord StoreWithId(string id, object obj)
        {
            // The capability check runs before the lock is taken and throws a plain Exception when
            // the capability is missing.
            if (!CanStoreWithId)
            {
                throw new Exception("ObjectStore.StoreWithId not supported by underlying object store implementation");
            }

            if (mLock != null)
            {
                lock (mLock)
                {
                    return mObjectStoreImpl2.StoreWithId(id, obj);
                }
            }
            return mObjectStoreImpl2.StoreWithId(id, obj);
        }

        #endregion

        #region IObjectStore3 Members

        public void Update(bool assumeDirty)
        {
            // Probed on each call rather than cached, and it throws when the implementation lacks
            // IObjectStore3.
            IObjectStore3 objectStore3 = mObjectStoreImpl as IObjectStore3;

            if (objectStore3 == null)
            {
                throw new Exception("ObjectStore.Update not supported by underlying object store implementation");
            }

            if (mLock != null)
            {
                lock (mLock)
                {
                    objectStore3.Update(assumeDirty);
                }
                return;
            }
            objectStore3.Update(assumeDirty);
        }

        #endregion

#region Private members

        /// <summary>
        /// Static, so a process that builds several stores reads both values from configuration
        /// only once.
        /// </summary>
        static string mDefaultConnectionString;
        static Type mImplDataType;
#endregion

    }
}
