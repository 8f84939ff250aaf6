/*
 * Keeps an ordered list of ObjRefs, one per element, with null elements stored as null ObjRefs,
 * and presents it as a list of the referenced objects. Element reads, enumeration, sorting and
 * ToArray resolve through ObjRef.p, so objects held only as stored ids are fetched one by one on
 * first access. The store calls OnSaving, OnSaved and OnLoaded in turn. OnSaving saves each object
 * and keeps its id, and OnSaved puts the objects back. OnLoaded gives each ObjRef the store to
 * fetch from after deserialization. StorageKeys and AppendStorageKeys expose the saved ids by
 * position without loading anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    /// <summary>
    /// A list holding objRefs instead of the objects themselves.
    /// It achieves efficient network transfer by getting and saving the
    /// objects on demand.
    /// </summary>
    [Serializable]
    public class ObjRefList<T> : IEnumerable<T> where T : class
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ObjRefList()
        {
        }

        /// <summary>
        /// Copy constructor, makes a copy of the object and does not copy any references
        /// to the original.
        /// </summary>
        public ObjRefList(ObjRefList<T> orig)
        {
            // A null original gives an empty list; null elements are copied as nulls so positions
            // line up with the original.
            if (orig != null)
            {
                for (int i = 0; i < orig.Count; ++i)
                {
                    if (orig.mList[i] == null)
                    {
                        mList.Add(null);
                    }
                    else
                    {
                        // A new ObjRef per element via the ObjRef copy constructor, so setting an
                        // element here does not change the original list's ObjRefs, though both
                        // refer to the same objects.
                        mList.Add(new ObjRef<T>(orig.mList[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Count.
        /// </summary>
        public int Count
        {
            get
            {
                return mList.Count;
            }
        }

        /// <summary>
        /// Return contents in an array.
        /// </summary>
        public T[] ToArray()
        {
            T[] ret = new T[Count];
            for (int i = 0; i < ret.Length; ++i)
            {
                // Going through the indexer resolves every element, loading any that are held only
                // by id.
                ret[i] = this[i];
            }
            return ret;
        }

        /// <summary>
        /// Element indexer.
        /// </summary>
        public T this[int index]
        {
            get
            {
                var objRef = mList[index];
                if (objRef == null)
                {
                    return null;
                }
                return objRef.p;
            }
            set
            {
                if (value == null)
                {
                    // Null is stored as a null ObjRef, the same form Add uses for null, rather
                    // than being assigned through p.
                    mList[index] = null;
                    return;
                }
                var objRef = mList[index];
                if (objRef == null)
                {
                    mList[index] = new ObjRef<T>(value);
                }
                else
                {
                    // The p setter discards the stored id and store, so this slot is saved afresh
                    // by the next OnSaving.
                    objRef.p = value;
                }
            }
        }

        /// <summary>
        /// Clear.
        /// </summary>
        public void Clear()
        {
            mList.Clear();
        }

        /// <summary>
        /// Add.
        /// </summary>
        public void Add(T obj)
        {
            mList.Add(obj != null ? new ObjRef<T>(obj) : null);
        }

        /// <summary>
        /// Insert.
        /// </summary>
        public void Insert(int index, T obj)
        {
            mList.Insert(index, (obj != null) ? new ObjRef<T>(obj) : null);
        }

        /// <summary>
        /// AddRange.
        /// </summary>
        public void AddRange(IEnumerable<T> vals)
        {
            // Select is lazy, but List.AddRange enumerates it at once; null values in vals become
            // null ObjRefs.
            mList.AddRange(vals.Select(x => x != null ? new ObjRef<T>(x) : null));
        }

        /// <summary>
        /// Remove.
        /// </summary>
        public bool Remove(T obj)
        {
            for (int i = 0; i < mList.Count; ++i)
            {
                // Compares by reference against each resolved element, loading them as it goes,
                // and removes only the first match; a null argument matches the first element that
                // reads as null.
                if (object.ReferenceEquals(obj, this[i]))
                {
                    mList.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// RemoveAt.
        /// </summary>
        public void RemoveAt(int index)
        {
            mList.RemoveAt(index);
        }

        /// <summary>
        /// Contains.
        /// </summary>
        public bool Contains(T obj)
        {
            return IndexOf(obj) >= 0;
        }

        /// <summary>
        /// IndexOf.
        /// </summary>
        public int IndexOf(T obj)
        {
            // A null argument matches only a null ObjRef, found without loading anything.
            if (obj == null)
            {
                for (int i = 0; i < Count; ++i)
                {
                    if (mList[i] == null)
                    {
                        return i;
                    }
                }
                return -1;
            }
            // With no store from OnSaving or OnLoaded there are no record ids to compare, so each
            // element is resolved and compared by reference.
            if (mStore == null)
            {
                for (int i = 0; i < Count; ++i)
                {
                    if (object.ReferenceEquals(this[i], obj))
                        return i;
                }
                return -1;
            }
            var rec = mStore.GetRecord(obj);
            string objId = rec != null ? rec.Id : null;
            // The object has no record, so only already loaded elements are compared and unloaded
            // ones are skipped without a fetch.
            if (objId == null)
            {
                for (int i = 0; i < Count; ++i)
                {
                    var objRef = mList[i];
                    if (objRef != null && objRef.GotIt && object.ReferenceEquals(obj, objRef.p))
                    {
                        return i;
                    }
                }
                return -1;
            }
            // A loaded element matches only by reference and an unloaded one only by record id;
            // e.g. an argument whose record id is "order.7" finds an unloaded element with ObjId
            // "order.7" without loading it.
            for (int i = 0; i < Count; ++i)
            {
                var objRef = mList[i];
                if (objRef != null)
                {
                    if (objRef.GotIt)
                    {
                        if (object.ReferenceEquals(objRef.p, obj))
                        {
                            return i;
                        }
                    }
                    else if (objId == objRef.ObjId)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Sort.
        /// </summary>
        public void Sort(IComparer<T> comparer)
        {
            // The comparer receives resolved objects, so sorting loads every element, and null
            // elements are passed as null; List.Sort is unstable, so equal elements may change
            // order.
            mList.Sort((x, y) => comparer.Compare(x == null ? null : x.p, y == null ? null : y.p));
        }

        /// <summary>
        /// Sort.
        /// </summary>
        public void Sort(IComparer comparer)
        {
            mList.Sort((x, y) => comparer.Compare(x == null ? null : x.p, y == null ? null : y.p));
        }

        /// <summary>
        /// Get referenced object list.
        /// </summary>
        public List<T> ReferencedObjects
        {
            get
            {
                // A new List of resolved objects, which loads every element; changing it does not
                // affect this list.
                return mList.ConvertAll(x => x == null ? null : x.p);
            }
        }

        /// <summary>
        /// Get list of storage keys.
        /// </summary>
        public List<string> StorageKeys
        {
            get
            {
                // Unsaved and null elements both give null, so each id sits at its element's index
                // and nothing is loaded.
                return mList.ConvertAll(x => (x == null) ? null : x.ObjId);
            }
        }

        /// <summary>
        /// Appends the object id or null as string into storageKeys argument.
        /// </summary>
        public void AppendStorageKeys(List<string> storageKeys)
        {
            foreach (var x in mList)
            {
                // Ids are appended after whatever storageKeys already holds, in list order.
                storageKeys.Add(x != null ? x.ObjId : null);
            }
        }

        /// <summary>
        /// Enumerator.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new ObjRefListEnumerator(mList);
        }

        /// <summary>
        /// Enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ObjRefListEnumerator(mList);
        }

        /// <summary>
        /// ObjectStore only
        /// </summary>
        public virtual void OnSaving(IObjectStore store)
        {
            // Keeping the store lets IndexOf match unloaded elements by record id after the save.
            mStore = store;
            foreach (var objRef in mList)
            {
                if (objRef != null)
                {
                    // Each ObjRef saves its object, takes the record id and parks the object in
                    // its non-serialized field until OnSaved, so serializing in between writes
                    // only ids.
                    objRef.OnSaving(store);
                }
            }
        }

        /// <summary>
        /// ObjectStore only
        /// </summary>
        public virtual void OnSaved()
        {
            foreach (var objRef in mList)
            {
                if (objRef != null)
                {
                    objRef.OnSaved();
                }
            }
        }

        /// <summary>
        /// ObjectStore only
        /// </summary>
        public virtual void OnLoaded(IObjectStore store)
        {
            // The store fields are non-serialized, so a deserialized list and its ObjRefs cannot
            // fetch anything until this runs; ObjRefs without an id ignore the store.
            mStore = store;
            foreach (var objRef in mList)
            {
                if (objRef != null)
                {
                    objRef.OnLoaded(store);
                }
            }
        }

        /// <summary>
        /// Resource type.
        /// </summary>
        public string GetResourceType(int index)
        {
            // The element at index must be non-null; a null element throws NullReferenceException.
            // The value comes from IResource when the ObjRef is created or assigned.
            return mList[index].ResourceType;
        }

        /// <summary>
        /// Resource type.
        /// </summary>
        public void SetResourceType(int index, string resourceType)
        {
            // The value lasts only until the element is next assigned, since the p setter
            // recomputes ResourceType from the new object.
            mList[index].ResourceType = resourceType;
        }

        private List<ObjRef<T>> mList = new List<ObjRef<T>>();

        [NonSerialized]
        IObjectStore mStore;

        private class ObjRefListEnumerator : IEnumerator<T>
        {
            public ObjRefListEnumerator(List<ObjRef<T>> theList)
            {
                mEnumerator = theList.GetEnumerator();
            }

            public T Current
            {
                get
                {
                    if (mEnumerator.Current == null)
                    {
                        return null;
                    }
                    return mEnumerator.Current.p;
                }
            }

            public void Dispose()
            {
                mEnumerator.Dispose();
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public bool MoveNext()
            {
                return mEnumerator.MoveNext();
            }

            public void Reset()
            {
                mEnumerator.Reset();
            }

            private IEnumerator<ObjRef<T>> mEnumerator;
        }
    }
}
