using System;
using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    /// <summary>
    /// This class keeps a reference to an object and whether it is stored in the database or not.
    /// </summary>
    [Serializable]
    public class ObjRef<T> where T : class
    {
        /// <summary>
        /// For serialization only.
        /// </summary>
        public ObjRef()
        {
        }

        /// <summary>
        /// Constructor given object.
        /// </summary>
        public ObjRef(T obj)
        {
            // Not essential to store the object right away, but do for faster on demand access.
            mObj = obj;
            // The resource type is captured now; later changes on the object are not tracked.
            UpdateResourceType();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public ObjRef(ObjRef<T> orig)
        {
            // Not essential to store the object right away, but do for faster on demand access.
            mObj = (orig.mObj != null) ? orig.mObj : orig.mNonSerializedObj;
            // The copy holds its object in the serialized field even if the source had it only in
            // the non-serialized one.
            mNonSerializedObj = null;
            mObjId = orig.mObjId;
            mStore = orig.mStore;
            mResourceType = orig.mResourceType;
        }

        /// <summary>
        /// ResourceType.
        /// </summary>
        public string ResourceType
        {
            get
            {
                return mResourceType;
            }
            set
            {
                mResourceType = value;
            }
        }

        /// <summary>
        /// Object is retrieved from the store on demand and returned.
        /// </summary>
        public T p
        {
            get
            {
                if (mObj != null)
                {
                    return mObj;
                }
                if (mNonSerializedObj != null)
                {
                    return mNonSerializedObj;
                }
                // With no store or id (after deserialization without OnLoaded) this returns null
                // rather than fetching.
                if (mStore != null && mObjId != null)
                {
                    // The fetched object is cached; a type mismatch gives null and the fetch is
                    // retried on the next read.
                    mObj = mStore.Get(mObjId) as T;
                }
                return mObj;
            }
            set
            {
                // Clearing the id and store marks the new object as unsaved, so the next OnSaving
                // stores it as a new record.
                mObj = value;
                mNonSerializedObj = null;
                mStore = null;
                mObjId = null;
                UpdateResourceType();
            }
        }

        /// <summary>
        /// Object Id.
        /// </summary>
        public string ObjId
        {
            get
            {
                return mObjId;
            }
        }

        /// <summary>
        /// ObjectStore only.
        /// </summary>
        public void OnSaving(IObjectStore store)
        {
            // A second save before OnSaved finds the object only in the non-serialized field;
            // reassigning it clears the old id so it is saved again.
            if (mObj == null && mNonSerializedObj != null)
            {
                p = mNonSerializedObj;
            }
            mNonSerializedObj = null;
            if (mObj != null)
            {
                IObjectRecord rec = store.Save(GetStorageName(mObj), mObj, true);
                mObjId = rec.Id;
                mStore = store;
                // Moving the object out of the serialized field means serialization carries only
                // the id, while this process still has the object in memory.
                mNonSerializedObj = mObj;
                mObj = null;
            }
            else if (mStore != null && !object.ReferenceEquals(mStore, store) && p != null)
            {
                // Save, for when it gets loaded by a different store object.
                OnSaving(store);
            }
        }

        /// <summary>
        /// ObjectStore only.
        /// </summary>
        public void OnSaved()
        {
            // Only restores the in-memory object; the id and store stay set.
            if (mObj == null && mNonSerializedObj != null)
            {
                mObj = mNonSerializedObj;
                mNonSerializedObj = null;
            }
        }

        /// <summary>
        /// ObjectStore only.
        /// </summary>
        public void OnLoaded(IObjectStore store)
        {
            // An entry with no id gets no store, so p returns null for it until an object is
            // assigned.
            if (mObjId != null)
            {
                mStore = store;
            }
        }

        /// <summary>
        /// Check if this object already has the referenced object loaded.
        /// Never has to reference the database.
        /// </summary>
        public bool GotIt
        {
            get
            {
                return mObj != null || mNonSerializedObj != null;
            }
        }

        string GetStorageName(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            var persistent = obj as IPersistentObject;
            if (persistent != null)
            {
                return persistent.StorageName;
            }
            else
            {
                // Without IPersistentObject the type name becomes the storage name.
                return obj.GetType().Name;
            }
        }

        void UpdateResourceType()
        {
            mResourceType = null;
            if (mObj != null)
            {
                var resource = mObj as IResource;
                if (resource != null)
                {
                    mResourceType = resource.ResourceType;
                }
            }
        }

        T mObj;

        /// <summary>
        /// Holds the object between OnSaving and OnSaved so it is not serialized with the id.
        /// </summary>
        [NonSerialized]
        T mNonSerializedObj;

        string mObjId;

        [NonSerialized]
        IObjectStore mStore;

        string mResourceType;
    }
}
