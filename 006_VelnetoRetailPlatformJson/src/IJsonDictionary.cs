/*
 * Keyed access to a JSON object's members; JsonDictionary implements it over a string-keyed
 * dictionary.
 */
using System.Collections.Generic;

namespace Velneto.RetailPlatform.Json
{
    public interface IJsonDictionary
    {
        List<string> GetKeys();

        void AddChild(string key, IJsonNode data);

        IJsonNode GetChild(string key);

        bool ContainsKey(string key);
    }
}
