using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Velneto.RetailPlatform.Json
{
    class XmlCreator
    {
        private const string _DEFAULT_INVALID_START_CHAR_PREFIX = "_";

        /// <summary>
        ///    This method encodes a string to be compatible with standard XML elements.
        /// </summary>
        /// <param name="unescapedString">The string to be encoded.</param>
        /// <param name="invalidStartCharPrefix">
        ///     A string to be prefixed to the encoded string if the unencoded string starts with
        ///     an invalid XML element start character. Null can be passed to represent
        ///     that the unencoded value will be unchanged if their are not valid XML element start characters.
        /// </param>
        /// <returns>String that is encoded for XML elements.</returns>
        public static string XmlEscapeString(string unescapedString, string invalidStartCharPrefix)
        {
            if (unescapedString == null)
            {
                return null;
            }
            else if(unescapedString.Length < 1)
            {
                return unescapedString;
            }

            string tempString = unescapedString;

            //Check if we need to prefix the string
            if(!string.IsNullOrEmpty(invalidStartCharPrefix))
            {
                // A name that already starts with the prefix character is never prefixed again.
                if (!tempString[0].Equals(_DEFAULT_INVALID_START_CHAR_PREFIX[0]))
                {
                    // Digits and punctuation cannot start an XML element name, so "1a" becomes
                    // "_1a".
                    if (char.IsNumber(tempString[0]) || char.IsPunctuation(tempString[0]))
                    {
                        tempString = invalidStartCharPrefix + tempString;
                    }
                }

                tempString = XmlConvert.EncodeLocalName(tempString);
            }

            //Escape it using the XML writer
            StringBuilder sBuilder = new StringBuilder();
            // XmlTextWriter.WriteString entity-encodes characters such as &, < and >; the name has
            // already been made a valid XML identifier by EncodeLocalName above.
            using (System.Xml.XmlTextWriter writer = new XmlTextWriter(new System.IO.StringWriter(sBuilder)))
            {
                writer.WriteString(tempString);
            }

            return sBuilder.ToString();
        }

        public static string GetString(IJsonList listNode)
        {
            IJsonNode node = (IJsonNode)listNode;
            // A list at the root or inside another list is named "list".
            string elementName = "list";

            if(node.Parent is IJsonDictionary)
            {
                List<string> keyList = ((IJsonDictionary)node.Parent).GetKeys();

                // Finds the node's own key by reference in the parent, a linear scan for each
                // node.
                foreach (string key in keyList)
                {
                    IJsonNode childNode = ((IJsonDictionary)node.Parent).GetChild(key);

                    //If it's the same instance then we found our name.
                    if (childNode == node)
                    {
                        elementName = XmlEscapeString(key, _DEFAULT_INVALID_START_CHAR_PREFIX);
                        break;
                    }
                }
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("<{0}>", elementName);

            for (int x = 0; x < listNode.Count; x++)
            {
                IJsonNode childNode = listNode.GetChild(x);

                builder.Append(childNode.ToXml());
            }

            //Add closing element
            builder.AppendFormat("</{0}>", elementName);
            return builder.ToString();
        }

        public static string GetString(IJsonDictionary dictionaryNode)
        {
            IJsonNode node = (IJsonNode)dictionaryNode;
            // A dictionary at the root or inside a list is named "dictionary".
            string elementName = "dictionary";

            if(node.Parent is IJsonDictionary)
            {
                List<string> keyList = ((IJsonDictionary)node.Parent).GetKeys();

                foreach (string key in keyList)
                {
                    IJsonNode childNode = ((IJsonDictionary)node.Parent).GetChild(key);

                    //If it's the same instance then we found our name.
                    if (childNode == node)
                    {
                        elementName = XmlEscapeString(key, _DEFAULT_INVALID_START_CHAR_PREFIX);
                        break;
                    }
                }
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("<{0}>", elementName);

            List<string> keys = dictionaryNode.GetKeys();
            foreach(string key in keys)
            {
                IJsonNode childNode = dictionaryNode.GetChild(key);
                builder.Append(childNode.ToXml());
            }

            //Add closing element
            builder.AppendFormat("</{0}>", elementName);
            return builder.ToString();
        }

        public static string GetString(IJsonNode node)
        {
            string elementName = "value";

            if (node.Parent is IJsonDictionary)
            {
                List<string> keyList = ((IJsonDictionary)node.Parent).GetKeys();

                foreach (string key in keyList)
                {
                    IJsonNode childNode = ((IJsonDictionary)node.Parent).GetChild(key);

                    //If it's the same instance then we found our name.
                    if (childNode == node)
                    {
                        elementName = XmlEscapeString(key, _DEFAULT_INVALID_START_CHAR_PREFIX);
                        break;
                    }
                }
            }
            else if (node.Parent is IJsonList)
            {
                elementName = "item";
            }

            string xml = null;

            if (node.IsValueNode)
            {
                JsonType jType = ((JsonNode)node).Value;

                if (jType is JsonNull)
                {
                    // A null value produces no element at all, and StringBuilder.Append ignores
                    // the null result.
                    return null;
			    }

			    xml = string.Format("<{0}>{1}</{0}>", elementName, XmlEscapeString(node.ToString(), null));
            }
            else if(node is IJsonDictionary)
		    {
                StringBuilder builder = new StringBuilder();
                List<string> keys = ((IJsonDictionary)node).GetKeys();
                foreach (string element in keys)
			    {
                    IJsonNode childNode = ((IJsonDictionary)node).GetChild(element);
                    builder.AppendLine(childNode.ToXml());
			    }
                xml = builder.ToString();
		    }
            else if (node is IJsonList)
            {
                StringBuilder builder = new StringBuilder();
                for (int x = 0; x < ((IJsonList)node).Count; x++)
                {
                    IJsonNode childNode = ((IJsonList)node).GetChild(x);
                    builder.AppendLine(childNode.ToXml());
                }
                xml = builder.ToString();
            }

            return xml;
        }
    }
}
