namespace RPCommonDefs
{
    /// <summary>A named cache of objects by id; Get returns null on a miss.</summary>
    public interface IObjectCache
    {
        string Name();
        object Get(string id);
        bool Remove(string id);
        bool RemoveAll();
        void Save(string id, object obj);
    }
}
