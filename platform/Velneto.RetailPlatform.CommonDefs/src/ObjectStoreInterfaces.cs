using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Velneto.RetailPlatform.CommonDefs
{
    /// <summary>A stored object's row: its id, the object, and its columns by name.</summary>
    public interface IObjectRecord
    {
        string Id { get; }
        object Obj { get; }
        object this[string fieldName] { get; set; }
        void Update();
    }

    public interface IObjectStore
    {
        IObjectRecord Save(string name, object obj, bool onlyIfDirty);
        object Get(string id);
        IObjectRecord GetRecord(object obj);
        IObjectRecord GetRecord2(string id);
        void Flush(bool assumeDirty);
        void Close();
        void ReplaceInMemoryObject(object oldObj, object newObj);
        DateTime LastModified(string id);
    }

    public interface IObjectStore2 : IObjectStore
    {
        bool CanStoreWithId { get; }
        IObjectRecord StoreWithId(string id, object obj);
    }

    public interface IObjectStore3 : IObjectStore
    {
        void Update(bool assumeDirty);
    }

    /// <summary>An object that takes part in its own storage.</summary>
    public interface IPersistentObject
    {
        bool Dirty { get; }
        string StorageName { get; }
        DateTime LastModified { get; set; }
        long DBRecordId { get; set; }
        void OnLoaded(IObjectStore store, IObjectRecord record);
        void OnSaving(IObjectStore store, IObjectRecord record);
        void OnSaved(IObjectStore store, IObjectRecord record);
    }

    public interface IPersistentObject2
    {
        void OnDiscarded(IObjectStore store);
    }

    /// <summary>The ids of the stored objects this one depends on.</summary>
    public interface IPersistentObject3
    {
        List<string> Dependencies { get; }
        bool DepedenciesCanChange { get; }
    }

    public interface IResource
    {
        string ResourceType { get; }
    }

    /// <summary>Compares objects by reference, whatever their own Equals says.</summary>
    public sealed class IdentityComparer : IEqualityComparer<object>
    {
        /// <summary>
        /// The comparer holds no state, so one shared instance serves everyone.
        /// </summary>
        public static readonly IdentityComparer Instance = new IdentityComparer();

        /// <summary>
        /// "new" hides the static object.Equals(object, object). This method implements the
        /// interface method.
        /// </summary>
        public new bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(object obj)
        {
            // RuntimeHelpers.GetHashCode gives the identity hash and ignores any GetHashCode
            // override, so it agrees with ReferenceEquals.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
