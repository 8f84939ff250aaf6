/*
 * Maps keys to lazily loaded objects by keeping one ObjRef per key, with a null ObjRef standing
 * for a null value. Reads go through ObjRef.p, so an object known only by its stored id is fetched
 * from the store when a caller first touches it. The object store drives three calls. OnSaving
 * saves every referenced object and keeps the store. OnSaved puts the in-memory objects back.
 * OnLoaded gives a freshly deserialized dictionary the store it needs for on-demand fetches. The
 * store kept by OnSaving or OnLoaded also lets the Contains checks match an unloaded entry by its
 * record id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Velneto.RetailPlatform.CommonDefs;

namespace Velneto.RetailPlatform.ObjectServices
{
    /// <summary>
    /// A dictionary holding objRefs instead of the objects themselves.
    /// It achieves efficient network transfer by getting and saving the
    /// objects on demand.
    ///
    /// TObject should not be a generic variable type or nullable type.
    /// </summary>
    [Serializable]
    public class ObjRefDictionary<TKey, TObject> : IEnumerable<KeyValuePair<TKey, TObject>> where TObject : class
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ObjRefDictionary()
        {
        }

        /// <summary>
        /// Copy constructor, makes a copy of the object and does not copy any references
        /// to the original.
        /// </summary>
        public ObjRefDictionary(ObjRefDictionary<TKey, TObject> orig)
        {
            if (orig != null)
            {
                foreach (var p in orig.mDictionary)
                {
                    // Each entry gets its own ObjRef through the ObjRef copy constructor, so
                    // assigning through this dictionary's indexer leaves the original's entries
                    // alone, though both still point at the same objects; null entries stay null.
                    mDictionary.Add(p.Key, (p.Value != null) ? new ObjRef<TObject>(p.Value) : null);
                }
            }
        }

        /// <summary>
        /// Enumerator.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TObject>> GetEnumerator()
        {
            // Entries come out as key and resolved object, so enumerating reads p on each entry
            // and can fetch unloaded objects from the store one by one.
            return new ObjRefDictionaryEnumerator(mDictionary);
        }

        /// <summary>
        /// Enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new ObjRefDictionaryEnumerator(mDictionary);
        }

        /// <summary>
        /// Add.
        /// </summary>
        public void Add(TKey key, TObject obj)
        {
            // A null object is stored as a null ObjRef rather than an ObjRef wrapping null;
            // Dictionary.Add throws ArgumentException on a duplicate key.
            mDictionary.Add(key, (obj != null) ? new ObjRef<TObject>(obj) : null);
        }

        /// <summary>
        /// Clear.
        /// </summary>
        public void Clear()
        {
            mDictionary.Clear();
        }

        /// <summary>
        /// ContainsKey.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            return mDictionary.ContainsKey(key);
        }

        /// <summary>
        /// ContainsValue.
        /// </summary>
        public bool ContainsValue(TObject obj)
        {
            var bContains = false;
            foreach (var pair in mDictionary)
            {
                bContains = Contains(pair.Key, obj, false);
                break;
            }
            return bContains;
        }

        /// <summary>
        /// ContainsKeyValuePair.
        /// </summary>
        public bool ContainsKeyValuePair(TKey key, TObject obj)
        {
            return Contains(key, obj, true);
        }
        /// <summary>
        /// Shared search behind ContainsValue and ContainsKeyValuePair; with useKey false every key
        /// passes the key test. A null object matches null entries. Without a store, entries are
        /// compared by reference through p. With a store, the object's record is looked up first so
        /// that an unloaded entry can match by id instead of being fetched.
        /// </summary>
        bool Contains(TKey key, TObject obj, bool useKey)
        {
            if (obj == null)
            {
                return mDictionary.Count(x => {
                    return (useKey ? x.Key.Equals(key) : true) && x.Value == null;
                }) > 0;
            }
            if (mStore == null)
            {
                return mDictionary.Count(x => {
                    return (useKey ? x.Key.Equals(key) : true) && x.Value != null && object.ReferenceEquals(obj, x.Value.p);
                }) > 0;
            }
            var rec = mStore.GetRecord(obj);
            string objId = rec != null ? rec.Id : null;
            // The object has no record, so only entries that already hold an object are compared,
            // and no object is fetched from the store for this check.
            if (objId == null)
            {
                return mDictionary.Count(x => {
                    return (useKey ? x.Key.Equals(key) : true) && x.Value != null && x.Value.GotIt && object.ReferenceEquals(obj, x.Value.p);
                }) > 0;
            }
            // An entry matches by identity when loaded or by equal record id; e.g. an object whose
            // record id is "order.7" matches an unloaded entry with ObjId "order.7" without
            // loading it.
            return mDictionary.Count(x => {
                return (useKey ? x.Key.Equals(key) : true) && (x.Value != null && (x.Value.GotIt && object.ReferenceEquals(obj, x.Value.p) ||
                    x.Value.ObjId == objId));
            }) > 0;
        }

        /// <summary>
        /// Count.
        /// </summary>
        public int Count
        {
            get
            {
                return mDictionary.Count;
            }
        }

        /// <summary>
        /// Element indexer.
        /// </summary>
        public TObject this[TKey key]
        {
            get
            {
                // Dictionary's indexer throws KeyNotFoundException for an absent key; a present
                // key with a null ObjRef reads as null, otherwise p may fetch the object.
                var objRef = mDictionary[key];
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
                    // The key stays with a null ObjRef, so ContainsKey stays true and Count is
                    // unchanged.
                    mDictionary[key] = null;
                }
                else
                {
                    if (mDictionary.ContainsKey(key) && mDictionary[key] != null)
                    {
                        // The existing ObjRef's p setter drops its stored id and store, so the
                        // entry now holds the new object in memory and the next OnSaving saves it
                        // and records the returned id.
                        mDictionary[key].p = value;
                    }
                    else
                    {
                        mDictionary[key] = new ObjRef<TObject>(value);
                    }
                }
            }
        }

        /// <summary>
        /// Keys.
        /// </summary>
        public Dictionary<TKey, TObject>.KeyCollection Keys
        {
            get
            {
                // The temporary dictionary is filled with resolved objects, so reading Keys calls
                // p on every entry and may load all of them; the result is a snapshot that later
                // changes here do not affect.
                Dictionary<TKey, TObject> map = new Dictionary<TKey, TObject>();
                foreach (var p in mDictionary)
                {
                    map.Add(p.Key, p.Value == null ? default(TObject) : p.Value.p);
                }
                return map.Keys;
            }
        }

        /// <summary>
        /// Remove.
        /// </summary>
        public bool Remove(TKey key)
        {
            return mDictionary.Remove(key);
        }

        /// <summary>
        /// Values.
        /// </summary>
        public Dictionary<TKey, TObject>.ValueCollection Values
        {
            get
            {
                Dictionary<TKey, TObject> map = new Dictionary<TKey, TObject>();
                foreach (var p in mDictionary)
                {
                    map.Add(p.Key, p.Value == null ? default(TObject) : p.Value.p);
                }
                return map.Values;
            }
        }

        /// <summary>
        /// ObjectStore only.
        /// </summary>
        public virtual void OnSaving(IObjectStore store)
        {
            mStore = store;
            // Null entries are skipped. Each ObjRef saves its object, takes the record id and
            // parks the object in its non-serialized field, so serializing between this call and
            // OnSaved writes only ids.
            var enumerable = mDictionary.Select<KeyValuePair<TKey, ObjRef<TObject>>, ObjRef<TObject>>(x => x.Value).Where(y => y != null);
            foreach (var objRef in enumerable)
            {
                objRef.OnSaving(store);
            }
        }

        /// <summary>
        /// ObjectStore only.
        /// </summary>
        public virtual void OnSaved()
        {
            // Only ObjRefs left with a parked object by OnSaving are changed; their object moves
            // back into the serialized field.
            var enumerable = mDictionary.Select<KeyValuePair<TKey, ObjRef<TObject>>, ObjRef<TObject>>(x => x.Value).Where(y => y != null);
            foreach (var objRef in enumerable)
            {
                objRef.OnSaved();
            }
        }

        /// <summary>
        /// ObjectStore only.
        /// </summary>
        public virtual void OnLoaded(IObjectStore store)
        {
            // Both store fields are non-serialized, so after deserialization neither the
            // dictionary nor its ObjRefs can fetch anything until this call; ObjRefs without an id
            // ignore the store.
            mStore = store;
            var enumerable = mDictionary.Select<KeyValuePair<TKey, ObjRef<TObject>>, ObjRef<TObject>>(x => x.Value).Where(y => y != null);
            foreach (var objRef in enumerable)
            {
                objRef.OnLoaded(store);
            }
        }

        /// <summary>
        /// Returns the Id of the ObjRef pointed to by the given key.
        /// </summary>
        public string ObjRefId(TKey key)
        {
            // Null comes back for an absent key, a null entry, or an ObjRef with no stored id
            // (never saved, or reassigned since its save).
            string objId = null;
            if (mDictionary.ContainsKey(key) && mDictionary[key] != null)
            {
                objId = mDictionary[key].ObjId;
            }
            return objId;
        }

        private Dictionary<TKey, ObjRef<TObject>> mDictionary = new Dictionary<TKey, ObjRef<TObject>>();

        [NonSerialized]
        IObjectStore mStore;

        private class ObjRefDictionaryEnumerator : IEnumerator<KeyValuePair<TKey, TObject>>
        {
            public ObjRefDictionaryEnumerator(Dictionary<TKey, ObjRef<TObject>> theDictionary)
            {
                mEnumerator = theDictionary.GetEnumerator();
            }

            public KeyValuePair<TKey, TObject> Current
            {
                get
                {
                    KeyValuePair<TKey, ObjRef<TObject>> p = mEnumerator.Current;
                    // Reads p on the current entry, so each step can load one object from the
                    // store.
                    return new KeyValuePair<TKey, TObject>(p.Key, p.Value == null ? null : p.Value.p);
                }
            }

            public void Dispose()
            {
                mEnumerator.Dispose();
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return mEnumerator.Current;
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

            private IEnumerator<KeyValuePair<TKey, ObjRef<TObject>>> mEnumerator;
        }
    }
}
