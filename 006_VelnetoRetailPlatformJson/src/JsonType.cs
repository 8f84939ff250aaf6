/*
 * Tags a node's value with its JSON kind so containers know how to print it. JsonString text is
 * wrapped in quotes, and JsonLiteral text such as numbers or true goes out bare. JsonNull returns
 * null from ToString, which containers replace with the word null. The stored text is reachable
 * only through ToString.
 */
namespace Velneto.RetailPlatform.Json
{
    public class JsonType
    {
        public JsonType() { }
    }

    public class JsonString : JsonType
    {
        public JsonString(string value)
        {
            Value = value;
        }

        private string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }

    public class JsonLiteral : JsonType
    {
        public JsonLiteral(string value)
        {
            Value = value;
        }

        private string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }

    public class JsonNull : JsonType
    {
        public JsonNull() { }

        private object Value
        {
            get { return null; }
        }

        public override string ToString()
        {
            return null;
        }
    }
}
