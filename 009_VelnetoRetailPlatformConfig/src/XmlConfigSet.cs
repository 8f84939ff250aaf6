using System;
using System.IO;
using System.Collections;
using System.Xml;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
	public class XmlConfigSet : IConfigSet
	{
		protected ConfigSetDef m_def;
		protected Hashtable m_store = new Hashtable();
		protected bool m_initialized = false;
		protected ILogEvent m_EventLogger = null;

		public XmlConfigSet()
		{
			m_EventLogger = GlobalEventLogger.GlobalLogger.GetEventLogger("Velneto.RetailPlatform.Config::XmlConfigSet", EventSeverity.Info);
		}

		//---------------- IConfigSetDefinable Interface -----------------
		public ConfigSetDef Definition
		{
			get { return m_def; }
			set { m_def = value; }
		}

		//--------------- IConfigSetReader Interface methods -------------
    	public string[] GetValueNames(string keypath)
		{
			Initialize();

			//-- If hashtable doesn't exist, return empty array
			Hashtable table = FindHashtable(keypath);
			if (table == null)
				return new string[0];

			//-- Add names of element objects in the enumerated hashtable
			ArrayList list = new ArrayList();
			lock (table.SyncRoot)
                foreach (object key in table.Keys)
				{
					Hashtable childtable = table[key] as Hashtable;
					// Values and subkeys share one table; a Hashtable entry is a subkey, anything
					// else is a value name.
					if (childtable == null)
						list.Add(key);
				}
			string[] valuenames = new string[list.Count];
			list.CopyTo(0, valuenames, 0, list.Count);
			return valuenames;
		}		

		public string GetValue(string keypath, string valuename)
		{
			Initialize();

			//-- Return value if it exists, else return null
			Hashtable table = FindHashtable(keypath);
			if (table == null)
				return null;
			object val = table[valuename];
			// A name that refers to a subkey is not a value, so it yields null.
			if ((val != null) && !(val is Hashtable))
				return val.ToString();
			return null;
		}

		public string GetValue(string keypath, string valuename, string defaultval)
		{
			Initialize();

			//-- Return value if it exists
			string val = GetValue(keypath, valuename);
			if (val != null)
				return val;

			//-- If we can write to it, create the value; else just return default
			if (Definition.Access.Equals("Full") && (defaultval != null))
				SetValue(keypath, valuename, defaultval);
			return defaultval;
		}

		//------------------- IConfigSetWriter Interface methods ------------
		public bool SetValue(string keypath, string valuename, string val)
		{
			Initialize();

			//-- Find or create the hashtable
			Hashtable table = FindHashtable(keypath, true);

			//-- Save original value for rollback
			object origval = table[valuename];

			//-- Add (or override) the value in the hashtable
			table[valuename] = val;

			//-- If the save succeeds, keep new value; else roll back
			if (Save())
				return true;		// new value saved
			else
			{
				// Restores the prior entry, or null when the value was new. Keys created on the
				// way by FindHashtable stay in memory.
				table[valuename] = origval;			// restore orig value to memory
				return false;						// save failed
			}
		}
		
		public bool DeleteValue(string keypath, string valuename)
		{
			Initialize();

			//-- If it doesn't exist, mission accomplished, else delete and save
			return ValueExists(keypath, valuename) ? RemoveElement(keypath, valuename) : true;
		}
		
       	public bool CreateSubKey(string keypath, string subkeyname)
		{
			Initialize();

			//-- Create the hashtable then save it back to the file
			string pathname = ConfigUtil.PathCombine(keypath, subkeyname);
			// Saving after creation writes the new, possibly empty, key to the file.
			FindHashtable(pathname, true);
			return Save();
		}

		public bool DeleteKey(string keypath)
		{
			Initialize();

			//-- Hack: if keypath is root, erase all
			if ((keypath == null) || (keypath == ""))
				return DeleteAll();

			//-- If it doesn't exist, mission accomplished, else delete and save
			return KeyExists(keypath) ? RemoveElement(System.IO.Path.GetDirectoryName(keypath),System.IO.Path.GetFileName(keypath)) : true;
		}
		
		//---------------------- IConfigSet Interface methods---------------
    	public string[] GetSubKeyNames(string keypath)
		{
			Initialize();

			//-- If hashtable doesn't exist, return empty array
			Hashtable table = FindHashtable(keypath);
			if (table == null)
				return new string[0];

			//-- Add names of hashtable objects in the enumerated hashtable
			ArrayList list = new ArrayList();
			lock (table.SyncRoot)
				foreach (object key in table.Keys)
				{
					Hashtable childtable = table[key] as Hashtable;
					if (childtable != null)
						list.Add(key);
				}
			string[] keynames = new string[list.Count];
			list.CopyTo(0, keynames, 0, list.Count);
			return keynames;
		}

		public bool KeyExists(string keypath)
		{
			Initialize();

			//-- Return true if key exists
			return null != FindHashtable(keypath);
		}

		public bool ValueExists(string keypath, string valuename)
		{
			Initialize();
			// Goes through GetValue, so a name holding a subkey does not count as a value.
			return (GetValue(keypath, valuename) != null);
		}

		//----------------------- Protected members (for inheritance)-------------------
		protected virtual void Initialize()
		{
			lock(this)
			{
				//-- If already initialized from configuration set, do nothing
				if (m_initialized)
					return;

				//-- Load configuration set from file
				string filename = PathAccessor.Qualify(m_def.Location);
				XmlDocument doc = new XmlDocument();
				// When the file is missing or fails to load, m_initialized stays false, so every
				// later call retries the load. A write is saved only while the file is missing, and
				// the next retry then loads it back.
				if (File.Exists(filename))
				{
					try
					{
						doc.Load(filename);
					}
					catch (Exception ex)
					{
						m_EventLogger.LogEvent(EventSeverity.Warning, EventCategory.ControlFlow, ex.Message);
                        m_store = new Hashtable();
						return;
					}
					m_store = ConfigTableSerializer.Serialize(doc);
				}
				else
				{
					m_EventLogger.LogEvent(EventSeverity.Warning, EventCategory.ControlFlow, "File does not exist: " + filename);
					// if file doesn't exist yet, create dummy store for future initialization
					m_store = new Hashtable();
					return;
				}
				m_initialized = true;
			}

		}

		protected bool Save()
		{
			//-- Return false if config set not writable
			if (!Definition.Access.Equals("Full"))
				return false;

			//-- Return false if the file exists but did not load: saving would replace it with the
			//-- little that is in memory
			if (!m_initialized && File.Exists(PathAccessor.Qualify(m_def.Location)))
				return false;

			//-- Convert config store to XML document
			XmlDocument doc;
			try
			{
				doc = ConfigTableSerializer.Serialize(m_store);
				string filename = PathAccessor.Qualify(m_def.Location);
				try
				{
					if (filename!=null)
					{
						doc.Save(filename);
					}
					else
					{
						m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow,
						"Save failed for location '{0}'. File name is null.", this.m_def.Location);
						return false;
					}
				}
					// if there's a problem saving the config set, i.e. read-only file, which is OK
				catch (UnauthorizedAccessException ex)
				{
					m_EventLogger.LogEvent(EventSeverity.Warning, EventCategory.ControlFlow,
						"Exception saving location '{0}'. File is probably write-protected.\n{1}", this.m_def.Location, ex.ToString());
				}
			}
			catch (Exception ex)
			{
				m_EventLogger.LogEvent(EventSeverity.Warning, EventCategory.ControlFlow, ex.Message);
				return false;
			}
			return true;
		}

		//----------------------- Private members (local only) -------------------

		private Hashtable FindHashtable(string keypath)
		{
			return FindHashtable(keypath, false);
		}

		private Hashtable FindHashtable(string keypath, bool create)
		{
			//-- Return the starting hashtable if keypath is null or empty
			if ((keypath == null) || (keypath.Length == 0))
				return m_store;

			//-- Find sub-hashtable using path
			string element = "";
			string path = keypath;
			Hashtable scope = m_store;
			while (path != null)
			{
				// BreakPath takes the first element off path and leaves the rest, setting path to
				// null after the last element, which ends the loop.
				ConfigUtil.BreakPath(path, ref element, ref path);
				Hashtable parent = scope[element] as Hashtable;

                // Without create, a missing level stops the walk and returns null; with create,
                // each missing level is added as an empty Hashtable.
                if (parent == null && !create)
					return null;
				else
                    if (parent == null && create)
					{
						scope[element] = parent = new Hashtable();
					}
				scope = parent;
			}
			return scope;
		}

		private bool RemoveElement(string keypath, string element)
		{
			//-- Remove element if it exists
			Hashtable table = FindHashtable(keypath);
			// A missing element, or a null path parent, is not an error here; callers check
			// existence first, and the file is saved either way.
			if (table[element] != null)
				table.Remove(element);
			return Save();
		}
		private bool DeleteAll()
		{
			Initialize();

			// erase all in-memory
			m_store.Clear();

			// save it to the file
			return Save();
		}
	}

	public class TimestampXmlConfigSet : XmlConfigSet
	{
		protected DateTime m_lastTimestamp = DateTime.MinValue;

		public TimestampXmlConfigSet()
		{
			m_EventLogger = GlobalEventLogger.GlobalLogger.GetEventLogger("Velneto.RetailPlatform.Config::TimestampXmlConfigSet", EventSeverity.Info);
		}

		protected override void Initialize()
		{
			lock(this)
			{
				//-- Return if config location doesn't exist
				string filename = PathAccessor.Qualify(m_def.Location);
				if (File.Exists(filename))
				{
					//-- Load configuration set from file
					XmlDocument doc = new XmlDocument();
					try
					{
						//-- If timestamp has not changed, exit, else reload
						DateTime timestamp = File.GetLastWriteTimeUtc(filename);
						// A reload happens only when the file's last write time differs from the
						// one last loaded; DateTime.MinValue forces the first load. A save by this
						// instance changes the time too, so the next call rereads its own write.
						if (timestamp == m_lastTimestamp)
							return;
						doc.Load(filename);
						m_lastTimestamp = timestamp;
					}
					catch (Exception ex)
					{
						m_EventLogger.LogEvent(EventSeverity.Warning, EventCategory.ControlFlow, ex.Message);
						// On a failed load the store is emptied but m_lastTimestamp keeps its old
						// value, so the same unreadable file is tried again on every call; until it
						// loads, Save refuses to replace it.
						m_store = new Hashtable();
						m_initialized = false;
						return;
					}
					m_store = ConfigTableSerializer.Serialize(doc);
				}
				m_initialized = true;
			}
		}
	}
}
