using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Collections;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
    //
    // @class UncachedXmlConfigSet | This class is meant to provide uncached 
    //                     functional access to a file-based XML database tree 
    //                     structure.  We peform a "load and then release" for 
    //                      each and every operation. The file is opened
    //                                  exclusively while in use.
    //
    public class UncachedXmlConfigSet : IConfigSet, IConfigSetReader, IConfigSetWriter, IConfigSetDefinable
    {

        // Local instance data...
        private ConfigSetDef m_def;
        /// <summary>
        /// Each nested Hashtable is a subkey and every other entry is a named value; the value
        /// lists and subkey lists rely on that type test to tell them apart.
        /// </summary>
        private Hashtable m_store = new Hashtable();
        /// <summary>
        /// Nesting depth of Initialize calls; only the outermost call loads the file and only the
        /// matching outermost Uninitialize releases it.
        /// </summary>
        private int m_initCount = 0;
        /// <summary>
        /// Instance field, so the lock covers this object only and gives no exclusion across
        /// separate instances.
        /// </summary>
        private string m_initCountLock = "UncachedXmlConfigSet_InitCountLock";
        /// <summary>
        /// Open handle kept for the whole operation so Save writes through the same exclusive
        /// stream it loaded from.
        /// </summary>
        private FileStream m_fileLock;
        private ILogEvent m_EventLogger;

        //
        // @cmember | public constructor
        //
        public UncachedXmlConfigSet()
        {
            m_EventLogger = GlobalEventLogger.GlobalLogger.GetEventLogger("UncachedXmlConfigSet", EventSeverity.Information);
        }

#region IConfigSetDefinable

        //
        // @cmember | Definition property
        //
        public ConfigSetDef Definition
        {
            set { m_def = value; }
            get { return m_def; }
        }
#endregion

#region ConfigSet Implementation

        //
        // @cmember | public GetValueNames
        //
        public string [] GetValueNames(string keypath)
        {
            // perform the functionality...
            Initialize();
            // Every public operation is bracketed by Initialize and Uninitialize, so the file is
            // reloaded and relocked each time and m_store is null between calls.
            String [] ret = InternalGetValueNames(keypath);
            Uninitialize();
            return ret;
        }
        private string [] InternalGetValueNames(string keypath)
        {
            Hashtable curTable = FindHashtable(keypath); 
            // A missing key yields an empty array rather than null.
            if (null == curTable) return new string[0];
            ArrayList lret = new ArrayList();
            lock (curTable.SyncRoot)
            {
                foreach (object o in curTable.Keys)
                {
                    // skip subkeys...
                    if (curTable[o] is Hashtable) continue;
                    lret.Add(o);
                }
            }
            // ---
            string [] ret = new string[lret.Count];
            lret.CopyTo(0, ret, 0, lret.Count);
            return ret;
        }

        //
        // @cmember | public GetValue
        //
        public string GetValue(string keypath, string valuename)
        {
            // perform the functionality...
            Initialize();
            string ret = InternalGetValue(keypath, valuename);
            Uninitialize();
            return ret;
        }
        private string InternalGetValue(string keypath, string valuename)
        {
            Hashtable curTable = FindHashtable(keypath); 
            if (null == curTable)
                return null;
            Object value = curTable[valuename];
            if ((null == value) || (value is Hashtable))
                return null;
            return value.ToString();
        }

        //
        // @cmember | public GetValue with Default
        //
        public string GetValue(string keypath, string valuename, string defaultval)
        {
            // perform the functionality...
            Initialize();
            string ret;
            try
            {
                ret = InternalGetValue(keypath, valuename, defaultval);
            }
            finally
            {
                Uninitialize();
            }
            return ret;
        }
        private string InternalGetValue(string keypath, string valuename, string defaultval)
        {
            // Calls the public GetValue, which nests inside the caller's Initialize; the raised
            // count stops a second load and keeps the file handle open.
            string ret = GetValue(keypath, valuename);
            if (null == ret)
            {
                // save the value using defaultval...
                if ( (Definition.Access.Equals("Full")) )
                    SetValue(keypath, valuename, defaultval);

                return defaultval;
            }
            return ret;
        }

        //
        // @cmember | public SetValue
        //
        public bool SetValue(string keypath, string valuename, string val)
        {
            // perform the functionality...
            Initialize();
            bool ret;
            try
            {
                lock (m_initCountLock)
                {
                    ret = InternalSetValue(keypath, valuename, val);
                }
            }
            finally
            {
                Uninitialize();
            }
            return ret;
        }
        // this does not call Initialize() and Uninitialize()
        // it only handles pathing...
        private bool InternalSetValue(string keypath, string valuename, string val)
        {
            // Creates every missing key along the path; those new keys stay in memory even if the
            // save below fails and only the value is rolled back.
            Hashtable curTable = FindHashtable(keypath, true); 

            // backup the current value...
            Object orig = curTable[valuename];

            // set the new value...
            curTable[valuename] = val;
            
            // attempt to save...
            bool ret = Save();

            // if the save failed, restore previous...
            if (false == ret)
                curTable[valuename] = orig;
            // A false result means the value was not written, either because access is not Full or
            // because the write threw.
            return ret;

        }

        //
        // @cmember | public DeleteValue
        //
        public bool DeleteValue(string keypath, string valuename)
        {
            // perform the functionality...
            Initialize();
            bool ret;
            try
            {
                lock (m_initCountLock)
                {
                    ret = InternalDeleteValue(keypath, valuename);
                }
            }
            finally
            {
                Uninitialize();
            }
            return ret;
        }
        /// <summary>
        /// Deleting a value that does not exist counts as success and writes nothing.
        /// </summary>
        private bool InternalDeleteValue(string keypath, string valuename)
        {
            // if this value does not exist, don't save...
            // perform delete _only_ if it exists...
            if ((true == ValueExists(keypath, valuename)) &&
                (false == RemoveElement(keypath, valuename)) )
                return false;
            return true;
        }

        //
        // @cmember | public CreateSubKey
        //
        public bool CreateSubKey(string keypath, string subkeyname)
        {
            // perform the functionality...
            Initialize();
            bool ret;
            try
            {
                lock (m_initCountLock)
                {
                    ret = InternalCreateSubKey(keypath, subkeyname);
                }
            }
            finally
            {
                Uninitialize();
            }
            return ret;
        }
        private bool InternalCreateSubKey(string keypath, string subkeyname)
        {
            // Creating a subkey that already exists still rewrites the file, which also refreshes
            // ChangeIndicator.
            string path = ConfigUtil.PathCombine(keypath, subkeyname);
            FindHashtable(path, true);
            return Save();    // save the change
        }

        //
        // @cmember | public DeleteKey
        //
        public bool DeleteKey(string keypath)
        {
            // perform the functionality...
            Initialize();
            bool ret;
            try
            {
                lock (m_initCountLock)
                {
                    ret = InternalDeleteKey(keypath);
                }
            }
            finally
            {
                Uninitialize();
            }
            return ret;
        }
        // this function is 'public' to facillitate faster passwords cache...
        public bool InternalDeleteKey(string keypath)
        {
            // if keypath is null, we delete all...
            if ((null == keypath) || ("" == keypath))
                return DeleteAll();

            // if this key does not exist, don't save...
            // perform delete _only_ if it exists...
            if ((true == KeyExists(keypath)) &&
                (false == RemoveElement(Path.GetDirectoryName(keypath), Path.GetFileName(keypath))) )
                return false;
            return true;
        }

        //
        // @cmember | public GetSubKeyNames
        //
        public string [] GetSubKeyNames(string keypath)
        {
            // perform the functionality...
            Initialize();
            string [] ret = InternalGetSubKeyNames(keypath);
            Uninitialize();
            return ret;
        }
        private string[] InternalGetSubKeyNames(string keypath)
        {
            Hashtable curTable = FindHashtable(keypath); 
            if (null == curTable) return new string[0];
            ArrayList lret = new ArrayList();
            lock (curTable.SyncRoot)
            {
                foreach (object o in curTable.Keys)
                {
                    // only include subkeys...
                    if (curTable[o] is Hashtable)
                    {
                        lret.Add(o);
                    }
                }
            }
            // ---
            string [] ret = new string[lret.Count];
            lret.CopyTo(0, ret, 0, lret.Count);
            return ret;
        }

        //
        // @cmember | public KeyExists
        //
        public bool KeyExists(string keypath)
        {
            // perform the functionality...
            Initialize();
            bool ret = (null != FindHashtable(keypath));
            Uninitialize();
            return ret;
        }

        //
        // @cmember | public ValueExists
        //
        public bool ValueExists(string keypath, string valuename)
        {
            // perform the functionality...
            Initialize();
            bool ret = (null != GetValue(keypath, valuename));
            Uninitialize();
            return ret;
        }
        #endregion

#region private functions
        //
        // Initialize() - thread safe
        //        - this should be called at the beginning of all functions
        //     - it locks, loads the file, and aquires the lock...
        //
        private void Initialize()
        {
            // we only want to perform Initialize() one time...
            lock (m_initCountLock)
            {
                // A nested call only raises the count, reusing the store and handle the outer call
                // already loaded.
                m_initCount++;
                if (m_initCount > 1)
                    return;

                // Load file and obtain lock...
                string filestr = PathAccessor.Qualify(m_def.Location);
                XmlDocument doc = new XmlDocument();
                // A missing file gives an empty store and no handle, so a later Save in the same
                // call fails on the null stream and returns false.
                if (File.Exists(filestr))
                {
                    try
                    {
                        // LockFile returns null after all its retries, and Load then throws, which
                        // lands in the catch below with an empty store.
                        m_fileLock = LockFile(filestr);
                        doc.Load(m_fileLock);
                    }
                    catch(Exception e)
                    {
                        m_EventLogger.LogEvent(EventSeverity.Error,
                                                     EventCategory.ControlFlow,
                                                     e.Message);
     
                        // make the data container greater sense...
                        m_store = new Hashtable();
                        return;
                    }
                    // make the data container greater sense...
                    m_store = ConfigTableSerializer.Serialize(doc);
                }
                else
                {
                    // make sure an instance of the Hashtable exists...
                    m_store = new Hashtable();
                }
            }
        }

        private FileStream LockFile(String filename)
        {
            FileStream fileLock = null;

            // Retries 250 times with a 20 ms pause, roughly five seconds, while another process
            // holds the file.
            for ( int i = 0; i < 250; i++ )
            {
                try
                {
                    // A read-only file is opened for reading only, so any Save against it fails
                    // when the stream is truncated.
                    if((File.GetAttributes(filename) & FileAttributes.ReadOnly) != 0)
                    {
                        fileLock = File.Open(filename, 
                                                        FileMode.Open, 
                                                        FileAccess.Read,
                                                        FileShare.None);				
                    }
                    else
                    {
                        fileLock = File.Open(filename, 
                                                        FileMode.Open, 
                                                        FileAccess.ReadWrite, 
                                                        FileShare.None);				
                    }
                    return fileLock;
                }
                catch
                {
                    Thread.Sleep(20);
                }
            }
            return null;
        }

        //
        // Uninitialize() - when done performing all work on _store
        //                  this function releases file lock and
        //          un-aquires the lock...
        //                  changes are NOT saved here
        private void Uninitialize()
        {
            lock (m_initCountLock)
            {
                m_initCount--;
                // Only the outermost caller closes the file and drops the store; inner calls leave
                // both in place.
                if (m_initCount == 0)
                {
                    if(null != m_fileLock)
                    {
                        m_fileLock.Flush();
                        m_fileLock.Close();
                    }

                    m_fileLock = null;

                    // release the data
                    m_store = null;
                }
            }
        }

        //
        // Save() - just what it says
        //
        private bool Save()
        {
            // Without Full access nothing is written and every change-making call reports false.
            if ( (false == Definition.Access.Equals("Full")) )
                return false;

            try
            {
                // add/update a _global_ ChangeIndicator;
                Hashtable ht = this.FindHashtable("", true);
                // A fresh GUID is stored under the root on every successful save, so the stored
                // value changes even when nothing else does.
                ht["ChangeIndicator"] = Guid.NewGuid().ToString();

                // save...
                XmlDocument doc = ConfigTableSerializer.Serialize(m_store);
                // The file is rewritten in place, from the start and truncated first, so a shorter
                // document leaves no trailing bytes from the old one.
                m_fileLock.Position = 0;
                m_fileLock.SetLength(0); // To avoid extra garbage in an smaller/simpler xml file.

                doc.Save(m_fileLock);
            }
            catch (Exception ex)
            {
                m_EventLogger.LogEvent(EventSeverity.Error,
                                       EventCategory.ControlFlow,
                                       "Error saving location '{0}'.\n{1}",
                                       m_def.Location,
                                        ex.ToString());
                return false;
            }

            return true;
        }

        private Hashtable FindHashtable(string keypath)
        {
            return FindHashtable(keypath, false);
        }

        private Hashtable FindHashtable(string keypath, bool create)
        {
            // we must start at the global...
            if ((null == keypath) || (0 == keypath.Length))
                return m_store;
            
            // enumerate the nodes in the key...
            string single = "";
            string multiple = keypath;
            Hashtable curHashTable = m_store;
            while (null != multiple)
            {
                // BreakPath peels one segment into single and leaves the remainder in multiple;
                // the loop ends once the remainder is null.
                ConfigUtil.BreakPath(multiple, ref single, ref multiple);
                Hashtable newNode = curHashTable[single] as Hashtable;
                if ((null == newNode) && (false == create))
                    return null;
                if (null == newNode)
                {
                    if (true == create)    
                        curHashTable[single] = newNode = new Hashtable();
                }                
                curHashTable = newNode;
            }
            return curHashTable;
        }

        //
        // RemoveElement() - removes the element and saves the entire ConfigUtil
        //       function throws exception like FindHashtable()...
        //       if this function throws exception, data returned may not be valid
        private bool RemoveElement(string keypath, string element)
        {
            Hashtable curTable = FindHashtable(keypath); 
            // Only a non-null entry is removed, but the file is rewritten either way.
            if (null != curTable[element])
                curTable.Remove(element);

            // save and return...
            return Save();
        }

        //
        // DeleteAll() - just what it says
        //
        private bool DeleteAll()
        {
            m_store.Clear();

            // save and return...
            return Save();
        }
#endregion        
    }
}
