/*
 * Represents a JSON object as a string-keyed dictionary of child nodes, filled by Parse and turned
 * back into text by ToString or ToJsonEscapedString. Parse scans the characters after an opening
 * brace and collects each key and scalar value in builders. It flushes them as a child on a comma
 * or closing brace. A nested brace or bracket becomes a child container that parses itself
 * recursively and reports where it stopped. AddChild sets each child's Parent and Level, so
 * indentation and the inherited PrettyPrint flag follow the tree, and SelectNode in the base class
 * reaches members through GetJsonChild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Velneto.RetailPlatform.Json
{
    public class JsonDictionary : JsonNode, IJsonDictionary
    {
        /// <summary>
        /// Output order follows this dictionary's enumeration; Dictionary.Add throws
        /// ArgumentException on a repeated key, so parsing an object with a duplicate key throws.
        /// </summary>
        private Dictionary<string, IJsonNode> _children = new Dictionary<string, IJsonNode>();

        public JsonDictionary()
        {
            // The public constructor makes a root at Level 0, so its members get one tab of indent
            // when pretty-printed.
            Level = 0;
        }

        internal JsonDictionary(IJsonNode parent): base((JsonNode)parent)
        {
        }

        /// <summary>
        /// Writes "key":value pairs separated by commas. With PrettyPrint each pair sits on its own
        /// line at Level+1 tabs and the closing brace at Level tabs, so a root holding a=1 prints
        /// as a brace, a line of tab "a": 1, and a closing brace. Keys are written as stored,
        /// without escaping.
        /// </summary>
        private string ToString(bool isJsonEscaped)
        {
            string indent = new string('\t', Level);
            StringBuilder childOutput = null;
            StringBuilder parentOutput = new StringBuilder();

            string value;
            foreach(KeyValuePair<string, IJsonNode> child in _children)
            {
                if (0 < parentOutput.Length)
                {
                    parentOutput.Append(_ELEMENT_SEPARATOR_CHAR + (PrettyPrint ? Environment.NewLine : string.Empty));
                }

                childOutput = null;
                IJsonNode node = child.Value;
                // Containers recurse through their own ToString, and value nodes pass their text
                // through unescaping or escaping; a JsonNull child yields null here, which the
                // next line replaces with the text null.
                value = isJsonEscaped ? node.ToJsonEscapedString() : node.ToString();

                //Hack for further jsonified value break down
                value = node is JsonNode && ((JsonNode)node).Value is JsonNull ? "null" : value;
                childOutput = new StringBuilder(value);

                //Insert quotes for native JSON types
                if (node is JsonNode && ((JsonNode)node).Value is JsonString)
                {
                    // Only JsonString values are quoted; JsonLiteral text such as 12 or true, and
                    // container output, go out bare.
                    childOutput.Insert(0, _DOUBLE_QUOTE_CHAR);
                    childOutput.Append(_DOUBLE_QUOTE_CHAR);
                }

                if (PrettyPrint)
                {
                    parentOutput.AppendFormat("{0}\t\"{1}\": {2}", indent, child.Key, childOutput);
                }
                else
                {
                    parentOutput.AppendFormat("\"{0}\":{1}", child.Key, childOutput);
                }
            }

            if (PrettyPrint)
            {
                // An empty dictionary still prints its braces, with an empty line between them
                // when pretty-printed.
                return string.Concat(_DICTIONARY_START_CHAR, Environment.NewLine, parentOutput.ToString(), Environment.NewLine, indent, _DICTIONARY_END_CHAR);
            }
            else
            {
                return _DICTIONARY_START_CHAR + parentOutput.ToString() + _DICTIONARY_END_CHAR;
            }
        }

        /// <summary>
        /// Returns null for a missing key so SelectNode can report an unresolved path; GetChild
        /// throws instead.
        /// </summary>
        protected override IJsonNode GetJsonChild(string keyOrIndex)
        {
            if (!_children.ContainsKey(keyOrIndex))
            {
                return null;
            }
            else
            {
                return _children[keyOrIndex];
            }
        }

        internal override int Level
        {
            get
            {
                return base.Level;
            }
            set
            {
                // The level cascades: each container child runs its own setter, so a whole subtree
                // is re-indented when AddChild attaches it at a new depth.
                base.Level = value;
                foreach (IJsonNode child in Children)
                {
                    ((JsonNode)child).Level = value + 1;
                }
            }
        }

        #region Overrides
        public override bool IsValueNode
        {
            get { return false; }
        }

        public override List<IJsonNode> Children
        {
            // Returns a new list each call, so editing it does not change the dictionary.
            get { return new List<IJsonNode>(_children.Values); }
        }
        #endregion

        #region IJsonParsing Implementation
        /// <summary>
        /// Expects startIndex just past the opening brace and leaves endIndex on the matching
        /// closing brace; the caller's loop increment then steps past it. Trace for
        /// {"a":1,"b":"x"}: the quotes around a are dropped and a stays in keyBuilder. The colon
        /// switches to the value, and the comma flushes 1 as a JsonLiteral. The quote after the
        /// second colon marks x as a string, and the closing brace flushes it as a JsonString and
        /// ends the loop.
        /// </summary>
        public override IJsonNode Parse(string json, int startIndex, IJsonNode parent, out int endIndex)
        {
            int x = startIndex;
            int savedValueStart = startIndex;
            IJsonNode node = null;
            StringBuilder keyBuilder = new StringBuilder();
            StringBuilder valueBuilder = new StringBuilder();
            // isInQuote stops structural characters inside strings; readValue picks the key or
            // value builder; childEndBreak records that the last value was a nested container
            // already added, so the next comma or brace must not add it again as a scalar.
            bool isInQuote = false;
            bool readValue = false;
            bool isNull = false;
            bool isString = false;
            bool childEndBreak = false;

            for (; x < json.Length; x++)
            {
                node = null;
                char b = json[x];

                if (!isInQuote)
                {
                    // Outside quotes a brace or bracket yields a new nested container; any other
                    // character yields null.
                    node = CreateNode(b, this);
                }

                if (node != null)
                {
					savedValueStart = x+1;
					string key = keyBuilder.ToString();
					// The child is attached before it parses, so its Parent and Level are already
					// set when its own children are added.
					AddChild(key, node);
					((IJsonParsing)node).Parse(json, x + 1, this, out x);

					// The recursive call moved x to the child's closing bracket; InnerText gets
					// the raw text between the brackets.
					node.InnerText = json.Substring(savedValueStart, x - savedValueStart);

					childEndBreak = true; //We must set this flag to indicate that we just broke out from a child iteration

					keyBuilder.Remove(0, keyBuilder.Length);
					valueBuilder.Remove(0, valueBuilder.Length);
				}
                else
                {
                    if (!isInQuote)
                    {
                        if (b == _DICTIONARY_END_CHAR || b == _LIST_END_CHAR)
                        {
							// A pending key is flushed with its scalar value; for {} no key was
							// read, so no child is added.
							if (!childEndBreak && 0 < keyBuilder.Length)
							{
								JsonNode child = CreateValueNode(isNull, isString, valueBuilder.ToString());
								// InnerText is the raw text from after the colon up to this
								// character, spaces and quotes included, e.g. a space then "x" for
								// "k": "x".
								child.InnerText = json.Substring(savedValueStart, x - savedValueStart);
								AddChild(keyBuilder.ToString(), child);
							}

							childEndBreak = false; //We must reset this flag for further iterations on this element.

							keyBuilder.Remove(0, keyBuilder.Length);
							valueBuilder.Remove(0, valueBuilder.Length);
							readValue = false; isNull = isString = isString = false;

							// Only a closing brace ends this object; an unquoted closing bracket
							// is passed over.
							if (b == _DICTIONARY_END_CHAR)
							{
								//This is the end of the dictionary. Go on to the parent.
								break;
							} else 
							{ 
								continue; 
							}
						}
                    }

					if (b == _DOUBLE_QUOTE_CHAR)
					{
						isInQuote = !isInQuote;
						// A quote opened after the colon marks the value as a string, while quotes
						// around the key leave isString false; quote characters are copied into
						// neither builder.
						isString = readValue;
					}
					else if (b == _SOLIDUS_CHAR && isInQuote) // Escape Control Character
					{
						string escape = string.Concat(b, "");
						int movePos = 0;

						if ((x + 1) < json.Length)
						{
							escape = string.Concat(escape, json[x + 1]);
							movePos = 1;

							if (escape.Equals(_HEX_NUMBER_CONTROL))
							{
								escape += json.Substring(x + 2, 4);
								movePos += 4;
							}

							// Move the iterator ahead past the second sloidus control
							x += movePos;
						}

						if (!readValue)
						{
							keyBuilder.Append(escape);
						}
						else
						{
							valueBuilder.Append(escape);
						}
					}
                    else
                    {
                        // Whitespace between tokens is dropped, but whitespace inside quotes is
                        // kept.
                        if (char.IsWhiteSpace(b) && !isInQuote)
                        {
                            continue;
                        }

                        if (b == _KEY_VALUE_SEPARATOR_CHAR && !isInQuote)
                        {
                            // The value and its raw InnerText start after the colon.
                            savedValueStart = x + 1;
                            readValue = true;
                        }
                        else if (b == _ELEMENT_SEPARATOR_CHAR && !isInQuote)
                        {
							// A comma ends a member; after a nested container childEndBreak skips
							// this flush because that child was added when its bracket was read.
							if (!childEndBreak && 0 < keyBuilder.Length)
							{
									JsonNode child = CreateValueNode(isNull, isString, valueBuilder.ToString());
									child.InnerText = json.Substring(savedValueStart, x - savedValueStart);
									AddChild(keyBuilder.ToString(), child);
							}

							childEndBreak = false; //We must reset the flag because we have a new child.

							// The next member's raw text starts after the comma.
							savedValueStart = x + 1;  
							keyBuilder.Remove(0, keyBuilder.Length);
							valueBuilder.Remove(0, valueBuilder.Length);
							readValue = false; isNull = isString = isString = false;
						}
                        else
                        {
                            //Adding custom null check with not case sensitive and in length 4 every time for null to prevent NPE.
							if ((b == 'n' || b == 'N'))
							{
								// Looks four characters ahead case-insensitively for null; the
								// letters are still appended, but CreateValueNode checks isNull
								// first, so the node holds JsonNull.
								if (!isInQuote && json.Substring(x, 4).ToLower().Equals("null"))
								{
									isNull = true;
								}
							}
							// Unquoted characters such as digits or true go to the key before the
							// colon and to the value after it.
							if (!readValue)
							{
								keyBuilder.Append(b);
							}
							else
							{
								valueBuilder.Append(b);
							}
						}
                    }
                }
            }

			// endIndex is the closing brace, or json.Length if the text ends first; node comes
			// from the final iteration and is null after a closing brace, so the calls shown use
			// only endIndex.
			endIndex = x;
            return node;
        }
        #endregion

        public override string ToXml()
        {
            // XmlCreator names the element after this node's key in a parent dictionary, or
            // dictionary otherwise.
            return XmlCreator.GetString((IJsonDictionary)this);
        }

		public override string ToJsonEscapedString()
		{
			// Escaped output sends value children through JsonEscapeString instead of unescaping
			// them.
			return ToString(true);
		}

        public override string ToString()
        {
            return ToString(false);
        }

        public void AddChild(string key, IJsonNode node)
        {
            ((JsonNode)node).Parent = this;
            ((JsonNode)node).Level = Level + 1;
            // Parent and Level are set before insertion; the casts require nodes derived from
            // JsonNode.
            _children.Add(key, node);
        }

        public List<string> GetKeys()
        {
            // Returns a copy of the keys.
            return new List<string>(_children.Keys);
        }

        public IJsonNode GetChild(string key)
        {
            // A missing key throws KeyNotFoundException from the dictionary indexer.
            return _children[key];
        }

        public bool ContainsKey(string key)
        {
            return _children.ContainsKey(key);
        }
    }
}
