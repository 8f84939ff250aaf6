using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Velneto.RetailPlatform.Json
{
    /// <summary>
    ///    This class can be used to read, create and work with JSON strings. The JsonNode class is expandable to Dictionaries and Lists.
    /// </summary>
    public class JsonNode : IJsonParsing, IJsonNode
    {
        protected const char _DICTIONARY_START_CHAR = '{';
        protected const char _DICTIONARY_END_CHAR = '}';
        protected const char _LIST_START_CHAR = '[';
        protected const char _LIST_END_CHAR = ']';
        protected const char _DOUBLE_QUOTE_CHAR = '\"';
        protected const char _SOLIDUS_CHAR = '\\';
        protected const char _KEY_VALUE_SEPARATOR_CHAR = ':';
        protected const char _ELEMENT_SEPARATOR_CHAR = ',';
		protected const string _HEX_NUMBER_CONTROL = "\\u";

		protected const string _REGEX_SOLIDUS_PATTERN = @"\\/";
		protected const string _REGEX_DOUBLE_QUOTE_PATTERN = @"\\""";
		protected const string _REGEX_UNESCAPE_U4_PATTERN = @"\\u[0-9a-fA-F]{4}";
		protected const string _REGEX_UNESCAPE_U8_PATTERN = @"\\U[0-9a-fA-F]{8}";
		protected const string _REGEX_UNESCAPE_CONTROL_PATTERN = @"\\([\\bfnrt])";
		protected const string _REGEX_ESCAPE_CONTROL_PATTERN = @"(?<!\\)\\(?![\\/bfnrtu""])";
		protected const string _REGEX_SOLIDUS_ESCAPE_PATTERN = @"(?<!\\)/";
		protected const string _REGEX_DOUBLE_QUOTE_ESCAPE_PATTERN = @"(?<!\\)""";

        /// <summary>
        /// Only read on a root node; every child takes PrettyPrint from its root through the Parent
        /// chain.
        /// </summary>
        private bool _prettyPrint = true;

        /// <summary>
        ///     This constructor is set internal to only allow reading of strings
        /// </summary>
        internal JsonNode()
        {
            Parent = null;
            Level = -1;
        }

        /// <summary>
        ///     This constructor is set internal to only allow reading of strings
        /// </summary>
        /// <param name="parent">The parent JsonType</param>
        internal JsonNode(JsonNode parent)
        {
            // A node with no parent gets level 0, while the parentless public constructors use -1.
            Parent = parent;
            Level = (Parent != null) ? parent.Level + 1 : 0;
        }

        /// <summary>
        ///     This constructor is to be used when generating a new JSON object
        /// </summary>
        /// <param name="value">The string to be added as a child to the Dictionary. Can not be null.</param>
        public JsonNode(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "The value cannot be null. To create a node with a null value please pass a JsonNull instance to this constructor.");
            }

            Parent = null;
            Level = -1;
            Value = new JsonString(value);
        }

        /// <summary>
        ///     This constructor is to be used when generating a new JSON object
        /// </summary>
        /// <param name="value">The string to be added as a child to the Dictionary.</param>
        public JsonNode(object value)
        {
            Parent = null;
            Level = -1;

            if (value == null)
            {
                Value = new JsonNull();
            }
            else if (value is string)
            {
                Value = new JsonString((string)value);
            }
            else if (value is JsonType)
            {
                Value = (JsonType)value;
            }
            else if (value is bool)
            {
                // bool.ToString gives "True" or "False", which must be lowercased to be valid JSON
                // literals.
                Value = new JsonLiteral(value.ToString().ToLower());
            }
            else //Integers
            {
                // Any other object is written unquoted in the invariant culture, so only numbers
                // or literal-like values give valid JSON here.
                Value = new JsonLiteral(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Returns null for any character that does not open a dictionary or list, which lets the
        /// parsers use a null result as "not a container".
        /// </summary>
        protected static IJsonNode CreateNode(char jsonChar, IJsonNode parent)
        {
            IJsonNode node = null;
            if (jsonChar == _DICTIONARY_START_CHAR)
            {
                node = new JsonDictionary(parent);
            }
            else if(jsonChar == _LIST_START_CHAR)
            {
                node = new JsonList(parent);
            }

            return node;
        }

        /// <summary>
        /// Base value nodes have no children, so SelectNode on a value node throws unless a derived
        /// class overrides this.
        /// </summary>
        protected virtual IJsonNode GetJsonChild(string keyOrIndex)
        {
            throw new NotImplementedException("This class has no child nodes. This method must be implemented by a derived class.");
        }

        protected JsonNode CreateValueNode(bool isNull, bool isString, string value)
        {
            JsonType jtype = null;

            if (isNull)
            {
                jtype = new JsonNull();
            }
            else if (isString)
            {
                jtype = new JsonString(value);
            }
            else
            {
                jtype = new JsonLiteral(value);
            }

            // The new node's parent is this container, and AddChild later sets its Parent and
            // Level again.
            JsonNode node = new JsonNode(this);
            node.Value = jtype;
            return node;
        }

        /// <summary>
        ///     Internal property holding the value of the node.
        /// </summary>
        internal virtual JsonType Value
        {
            get;
            set;
        }

        /// <summary>
        ///     Internal property used to set the level in children.
        /// </summary>
        internal virtual int Level
        {
            get;
            set;
        }

        /// <summary>
        ///     Escapes a JSON string that needs to be serialized
        /// </summary>
        /// <param name="input">The string to escape</param>
        /// <returns>Escaped string</returns>
        public static string JsonEscapeString(string input)
        {
			// A null string means the developer has asked to serialize a null string value.
			if (null == input)
				return null;

			// An empty string can be returned as is.
			if (String.Empty == input)
				return input;

			// Order matters: solidus and quote escaping use negative lookbehind on a backslash, so
			// they must run after this step and will skip characters already preceded by one.
			Regex control = new Regex(_REGEX_ESCAPE_CONTROL_PATTERN);
			string escaped = control.Replace(input, @"\\");
			
			Regex solidus = new Regex(_REGEX_SOLIDUS_ESCAPE_PATTERN);
			escaped = solidus.Replace(escaped, @"\/");

			Regex quote = new Regex(_REGEX_DOUBLE_QUOTE_ESCAPE_PATTERN);
			escaped = quote.Replace(escaped, @"\""");

			return escaped;
		}

        /// <summary>
        ///     Unescapes a JSON escaped string
        /// </summary>
        /// <param name="input">The escaped JSON string to unescape</param>
        /// <returns>Unescaped string</returns>
		public static string JsonUnescapeString(string input)
		{
			// A null string means the developer has asked to unserialize a null string value.
			if (null == input)
				return null;

			// An empty string can be returned as is.
			if (String.Empty == input)
				return input;

			Regex solidus = new Regex(_REGEX_SOLIDUS_PATTERN);
			string unescaped = solidus.Replace(input, "/");

			Regex quote = new Regex(_REGEX_DOUBLE_QUOTE_PATTERN);
			unescaped = quote.Replace(unescaped, "\"");

			// Unespace any unicode
			Regex unicode16 = new Regex(_REGEX_UNESCAPE_U4_PATTERN);

			foreach (Match match in unicode16.Matches(unescaped))
			{
				int code;
				if (int.TryParse(match.Value.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
				{
					unescaped = unescaped.Replace(match.Value, new String((char)code, 1));
				}
			}

			// Also do 8 byte unicode :(
			Regex unicode32 = new Regex(_REGEX_UNESCAPE_U8_PATTERN);

			foreach (Match match in unicode32.Matches(unescaped))
			{
				int code;
				if (int.TryParse(match.Value.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
				{
					// The cast to char keeps only the low 16 bits, so code points above 0xFFFF do
					// not round-trip here.
					unescaped = unescaped.Replace(match.Value, new String((char)code, 1));
				}
			}

			// Escaped backslashes and control characters, in one pass so that "\\n" stays a
			// backslash followed by n.
			Regex control = new Regex(_REGEX_UNESCAPE_CONTROL_PATTERN);
			unescaped = control.Replace(unescaped, m => "\\\b\f\n\r\t"["\\bfnrt".IndexOf(m.Groups[1].Value)].ToString());

			return unescaped;
		}

        /// <summary>
        ///     Loads a JSON string into a JsonNode object
        /// </summary>
        /// <param name="json">The JSON string assumed to represent a JSON Dictionary</param>
        /// <returns>The IJsonNode object represeting the JSON data</returns>
        public static IJsonNode Load(string json)
        {
            // Characters before the first '{' or '[' are skipped; if none is found, null is
            // returned.
            IJsonNode node = null;

            for (int x = 0; x < json.Length; x++)
            {
                char b = json[x];
                int endIndex = 0;

                node = CreateNode(b, null);

                if (node != null)
                {
                    int startIndexSaved = x + 1;
                    ((IJsonParsing)node).Parse(json, x + 1, null, out endIndex);

                    // InnerText is the raw text between the opening bracket and the index where
                    // the child parser stopped.
                    node.InnerText = json.Substring(startIndexSaved, endIndex - startIndexSaved);

                    break;
                }
            }

            return node;
        }

        public override string ToString()
        {
            // Value nodes unescape on output, so ToString yields the plain string rather than its
            // JSON form.
            return JsonUnescapeString(Value.ToString());
        }

        public virtual IJsonNode Parse(string json, int startIndex, IJsonNode parent, out int endIndex)
        {
            throw new NotImplementedException("This class has no child nodes to parse. This method must be implemented by a derived class.");
        }

        #region IJsonNode Implementation
        public string InnerText { get; set; }

        public IJsonNode Parent { get; internal set; }

        public virtual bool IsValueNode
        {
            get { return true; }
        }

        public virtual List<IJsonNode> Children
        {
            get { throw new NotImplementedException("This class has no child nodes. This property must be implemented by a derived class."); }
        }

        /// <summary>
        /// Setting this on a non-root node has no visible effect because the getter reads the
        /// root's value.
        /// </summary>
        public bool PrettyPrint 
        { 
            get 
            { 
                if(Parent != null)
                {
                    return ((JsonNode)Parent).PrettyPrint; 
                }
                else
                {
                    return _prettyPrint; 
                }
            } 

            set { _prettyPrint = value; } 
        }

        public IJsonNode SelectNode(string path)
        {
            //Trim off leading and trailing / which should not affect anything.
            //Do this first to allow pasing of path with leading and trailing /, which is fine xml format, I guess. So we need to trim that off.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path", "The path can not be null or empty.");
            }

            // Trimming the slashes makes "/a/b/" equal to "a/b", and an all-slash path ends up as
            // an empty segment and throws below.
            string normalizedPath = path.Trim('/');

            int nextTokenIndex = normalizedPath.IndexOf('/');
            string keyOrValue = normalizedPath.Substring(0);

            // IndexOf returns 0 only when the path starts with a slash, which the trim has already
            // removed, so any positive index marks a real separator.
            if (0 < nextTokenIndex)
            {
                keyOrValue = normalizedPath.Substring(0, nextTokenIndex);
            }

            if (string.IsNullOrEmpty(keyOrValue))
            {
                throw new ApplicationException("Part of the path is empty, this is not allowed.");
            }

            IJsonNode child = GetJsonChild(keyOrValue);

            if(nextTokenIndex < 0)
            {
                //If this is legitimately the end of the path sequence then null should be returned if the path isn't legit
                return child;  
            }

            if (child == null)
            {
                //Only return NULL if this is legitimately the end of the path sequence and we're sure there'll be no more recursing to solve
                return null;
            }

            // Recurses on the rest of the trimmed path, in which nextTokenIndex was found.
            return child.SelectNode(normalizedPath.Substring(nextTokenIndex + 1));
        }

        public virtual string ToXml()
        {
            return XmlCreator.GetString(this);
        }

		public virtual string ToJsonEscapedString()
		{
			return JsonEscapeString(this.Value.ToString());
		}
        #endregion
    }
}
