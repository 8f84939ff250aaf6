using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;

namespace Velneto.RetailPlatform.Config
{
	/// <summary>
	/// create Xml versions from hashtables
	/// </summary>
	public class ConfigTableSerializer
	{
        #region cctor
        static ConfigTableSerializer()
		{
		}

        #endregion

        /// <summary>
        /// Produces a root element named Configuration, with nested Key and Value elements built
        /// from the table.
        /// </summary>
        public static XmlDocument Serialize( Hashtable ht )
		{
			XmlDocument xDoc = new XmlDocument();
			// Serialize into our configuration node
			XmlElement parentElement = xDoc.CreateElement("Configuration");
			xDoc.AppendChild(parentElement);
			// call our recursive Serialize, creating a full tree underneath what we just created 
			Serialize(xDoc, parentElement, ht);
			return xDoc;
		}

		/// <summary>
		/// Returns an empty synchronised table unless the document has exactly one Configuration
		/// element anywhere.
		/// </summary>
		public static Hashtable Serialize( XmlDocument doc )
		{
			Hashtable retval = Hashtable.Synchronized(new Hashtable());
			XmlNodeList nodeList = doc.GetElementsByTagName("Configuration");
			if (nodeList.Count != 1)
			{
				return retval; // empty version
			}
			// only do stuff if we find one configuration node
            var parent = nodeList[0];
			Serialize(retval, parent);
			return retval;
		}

		/// <summary>
		/// Deserialization of Xml into our hashtable. this recurses!
		/// </summary>
		private static void Serialize(Hashtable ht, XmlNode parent)
		{
			XmlNodeList childnodes = parent.ChildNodes;
			foreach( XmlNode curnode in childnodes )
			{
				// Node names other than Key and Value, including comments, are ignored.
				if (curnode.Name.Equals("Key"))
				{
					Hashtable subtable = Hashtable.Synchronized(new Hashtable());
					Serialize(subtable, curnode);
					// A Key or Value without a Name attribute throws a NullReferenceException. A
					// repeated name is overwritten by the later one.
					string keyname = curnode.Attributes["Name"].Value;
					ht[keyname] = subtable;
				}
				else if (curnode.Name.Equals("Value"))
				{
					string valname = curnode.Attributes["Name"].Value;
					// if the first node is text, just return the innerext.
					// note: only this case works when node retrieved is an empty value.
					if ((curnode.ChildNodes.Count == 0) || (curnode.ChildNodes[0] is XmlText))
					{
						ht[valname] = curnode.InnerText;
					}
					else // assume we have XML child nodes
					{
						ht[valname] = curnode.InnerXml;
					}
				}
			}
		}

		/// <summary>
		/// Serialization of hashtable into our XML. this recurses!
		/// </summary>
		private static void Serialize(XmlDocument doc, XmlNode parent, Hashtable ht)
		{
			// Locks the table so that enumeration does not race with writers using the
			// synchronised wrapper.
			lock (ht.SyncRoot)
			{
				// Iterate over the keys of this hashtable.
				for (IEnumerator e = ht.Keys.GetEnumerator(); e.MoveNext();)
				{
					// serialize the key value to a string (the Configset name)
					string keyType = e.Current as string;
					// Keys that are not strings are skipped silently.
					if (null != keyType)
					{
						object thiskey = ht[keyType];
						XmlNode thisNode;
						if (thiskey is Hashtable)
						{
							thisNode = doc.CreateElement("Key");
							Serialize(doc, thisNode, (Hashtable)thiskey);
						}
						else
						{
							thisNode = doc.CreateElement("Value");
							// A null entry throws here. A string starting with '<' that is not
							// well-formed XML is stored as text.
							string keyTypeValue = thiskey.ToString();
							// if the string looks like XML, we want Xml markup.
							// create text data or xml markup based on the string contents
							// Don't search through the whole string. Since we encode the same
							// way when we deserialize back out, stay fast and cheap and don't sacrifice anything
							if ((keyTypeValue != null) && (keyTypeValue.Length > 0) && (keyTypeValue[0] == '<'))
							{
								try
								{
									thisNode.InnerXml = thiskey.ToString();
								}
								catch (XmlException)
								{
									thisNode.InnerText = thiskey.ToString();
								}
							}
							else
							{
								thisNode.InnerText = thiskey.ToString();
							}
						}
						XmlAttribute attr = doc.CreateAttribute("Name");
						attr.Value = keyType;
						thisNode.Attributes.Append(attr);
						parent.AppendChild( thisNode );
					}
                }
			}
		}
	}// end class ConfigTableSerializer 
}//end namespace Velneto.RetailPlatform.Config
