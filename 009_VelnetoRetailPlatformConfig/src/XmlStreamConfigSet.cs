using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
	/// <summary>
	/// XmlStreamConfigSet configset provider that keeps an XML object in memory.
	/// </summary>
	public class XmlStreamConfigSet : IConfigSet, IConfigSetReader, IConfigSetWriter, IConfigSetDefinable, IConfigSetKeyAttributeReader
	{
		/// <summary>
		/// Serialises the whole document with the shared writer settings, so the string is
		/// tab-indented and entitises new lines.
		/// </summary>
		public string XmlStream
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				LockConfigSet();
				try
				{
					using (XmlWriter writer = XmlWriter.Create(sb, m_xmlWriterSettings))
					{
						m_store.Save(writer);
						writer.Flush();
						writer.Close();
					}
				}
				finally
				{
					UnlockConfigSet();
				}
				return sb.ToString();
			}
			// A null or empty string unloads the document and marks the set uninitialised, so
			// every later call throws in InitializeAndLock.
			private set
			{
				try
				{
					if (!string.IsNullOrEmpty(value))
					{
						if (m_store == null)
						{
							m_store = new XmlDocument();
						}
						// If LoadXml throws, m_initialized ends up false even when an earlier
						// document was loaded, and the error is rethrown as InvalidDataException.
						m_store.LoadXml(value);
						m_initialized = true; // we are good to go.
					}
					else
					{
						if (m_store != null)
						{
							m_store = null;
						}
						m_initialized = false;
					}
				}
				catch (Exception e)
				{
					m_initialized = false;
					string s = "XmlStream Exception - unable to set xmlStream on XmlDoc; " + m_def.Name + ": " + e.ToString();
					m_EventLogger.LogEvent(EventSeverity.Error, 
						EventCategory.ControlFlow, 
						s);
					throw new InvalidDataException(s);
				}
			}
		}
		public string Name
		{
			get
			{
				return Definition.Name;
			}
			set
			{
				Definition.Name = value;
			}
		}
		public string Access
		{
			get
			{
				return Definition.Access;
			}
			set
			{
				Definition.Access = value;
			}
		}

		#region fields
		protected XmlDocument m_store;
		// default the set missing values to default to TRUE for 2.7 and 2.8 legacy compatibility.
		protected bool _setMissingValuesToDefault = true;
		// member configset definition, it it exists
		protected ConfigSetDef m_def;
		// we must realize this XmlDoc configset is not in a valid initialized state if we don't successfully load our configset
		protected bool m_initialized;

        protected Mutex _theMutex;
		protected ILogEvent m_EventLogger;
		protected XmlWriterSettings m_xmlWriterSettings;
		// this is used to write exception logs to m_EventLogger.
		// do not catch any information logs or debug logs here.
		// however, those are good candidates for Console.WriteLine.
		// we do not log anything in destructors. There is nowhere to log with multiple threads in a finalizer thread.
		protected Action<EventSeverity, string> m_LogDelegate;
		#endregion // fields

		#region constructors
		/// <summary>
		/// Logging and writer settings must be set up before XmlStream is assigned, because a bad
		/// stream logs and throws from the setter.
		/// </summary>
		public XmlStreamConfigSet(string xmlStream)
		{
			// set up logging
			m_EventLogger = GlobalEventLogger.GlobalLogger.GetEventLogger( "XmlStreamConfigSet", EventSeverity.Warning );
			m_LogDelegate = (sev, msg) => { m_EventLogger.LogEvent(sev, 
				EventCategory.ControlFlow, 
				msg); };

			// set up xml serialization
			m_xmlWriterSettings = new XmlWriterSettings();
			m_xmlWriterSettings.CloseOutput = true;
			m_xmlWriterSettings.Indent = true;
			m_xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
			m_xmlWriterSettings.Encoding = Encoding.Unicode;
			m_xmlWriterSettings.IndentChars = "\t";
			m_xmlWriterSettings.NewLineHandling = NewLineHandling.Entitize;

			// A new definition is always read-only, so writes fail until Access is changed to
			// "Full".
			Definition = new ConfigSetDef();
			Definition.Access = "ReadOnly";
			Definition.Name = "(unnamed)";
			// Runs last so that m_def.Name is available to the error message if loading fails.
			XmlStream = xmlStream;
		}
		#endregion // constructors

		#region IConfigSetDefinable Members
		/// <summary>
		/// The ConfigSetDef reprsentation of this configset as reference in the ConfigSetContainerDef file.
		/// </summary>
		public ConfigSetDef Definition
		{
			get
			{
				return m_def;
			}
			set
			{
				// A null definition or null Options turns default-writing on; only an Options
				// string containing "donotsetdefaults", in any case, turns it off.
				m_def = value;
				if ((null == m_def) || (null == m_def.Options))
				{
					_setMissingValuesToDefault = true;
					return;
				}
				// (ab)use string contains, for NETFramework 2.0 compatibility
				_setMissingValuesToDefault = (m_def.Options.ToLower().Contains("donotsetdefaults")) ? false : true;
			}
		}
		#endregion

		/// <summary>
		/// Returns an empty array for a missing key or any error; Value nodes without a Name
		/// attribute are skipped.
		/// </summary>
		public string[] GetValueNames(string keypath)
		{
			try
			{
				InitializeAndLock();
				XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
				if (null == keyNode)
				{
					string[] emptyNames = new string[0];
					return emptyNames;
				}
				ArrayList valuenames = new ArrayList();
				XmlNodeList values = keyNode.SelectNodes("Value");
				for (int c=0; c < values.Count; c++)
				{
					XmlNode valueNode = values[c];
					XmlAttribute nameAttr = valueNode.Attributes["Name"];
					if ((null != nameAttr)&&(null != nameAttr.Value))
						valuenames.Add(nameAttr.Value);
				}
				string[] arrayValueNames = new string[valuenames.Count];
				valuenames.CopyTo(0, arrayValueNames, 0, valuenames.Count);
				return arrayValueNames;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"GetValueNames Exception; " + m_def.Name + ": "+ e.ToString());
				return new string[0]; // empty array
			}
			finally
			{
				UnlockConfigSet();
			}
		}// end GetValueNames

		/// <summary>
		/// Returns null both when the value is missing and when the set is uninitialised or throws.
		/// </summary>
		public string GetValue(string keypath, string valuename)
		{
			try
			{
				InitializeAndLock();

				string retval = InternalGetValue(keypath, valuename);
				return retval; // return null if we didn't find it.
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"GetValue Exception; " + m_def.Name + ": "+ e.ToString());
				return null; // null indicates to our caller that they should call GetValue(path,name,default) version
			}
			finally
			{
				UnlockConfigSet();
			}
		}// end GetValue

		public string GetValue(string keypath, string valuename, string defaultval)
		{
			try
			{
				// The lock is taken here and again inside SetValue; this relies on the Mutex being
				// re-entrant for the owning thread.
				InitializeAndLock();

				string retval = InternalGetValue(keypath, valuename);
				if (null == retval)
				{
					// this value doesn't exist
					// if we are in Full access, create it with the default value
                    if (Definition.Access.Equals("Full") && defaultval != null && SetMissingValueToDefault)
                    {
						// we're going to create a value of the default value if possible
						SetValue(keypath, valuename, defaultval);
					}
					// Only a Full-access set with default-writing enabled and a non-null default
					// persists the default into the document.
					return defaultval;
				}
				return retval;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"GetValu Exception; " + m_def.Name + ": "+ e.ToString());
				return defaultval; // default value is returned when the value doesn't exist
			}
			finally
			{
				UnlockConfigSet();
			}
		}//end GetValue with default

		/// <summary>
		/// Creates the key path if needed, then writes the text into the first Value with this
		/// name; duplicates beyond the first are left unchanged.
		/// </summary>
		public bool SetValue(string keypath, string valuename, string val)
		{
			try
			{
				InitializeAndLock();

				if( !Definition.Access.Equals("Full") )
				{
					// if we don't have full access, don't attempt to create a key
					return false;
				}
				XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath, /*createNew*/ true);
				if( null == keyNode )
				{
					// this is failure 
					return false;
				}
				// XPathLiteral quotes the name so that names containing quotes still form a valid
				// query.
				XmlNodeList values = keyNode.SelectNodes("Value[@Name=" + XPathLiteral(valuename) + "]");
				XmlNode newValueNode = null;
				if( values.Count == 0 )
				{
					// we're going to add one value with this name inside this Key
					newValueNode = m_store.CreateElement("Value");
					XmlAttribute newValueNameAttr = m_store.CreateAttribute("Name" );
					newValueNameAttr.Value = valuename;
					//attributes are addressable by name...Why not .Append(Name, Value)?
					newValueNode.Attributes.Append(newValueNameAttr);
					keyNode.AppendChild(newValueNode);
				} 
				else
				{
					newValueNode = values[0];
					GetNodeValue(newValueNode);
				}
				// Setting InnerText replaces any child markup with plain text.
				newValueNode.InnerText = val;
				return true;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"SetValue Exception; " + m_def.Name + ": "+ e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}// end SetValue

		/// <summary>
		/// Returns true when the value is already absent; ValueExists and RemoveValue take the lock
		/// again inside this lock.
		/// </summary>
		public bool DeleteValue(string keypath, string valuename)
		{
			try
			{
				InitializeAndLock();
				if (ValueExists(keypath, valuename))
				{
					return RemoveValue(keypath, valuename);
				}
				return true;// This means that value does not exist
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"DeleteValue Exception; " + m_def.Name + ": "+ e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}// end DeleteKey

		public bool CreateSubKey( string keypath, string subkeyname )
		{
			try
			{
				// FindKeyNode with createNew set builds any missing keys along the path, so an
				// existing subkey still succeeds; Full access is required.
				InitializeAndLock();
				if( !Definition.Access.Equals("Full") )
				{
					return false;
				}
				// here's how to 'create a subkey'. Just find the node and it will be created for you.
				string fullsubkeypath = ConfigUtil.PathCombine( keypath, subkeyname );
				ConfigUtil.FindKeyNode(m_store, fullsubkeypath, /*createNew*/ true);
				return true;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"CreateSubKey Exception; " + m_def.Name + ": "+ e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}

		public bool DeleteKey(string keypath)
		{
			try
			{
				InitializeAndLock();

				if( !Definition.Access.Equals("Full") )
				{
					return false;
				}

				// A null or empty path clears every key and value at the root.
				if ((null == keypath)|| keypath.Equals(""))
				{
					// the user wishes to delete all keys and values.
					return DeleteAll();
				}
				if (KeyExists(keypath))
				{
					// the user wishes to delete a specific subkey.
					return RemoveKey(keypath);
				}
				// Deleting a key that does not exist counts as success.
				return true; // nonexistance translates to successful deletion
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"DeleteKey Exception; " + m_def.Name + ": "+ e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}//end DeleteKey

		public string[] GetSubKeyNames(string keypath)
		{
			try
			{
				InitializeAndLock();
				// get subkey names from selectNodes
				XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
				if (null == keyNode)
				{
					string[] emptyKeyNames = new string[0];
					return emptyKeyNames;
				}
				ArrayList keynames = new ArrayList();
				XmlNodeList keys = keyNode.SelectNodes("Key");
				for (int c=0; c < keys.Count; c++)
				{
					XmlNode keyNode2 = keys[c];
					XmlAttribute nameAttr = keyNode2.Attributes["Name"];
					if ((null != nameAttr)&&(null != nameAttr.Value))
						keynames.Add(nameAttr.Value);
				}
				string[] arrayKeyNames = new string[keynames.Count];
				keynames.CopyTo(0, arrayKeyNames, 0, keynames.Count);
				return arrayKeyNames;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"GetSubKeyNames Exception; " + m_def.Name + ": "+ e.ToString());
				return new string[0]; // empty array
			}
			finally
			{
				UnlockConfigSet();
			}
		}// end get subkeynames

		public bool KeyExists(string keypath)
		{
			try
			{
				InitializeAndLock();
				bool exists = ! (null == ConfigUtil.FindKeyNode(m_store, keypath));
				return exists;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"KeyExists Exception; " + m_def.Name + ": "+ e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}

		public bool ValueExists(string keypath, string valuename)
		{
			try
			{
				InitializeAndLock();
				// A value whose name exists but whose content is empty still counts as existing,
				// because only null means missing.
				bool exists = ! (null == GetValue(keypath,valuename));
				return exists;
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"ValueExists Exception; " + m_def.Name + ": "+ e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}
		#region inherited virtual method definitions
		/// <summary>
		/// lock down the configset and make sure we are initialized successfully.
		/// if either of these things fails, our getter/setter members will fail.
		/// </summary>
		protected virtual void InitializeAndLock()
		{
			// Throws before locking, so no mutex is held; callers still release in finally, which
			// then fails and is logged by UnlockConfigSet.
			if (!m_initialized)
			{
				// we don't want to lock or re-initialize in this case.  
				// Re-initializing here buries configsets that we need to deal with (time consuming)
				// later on. Just leave the reinitialization of 
				// sequestered configsets for another, finer-grained control.
				string em = "XmlStream Exception - ConfigSet was not successfully initialized; " + m_def.Name;
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					em);
				throw new InvalidDataException(em);
			}
			LockConfigSet();
		}

		/// <summary>
		/// Encapsulates the XmlNode encoding 
		/// </summary>
		/// <param name="valueNode"></param>
		/// <returns></returns>
		private string GetNodeValue(XmlNode valueNode)
		{
			string value;
			if (string.IsNullOrEmpty(valueNode.InnerText))
			{
				value = valueNode.InnerXml;
			}
			else
			{
				value = valueNode.InnerText;
			}
			return value;
		}

		/// <summary>
		/// Quotes a value for use as a literal inside an XPath expression.
		/// </summary>
		private static string XPathLiteral(string text)
		{
			if (text == null)
			{
				return "''";
			}
			if (!text.Contains("'"))
			{
				return "'" + text + "'";
			}
			if (!text.Contains("\""))
			{
				return "\"" + text + "\"";
			}
			return "concat('" + text.Replace("'", "',\"'\",'") + "')";
		}

		private bool RemoveKey(string keypath)
		{
			if (!Definition.Access.Equals("Full"))
			{
				// if we don't have full access, don't attempt to delete a key
				return false;
			}
			XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
			if (null != keyNode)
			{
				XmlNode parentNode = keyNode.ParentNode;
				parentNode.RemoveChild(keyNode);
				return true;
			}
			return false;
		}

		private bool RemoveValue(string keypath, string element)
		{
			if (!Definition.Access.Equals("Full"))
			{
				// if we don't have full access, don't attempt to delete a value
				return false;
			}
			XmlNode parentKeyNode = ConfigUtil.FindKeyNode(m_store, keypath);
			if (null == parentKeyNode)
			{
				return false;
			}
			XmlNodeList nodesList = parentKeyNode.SelectNodes("Value[@Name=" + XPathLiteral(element) + "]");
			// The list is a snapshot, so removing nodes while indexing it does not skip any
			// entries.
			for (int c=0; c < nodesList.Count; c++)
			{
				parentKeyNode.RemoveChild( nodesList[c] );
			}
			// removing nonexistent value succeeds automatically
			return true;
		}

		/// <summary>
		/// The result is false if any single removal fails, but the rest are still attempted.
		/// </summary>
		private bool DeleteAll()
		{
			if (!Definition.Access.Equals("Full"))
			{
				// if we don't have full access, don't attempt to create a key
				return false;
			}
			bool success = true;
			// Calls the public methods, which re-enter the lock on the same thread.
			string[] keynames = GetSubKeyNames("");
			for (int c = 0; c < keynames.Length; c++)
			{
				success &= RemoveKey(keynames[c]);
			}
			string[] valuenames = GetValueNames("");
			for (int c = 0; c < valuenames.Length; c++)
			{
				success &= RemoveValue("", valuenames[c]);
			}
			return success;
		}// end DeleteAll

		/// <summary>
		/// releases the mutex lock
		/// </summary>
		private void UnlockConfigSet()
		{
			// Release errors are logged and not rethrown, because this runs in finally blocks.
			try
			{
				ConfigSetMutex.ReleaseMutex();
			}
			catch (Exception e)
			{
				// failed to unlock for some reason
				// this is a really bad condition and we must report it.
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"Failed to release mutex; " + m_def.Name + ": " + e.ToString());
			}
		}

		/// <summary>
		/// lazy-init'd lock against threaded access of the config set
		/// </summary>
		private void LockConfigSet()
		{
			try
			{
                ConfigSetMutex.WaitOne();
			}
			catch (AbandonedMutexException e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"Abandoned Mutex detected; " + m_def.Name + ": " + e.ToString());
			}
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"Exception thrown by ConfigSetMutex.WaitOne; " + m_def.Name + ": " + e.ToString());
				throw e;
			}
		}

		/// <summary>
		/// lazy init the mutex
		/// </summary>
		private Mutex ConfigSetMutex
		{
			// The lock only covers threads in this process; the mutex is unnamed. If creation
			// fails, null is returned and the following WaitOne throws.
			get
			{
				// double-checked lock, return immediately if already created
				if (null != _theMutex)
				{
					return _theMutex;
				}
				// take the class lock
				lock (this)
				{
					if (null != _theMutex)
					{
						// create only if other threads haven't created it yet
						return _theMutex;
					}
					try
					{
						_theMutex = new Mutex();
					}
					catch(Exception e)
					{
						m_EventLogger.LogEvent(EventSeverity.Error, 
							EventCategory.ControlFlow, 
							"Exception creating Mutex for configset " + m_def.Name + ": " + e.ToString());
					}
					return _theMutex;
				}
			}
		}
		#endregion // inherited virtual method definitions

		#region inherited virtual properties
		/// <summary>
		/// Inheriting classes can return false if they want to have
		/// default missing values not saved to the config set on getting.
		/// This goes for inheriting ConfigSets only. Not for consumers.
		/// </summary>
		protected virtual bool SetMissingValueToDefault
		{
			// Derived classes may override this to stop defaults being written back on read.
			get {return _setMissingValuesToDefault;}
		}
		#endregion // inherited virtual properties


		#region IConfigSetKeyAttributeReader Members

        public bool GetKeyAttributeValue(string keypath, string attributeName, out string attributeValue)
        {
            attributeValue = null; // initialize return value

			try
			{
				InitializeAndLock();
                bool retval = InternalGetKeyAttributeValue(keypath, attributeName, out attributeValue);
                return retval;
            }
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"GetKeyAttributeValue Exception; " + m_def.Name + ": "+ e.ToString());
				
                return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}

        /// <summary>
        /// The caller must already hold the lock.
        /// </summary>
        protected bool InternalGetKeyAttributeValue(string keypath, string attributeName, out string attributeValue)
        {
            bool retval = false; // return value to be set on success
            attributeValue = null;          // attribute value that will be returned to caller

            XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
            if (keyNode != null)
            {
                XmlAttribute attribute = keyNode.Attributes[attributeName];
                if (attribute != null)
                {
                    retval = true;
                    attributeValue = attribute.Value;
                }
            }
            // Special attribute request for IsEncrypted
            if (attributeName == "<encrypted>")
            {
                // even if it's not an attribute
                retval = true;
                attributeValue = IsEncrypted ? "true" : "false";
            }

            return retval;

        }

        /// <summary>
        /// Does not lock or check initialisation; callers must do both.
        /// </summary>
        public string InternalGetValue(string keypath, string valuename)
        {
			XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
			if (null == keyNode)
			{
				// this key path doesn't exist
				return null;
			}
			XmlNodeList values = keyNode.SelectNodes("Value[@Name=" + XPathLiteral(valuename) + "]");
            if (values.Count == 0)
			{
				// this value doesn't exist
				return null;
			}
			XmlNode foundValue = values[0]; // will only be 0 or 1 with this query
			string value = GetNodeValue(foundValue);
            return value;
		}

		public Dictionary<string, string> GetKeyAttributes(string keypath)
		{
			try
			{
				InitializeAndLock();
                Dictionary<string, string> retval = new Dictionary<string, string>();

				XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
                if (keyNode != null)
                {
                    foreach(XmlAttribute attribute in keyNode.Attributes)
                        retval.Add(attribute.Name, attribute.Value);
                    // The key's own Name attribute is left out of the result.
                    retval.Remove("Name");
                }

                return retval;
            }
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"GetKeyAttributes Exception; " + m_def.Name + ": "+ e.ToString());
				
                // Returns null on error, while a missing key gives an empty dictionary.
                return null;
			}
			finally
			{
				UnlockConfigSet();
			}
		}

        public bool KeyAttributeExists(string keypath, string attributeName)
		{
			try
			{
				InitializeAndLock();
                bool retval = false;
                
				XmlNode keyNode = ConfigUtil.FindKeyNode(m_store, keypath);
                if (keyNode != null)
                {
                    XmlAttribute attribute = keyNode.Attributes[attributeName];
                    if (attribute != null)
                    {
                        retval = true;
                    }
                }
                return retval;
            }
			catch (Exception e)
			{
				m_EventLogger.LogEvent(EventSeverity.Error, 
					EventCategory.ControlFlow, 
					"KeyAttributeExists Exception; " + m_def.Name + ": " + e.ToString());
				return false;
			}
			finally
			{
				UnlockConfigSet();
			}
		}

        #endregion

        #region IConfigSetStore Members

        protected bool IsEncrypted { get; set; }

        #endregion
    }// end class XmlStreamConfigSet
}// end namespace Velneto.RetailPlatform.Config
