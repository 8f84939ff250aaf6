/*
 * Represents a JSON array as an ordered list of child nodes. Parse uses the same character scan as
 * JsonDictionary but without keys. Each scalar is flushed on a comma or closing bracket, and a
 * nested brace or bracket becomes a child container that parses itself and reports where it ended.
 * Children keep insertion order, and AddChild sets each child's Parent and Level so output
 * indentation follows depth. SelectNode reaches elements by index through GetJsonChild, with path
 * segments such as 2 or [2].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Velneto.RetailPlatform.Json
{
    public class JsonList : JsonNode, IJsonList
    {
        /// <summary>
        /// Children returns this same list, so edits through Children change the array directly.
        /// </summary>
        private List<IJsonNode> _children = new List<IJsonNode>();

        public JsonList()
        {
            // The public constructor makes a root at Level 0.
            Level = 0;
        }

        internal JsonList(IJsonNode parent)
            : base((JsonNode)parent)
        {
        }

        private object GetChildObject(string keyOrIndex)
        {
            // Trim strips brackets only at the ends, so [2] and 2 both give index 2. A non-number,
            // or an index outside 0 to Count-1 such as 3 on a three-item list, gives null.
            string normalizedIndex = keyOrIndex.Trim(_LIST_START_CHAR, _LIST_END_CHAR);

            int index;
            if (int.TryParse(normalizedIndex, out index))
            {
                if (index < 0 || _children.Count <= index)
                {
                    return null;
                }

                return _children[index];
            }

            return null;
        }

        /// <summary>
        /// Same layout as the dictionary without keys: at level 0 with PrettyPrint, [1,"a"] prints
        /// as a bracket, tab 1 and a comma, tab "a", then a closing bracket on separate lines.
        /// </summary>
        private string ToString(bool isJsonEscaped)
        {
            string indent = new string('\t', Level);
            StringBuilder childOutput = null;
            StringBuilder parentOutput = new StringBuilder();


            string value;
            foreach (IJsonNode node in Children)
            {
                if (0 < parentOutput.Length)
                {
                    parentOutput.Append(_ELEMENT_SEPARATOR_CHAR + (PrettyPrint ? Environment.NewLine : string.Empty));
                }

                // Value children are unescaped or escaped; a JsonNull child yields null, which the
                // next line turns into the text null.
                value = isJsonEscaped ? node.ToJsonEscapedString() : node.ToString();

                //Hack for further jsonified value break down
                value = node is JsonNode && ((JsonNode)node).Value is JsonNull ? "null" : value;
                childOutput = new StringBuilder(value);

                //Insert quotes for native JSON types
                if (node is JsonNode && ((JsonNode)node).Value is JsonString)
                {
                    // Only JsonString values get quotes; literals and nested containers go out
                    // bare.
                    childOutput.Insert(0, _DOUBLE_QUOTE_CHAR);
                    childOutput.Append(_DOUBLE_QUOTE_CHAR);
                }

                if (PrettyPrint)
                {
                    parentOutput.AppendFormat("{0}\t{1}", indent, childOutput);
                }
                else
                {
                    parentOutput.Append(childOutput);
                }
            }

            if (PrettyPrint)
            {
                return string.Concat(_LIST_START_CHAR, Environment.NewLine, parentOutput.ToString(), Environment.NewLine, indent, _LIST_END_CHAR);
            }
            else
            {
                return _LIST_START_CHAR + parentOutput.ToString() + _LIST_END_CHAR;
            }
        }

        protected override IJsonNode GetJsonChild(string keyOrIndex)
        {
            return (IJsonNode)GetChildObject(keyOrIndex);
        }

        internal override int Level
        {
            get
            {
                return base.Level;
            }
            set
            {
                base.Level = value;
                // Re-leveling cascades through nested containers so indentation stays consistent
                // after attachment.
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
            // Returns the backing list itself, not a copy.
            get { return _children; }
        }
        #endregion

        #region IJsonParsing Implementation
        /// <summary>
        /// Starts just after the opening bracket and stops on the matching closing bracket. Trace
        /// for [1,"a",[2]]: the first comma flushes 1 as a JsonLiteral, and the quotes mark a as a
        /// string that the next comma flushes. The inner bracket is added and parses up to its own
        /// closing bracket. The outer closing bracket adds nothing more because childEndBreak is
        /// set.
        /// </summary>
        public override IJsonNode Parse(string json, int startIndex, IJsonNode parent, out int endIndex)
        {
            int x = startIndex;
            int savedValueStart = startIndex;
            IJsonNode node = null;
            StringBuilder valueBuilder = new StringBuilder();
            bool isInQuote = false;
            bool isNull = false;
            bool isString = false;
            // childEndBreak stops a second add of a nested container when the comma or bracket
            // after it is reached.
            bool childEndBreak = false;

            for (; x < json.Length; x++)
            {
                node = null;
                char b = json[x];

                if (!isInQuote)
                {
                    // Outside quotes a brace or bracket yields a nested container; other
                    // characters yield null.
                    node = CreateNode(b, this);
                }

                if (node != null)
                {
                    savedValueStart = x + 1;
                    // Attached before parsing, so nested children see the correct Parent and
                    // Level.
                    AddChild(node);
                    ((IJsonParsing)node).Parse(json, x + 1, this, out x);

                    // x now sits on the child's closing bracket; InnerText is the raw text between
                    // the brackets.
                    node.InnerText = json.Substring(savedValueStart, x - savedValueStart);

                    childEndBreak = true;
                    valueBuilder.Remove(0, valueBuilder.Length);
                }
                else
                {
                    if (!isInQuote)
                    {
                        if (b == _DICTIONARY_END_CHAR || b == _LIST_END_CHAR)
                        {
                            // At the closing bracket an item is flushed when text was read or a
                            // quote was seen, so [""] gives one empty JsonString and [] gives no
                            // items.
                            if (!childEndBreak && (0 < valueBuilder.Length || isString))
                            {
                                JsonNode child = CreateValueNode(isNull, isString, valueBuilder.ToString());
                                // Raw InnerText runs from after the previous comma or opening
                                // bracket, so [ 7 ] gives a space, 7 and a space.
                                child.InnerText = json.Substring(savedValueStart, x - savedValueStart);
                                AddChild(child);
                                valueBuilder.Remove(0, valueBuilder.Length);
                            }

                            childEndBreak = false;

                            isInQuote = isNull = isString = false;

                            // Only a closing bracket ends this list; an unquoted closing brace is
                            // passed over.
                            if (b == _LIST_END_CHAR)
                            {
                                //We have reached the end of this block, go to the parent.
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    if (b == _DOUBLE_QUOTE_CHAR)
                    {
                        isInQuote = !isInQuote;
                        // Any quote marks the item as a string, since list items have no keys.
                        isString = true;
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

                        valueBuilder.Append(escape);
                    }
                    else
                    {
                        // Whitespace between items is dropped; whitespace inside quotes is kept.
                        if (char.IsWhiteSpace(b) && !isInQuote)
                        {
                            continue;
                        }

                        if (b == _ELEMENT_SEPARATOR_CHAR && !isInQuote)
                        {
                            // Unlike the closing bracket, a comma flushes the pending item even
                            // when no text was read; only childEndBreak prevents the add.
                            if (!childEndBreak)
                            {
                                JsonNode child = CreateValueNode(isNull, isString, valueBuilder.ToString());
                                child.InnerText = json.Substring(savedValueStart, x - savedValueStart);
                                AddChild(child);
                            }

                            childEndBreak = false;
                            // The next item's raw text starts after the comma.
                            savedValueStart = x + 1;
                            valueBuilder.Remove(0, valueBuilder.Length);

                            isInQuote = isNull = isString = false;
                        }
                        else
                        {
                            //Adding custom null check with not case sensitive and in length 4 every time for null to prevent NPE.
                            if ((b == 'n' || b == 'N'))
                            {
                                // A case-insensitive four-character look-ahead for null sets
                                // isNull, which CreateValueNode checks before the string and
                                // literal cases.
                                if (!isInQuote && json.Substring(x, 4).ToLower().Equals("null"))
                                {
                                    isNull = true;
                                }
                            }
                            // Unquoted characters such as digits or true build the literal text.
                            valueBuilder.Append(b);
                        }
                    }
                }
            }

            // endIndex is the closing bracket, or json.Length if the text ends first; node is null
            // after a normal end.
            endIndex = x;
            return node;
        }

        public override string ToXml()
        {
            // XmlCreator uses the key from a parent dictionary as the element name, or list
            // otherwise.
            return XmlCreator.GetString((IJsonList)this);
        }

		public override string ToJsonEscapedString()
		{
			return ToString(true);
		}

        public override string ToString()
        {
            return ToString(false);
        }
        #endregion

        #region IJsonList
        public int Count
        {
            // Counts direct children only.
            get { return _children.Count; }
        }

        public void AddChild(IJsonNode node)
        {
            ((JsonNode)node).Parent = this;
            ((JsonNode)node).Level = Level + 1;
            // Parent and Level are set before the node is appended; the casts require nodes
            // derived from JsonNode.
            _children.Add(node);
        }

        public IJsonNode GetChild(int index)
        {
            // An index outside the list throws ArgumentOutOfRangeException, whereas SelectNode's
            // lookup returns null.
            return _children[index];
        }
        #endregion
    }
}
