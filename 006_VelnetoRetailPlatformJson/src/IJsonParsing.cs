/*
 * Parses a container body from startIndex; endIndex returns where parsing stopped.
 */
namespace Velneto.RetailPlatform.Json
{
    internal interface IJsonParsing
    {
        IJsonNode Parse(string json, int startIndex, IJsonNode parent, out int endIndex);
    }
}
