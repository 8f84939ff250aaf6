/*
 * Stores a configuration set as an XML document under a Configuration root, where Key elements and
 * Value elements are each identified by a Name attribute and addressed by key paths. Each public
 * member first calls InitializeAndLock, which takes the set's lock and loads the file on first use
 * (and, when syncing across processes, reloads it if it changed), then releases the lock in a
 * finally block. Any exception is logged and turned into a neutral result. Writes are allowed only
 * when Access is "Full": they change m_store in memory and then Save writes the whole document
 * back to m_filename, encrypting it when it is marked for encryption. Read-only sets with the
 * preload option copy every key and value into dictionaries at load time and skip the mutex.
 */
using Velneto.RetailPlatform.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


namespace Velneto.RetailPlatform.Config
{
    public class XmlDocConfigSet : IConfigSet, IConfigSetReader, IConfigSetWriter, IConfigSetDefinable, IConfigSetKeyAttributeReader
    {

        public XmlDocConfigSet()
        {
            // The logger is created once per instance. m_LogDelegate wraps it so that ConfigUtil's
            // load and save helpers report through the same logger under the ControlFlow category.
            m_EventLogger = GlobalEventLogger.GlobalLogger.GetEventLogger("XmlDocConfigSet", EventSeverity.Info);
            m_LogDelegate = ((EventSeverity sev, string msg) => m_EventLogger.LogEvent(sev, EventCategory.ControlFlow, msg));

            // These settings are passed to ConfigUtil.SaveToFile on every unencrypted and
            // encrypted save, so they define how the file looks on disk, including UTF-16 text
            // from Encoding.Unicode.
            m_xmlWriterSettings = new XmlWriterSettings();
            m_xmlWriterSettings.CloseOutput = true;				// close output after Close called by app
            m_xmlWriterSettings.Indent = true;						// turn indenting on
            m_xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;	// allow only 1 node at toplevel
            m_xmlWriterSettings.Encoding = System.Text.Encoding.Unicode;
            m_xmlWriterSettings.IndentChars = "\t";				// indent character is tab
            m_xmlWriterSettings.NewLineHandling = NewLineHandling.Entitize;	// entitize  
        }

        /// <summary>
        /// The setter derives the option flags from Options by case-insensitive substring match.
        /// For example, Options "SyncMultiProcess;Preload" with Access "ReadOnly" turns on
        /// cross-process sync and preload and leaves default write-back on. The same Options with
        /// Access "Full" logs an error and turns preload off.
        /// </summary>
        public ConfigSetDef Definition
        {
            get { return m_def; }
            set {
                m_def = value;
                if (m_def != null && m_def.Options != null)
                {
                    string options = m_def.Options.ToLower();
                    _syncMultiProcess = options.Contains("syncmultiprocess");
                    _setMissingValuesToDefault = !options.Contains("donotsetdefaults");
                    _preloaded = options.Contains("preload");

                    // Check that use of "preload" is legal
                    if (_preloaded && m_def.Access.ToLower() != "readonly")
                    {
                        m_EventLogger.LogEvent(EventSeverity.Error, "Configset has option 'preload' but is not 'readonly' - ignoring 'preload'");
                        _preloaded = false;
                    }
                }
                else
                {
                    // With no definition or no options, sync is off and GetValue with a default
                    // writes missing values back.
                    _syncMultiProcess = false;
                    _setMissingValuesToDefault = true;
                }
            }
        }

        //================================================================================================
        // Getters
        //================================================================================================

        // Gets the value names in the key
        public string[] GetValueNames(string keypath)
        {
            try
            {
                // Every public member follows this pattern. If InitializeAndLock throws before the
                // mutex is owned, the ReleaseMutex in UnlockConfigSet then fails, and that failure
                // is only logged.
                InitializeAndLock();

                // If we have preloaded, pull it out of our cache
                if (Preloaded && m_PreloadedValueNames.ContainsKey(keypath))
                {
                    // The cache holds only keys that existed at load time. A keypath that is not
                    // in the cache falls through to the document search below.
                    return m_PreloadedValueNames[keypath];
                }

                XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);

                if (keynode == null) { return new string[0]; }		// return an empty array, key not found

                ArrayList stringList = new ArrayList();

                // Only direct Value children are considered, and any without a Name attribute are
                // skipped, so the result can be shorter than the number of Value elements.
                XmlNodeList valuenodes = keynode.SelectNodes("Value");
                for (int i = 0; i < valuenodes.Count; ++i)
                {
                    XmlNode valuenode = valuenodes[i];
                    XmlAttribute nameprop = valuenode.Attributes["Name"];

                    if (nameprop != null && nameprop.Value != null)
                    {
                        stringList.Add(nameprop.Value);
                    }
                }

                string[] valuenames = new string[stringList.Count];
                stringList.CopyTo(0, valuenames, 0, stringList.Count);
                return valuenames;
            }
            catch (Exception e)
            {
                // The error is logged with the set's name and becomes an empty array, which looks
                // the same to callers as a key that has no values.
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "GetValueNames Exception; " + m_def.Name + ": " + e.ToString());
                return new string[0];		// return an empty array on exception
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // Gets a value from the key
        public string GetValue(string keypath, string valuename)
        {
            try
            {
                InitializeAndLock();

                // InternalGetValue does the lookup inside the lock already held here. Null means
                // the key or the value is missing.
                return InternalGetValue(keypath, valuename);
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "GetValue Exception; " + m_def.Name + ": " + e.ToString());
                return null;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // Gets a value from the key
        public string GetValue(string keypath, string valuename, string defaultval)
        {
            try
            {
                InitializeAndLock();

                string returnValue = InternalGetValue(keypath, valuename);
                // When the value is missing, the set is writable (Access exactly "Full",
                // case-sensitive) and "donotsetdefaults" was not among the options, the default is
                // written back. The default is returned whether or not that save succeeds. For
                // example, GetValue("Pos", "Timeout", "30") on a Full set with no Timeout value
                // stores "30" and returns it.
                if (returnValue == null)
                {
                    if ((Definition.Access.Equals("Full")) && (defaultval != null) && SetMissingValueToDefault)
                    {
                        // SetValue takes the mutex again on the same thread. A Mutex can be
                        // re-acquired by its owning thread, and SetValue's own finally releases
                        // this nested acquisition.
                        SetValue(keypath, valuename, defaultval);
                    }
                    return defaultval;
                }

                return returnValue;
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "GetValu Exception; " + m_def.Name + ": " + e.ToString());
                // On an exception the caller still gets its default.
                return defaultval;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        //================================================================================================
        // Setters
        //================================================================================================

        // SetValue 
        public bool SetValue(string keypath, string valuename, string val)
        {
            try
            {
                InitializeAndLock();
                // Any Access other than exactly "Full" refuses the write before the document is
                // touched.
                if (!Definition.Access.Equals("Full"))
                {
                    return false;									// we're not allowed to save this thing
                }
                // Unlike the read paths, this lookup passes true, as CreateSubKey does when it
                // makes a key. A null result still ends the call with false.
                XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath, true);

                if (keynode == null) { return false; }		// can't find the key!      

                // The value is matched on its Name attribute through an XPath predicate built from
                // valuename. SelectSingleNode returns only the first match, so only that one is
                // updated.
                XmlNode valnode = keynode.SelectSingleNode("Value[@Name='" + valuename + "']");
                XmlNode newNode = null;
                string oldval = null;

                // oldval stays null for a newly created node, and that is how the rollback below
                // tells a created node from an updated one.
                if (valnode == null)
                {
                    // didn't find the value, create a new one   
                    newNode = m_store.CreateElement("Value");
                    XmlAttribute newAttrib = m_store.CreateAttribute("Name");
                    newAttrib.Value = valuename;
                    newNode.Attributes.Append(newAttrib);
                    keynode.AppendChild(newNode);
                }
                else
                {
                    // found the value node, get the old data and get the node
                    newNode = valnode;
                    oldval = GetNodeValue(newNode);
                }

                // update or add the value					
                newNode.InnerText = val;

                // save the settings
                if (Save())
                {
                    return true;								// all done!
                }
                else
                {
                    // restore memstore to previous state
                    if (oldval != null)
                    {
                        // Rolling back keeps the in-memory document in line with the file when the
                        // save fails: an existing value gets its earlier text back.
                        newNode.InnerText = oldval;				// restore the old data        
                    }
                    else
                    {
                        // A Value element that was created for this call is detached again.
                        keynode.RemoveChild(newNode);			// remove the newly added node
                    }
                    return false;
                }

            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "SetValue Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // DeleteValue
        public bool DeleteValue(string keypath, string valuename)
        {
            try
            {
                InitializeAndLock();

                // ValueExists and RemoveValue run under the lock taken here. ValueExists re-enters
                // the lock through GetValue, which the owning thread is allowed to do.
                if (ValueExists(keypath, valuename))
                {
                    return RemoveValue(keypath, valuename);
                }
                return true;										// always true if the thing does not exist			
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "DeleteValue Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // Sets a key with the subkeyname under the keypath
        public bool CreateSubKey(string keypath, string subkeyname)
        {
            try
            {
                InitializeAndLock();

                if (!Definition.Access.Equals("Full"))
                {
                    return false;
                }
                // ConfigUtil.PathCombine joins the parent path and the new name. The node returned
                // by the lookup is not used, and the result only reports whether Save wrote the
                // file.
                string newsubkeypath = ConfigUtil.PathCombine(keypath, subkeyname);

                ConfigUtil.FindKeyNode(m_store, newsubkeypath, true);
                return Save();
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "CreateSubKey Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // DeleteKey
        public bool DeleteKey(string keypath)
        {
            try
            {
                InitializeAndLock();

                if (!Definition.Access.Equals("Full"))
                {
                    return false;									// we're not allowed to save this thing
                }
                // A null or empty keypath means the root. Deleting the root removes each top-level
                // key and value but keeps the Configuration element itself.
                if (keypath == null || keypath == "")
                {
                    return DeleteAll();
                }
                else
                {
                    // A path that is already absent counts as deleted and returns true without
                    // saving.
                    if (KeyExists(keypath))
                    {
                        return RemoveKey(keypath);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "DeleteKey Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // RemoveKey
        private bool RemoveKey(string keypath)
        {
            if (!Definition.Access.Equals("Full"))
            {
                return false;									// we're not allowed to save this thing
            }
            // RemoveKey takes no lock of its own and relies on the caller holding one. It detaches
            // the key element, together with everything under it, from its parent, and then saves
            // the whole document.
            XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);

            if (keynode != null)
            {
                XmlNode parent = keynode.ParentNode;		// can't delete the root or a value node		
                parent.RemoveChild(keynode);
                return Save();
            }
            return false;
        }

        // Get all the subkeynames in the key
        public string[] GetSubKeyNames(string keypath)
        {
            try
            {
                InitializeAndLock();

                // If we're preloaded, retrieve it from our preloaded cache
                if (Preloaded && m_PreloadedSubKeyNames.ContainsKey(keypath))
                {
                    return m_PreloadedSubKeyNames[keypath];
                }

                XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);

                if (keynode == null) { return new string[0]; }		// return an empty array, key not found

                ArrayList stringList = new ArrayList();

                // Only direct Key children that have a Name attribute are listed, in document
                // order.
                XmlNodeList keynodes = keynode.SelectNodes("Key");
                for (int i = 0; i < keynodes.Count; ++i)
                {
                    XmlNode childkeynode = keynodes[i];
                    XmlAttribute nameprop = childkeynode.Attributes["Name"];

                    if (nameprop != null && nameprop.Value != null)
                    {
                        stringList.Add(nameprop.Value);
                    }
                }

                string[] keynames = new string[stringList.Count];
                stringList.CopyTo(0, keynames, 0, stringList.Count);
                return keynames;
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "GetSubKeyNames Exception; " + m_def.Name + ": " + e.ToString());
                return new string[0];		// return an empty array on exception
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // KeyExists
        public bool KeyExists(string keypath)
        {
            try
            {
                InitializeAndLock();

                // If we're preloaded, check the preloaded cache
                if (Preloaded && m_PreloadedKeyExists.ContainsKey(keypath))
                {
                    // For a preloaded set the cache holds true for each key seen at load time. A
                    // keypath missing from the cache is checked against the document below.
                    return m_PreloadedKeyExists[keypath];
                }

                return !(null == ConfigUtil.FindKeyNode(m_store, keypath));
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "KeyExists Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // ValueExists
        public bool ValueExists(string keypath, string valuename)
        {
            try
            {
                InitializeAndLock();

                // Existence is judged by GetValue returning non-null, so it uses the same cache
                // and document lookup. An empty Value element reads as "" and therefore still
                // counts as existing.
                return !(GetValue(keypath, valuename) == null);
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "ValueExists Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        /// <summary>
        /// The first call resolves m_filename from the definition's Location and loads it. Later
        /// calls reload only when SyncMultiProcess is on and ConfigSetUpdateCheck finds a change.
        /// Definition must be set before the first public call, because m_def is read here.
        /// </summary>
        protected virtual void InitializeAndLock()
        {
            LockConfigSet();

            // Preloaded sets skip the mutex in LockConfigSet, so lock(this) is what stops two
            // threads from loading at the same time. After that load, m_initialized sends the call
            // to the early return below.
            if (Preloaded)
            {
                lock (this)
                {
                    if (!m_initialized)
                    {
                        m_filename = CreateFilename(m_def.Location);				// filename includes path
                        LoadConfigSet(m_filename);
                        m_initialized = true;
                    }
                }
            }

            if (m_initialized)
            {
                if (SyncMultiProcess)
                {
                    ConfigSetUpdateCheck();
                }
                return;										// already initialized, nothing to do
            }

            // Non-preloaded sets reach this first load while holding the mutex taken above.
            m_filename = CreateFilename(m_def.Location);				// filename includes path
            LoadConfigSet(m_filename);
            m_initialized = true;
        }


        // Creates the filename from the given "location" path
        // Some derived ConfigSet types may need to override this method
        protected virtual string CreateFilename(string location)
        {
            // The qualified path produced here is used for loading, reloading and saving alike.
            return PathAccessor.Qualify(location);		// fully qualify the filename
        }


        protected virtual void ConfigSetUpdateCheck()
        {
            // check to see when the file was last modified and see if it is
            // newer than the last load, if so, then the configset has been
            // changed since we read it last, so reload it.
            DateTime nowtime = DateTime.UtcNow;
            DateTime filetime = System.IO.File.GetLastWriteTimeUtc(m_filename);
            TimeSpan difftime = nowtime.Subtract(filetime);

            // The file is reloaded when its last-write time differs from m_loadTimeStamp, or when
            // it was written less than two seconds ago in either direction. For example, if the
            // timestamps are equal but the last write was 1.5 seconds ago, it still reloads. At 5
            // seconds with equal timestamps it does not.
            if (filetime != m_loadTimeStamp
                || (Math.Abs(difftime.TotalSeconds) < 2))
            {
                LoadConfigSet(m_filename);	// configset has been updates since last load
            }
        }

        /// <summary>
        /// Replaces m_store from the given file and takes IsEncrypted and m_loadTimeStamp from what
        /// ConfigUtil.LoadFromFile reports. For a preloaded read-only set it also rebuilds all four
        /// caches. Derived classes may call it and then load another file over the result.
        /// </summary>
        protected virtual void LoadConfigSet(string filename)
        {
            bool encrypted = false;
            XmlDocument cfgdoc = ConfigUtil.LoadFromFile(filename, out m_loadTimeStamp, out encrypted, m_LogDelegate);
            // A null document means the file could not be loaded. The set then falls back to the
            // safe copy if one loads. Failing that, it keeps whatever document is already in
            // m_store from an earlier load, and failing that it uses a new empty configuration.
            if (cfgdoc == null)
            {
                IsEncrypted = false;

                // A file that exists but could not be loaded is passed to
                // SaveXmlDocumentToErrorFile before any fallback is tried.
                if (System.IO.File.Exists(filename))
                {
                    ConfigUtil.SaveXmlDocumentToErrorFile(filename, m_LogDelegate);
                }
                // Problems with the safe copy are logged only as a warning, so the remaining
                // fallback steps still run.
                try
                {
                    if (!string.IsNullOrWhiteSpace(Definition.SafeCopyLocation))
                    {
                        string location = PathAccessor.Qualify(Definition.SafeCopyLocation);
                        if (System.IO.File.Exists(location))
                        {
                            // If this second load also fails, m_store becomes null, and the empty
                            // document below replaces it.
                            cfgdoc = ConfigUtil.LoadFromFile(location, out m_loadTimeStamp, out encrypted, m_LogDelegate);
                            m_store = cfgdoc;
                        }
                    }
                }
                catch (Exception exc)
                {
                    m_EventLogger.LogEvent(EventSeverity.Warning,
                        "Configset has option 'SafeCopyLocation' could not be loaded. " + exc.ToString());
                }

                // On this path the caches are built only from a safe copy that was actually
                // loaded.
                if (Preloaded && cfgdoc != null)
                {
                    m_PreloadedKeyExists = new Dictionary<string, bool>();
                    m_PreloadedSubKeyNames = new Dictionary<string, string[]>();
                    m_PreloadedValueNames = new Dictionary<string, string[]>();
                    m_PreloadedValues = new Dictionary<string, string>();
                    DoPreloadNode(m_store.SelectSingleNode("/Configuration"), "");
                }

                if (m_store == null)
                    m_store = ConfigUtil.CreateEmptyConfigDocument();			// create an empty doc, couldn't load!
            }
            else
            {
                // Loaded from file fine
                IsEncrypted = encrypted;
                // A successful load discards any earlier document, so changes this instance has
                // not yet saved are lost on reload.
                m_store = cfgdoc;
                if (Preloaded)
                {
                    // Check that use of "preload" is legal
                    if (m_def.Access.ToLower() != "readonly")
                    {
                        // Clearing _preloaded here disables the caches and makes later calls take
                        // the mutex again.
                        m_EventLogger.LogEvent(EventSeverity.Error, "Configset has option 'preload' but is not 'readonly' - ignoring 'preload'");
                        _preloaded = false;
                    }
                    else
                    {
                        // "preload" requests maximum performance get at the expense of
                        // any updating of the config set
                        m_PreloadedKeyExists = new Dictionary<string, bool>();
                        m_PreloadedSubKeyNames = new Dictionary<string, string[]>();
                        m_PreloadedValueNames = new Dictionary<string, string[]>();
                        m_PreloadedValues = new Dictionary<string, string>();

                        // The walk starts at the Configuration element with the empty path, which
                        // the public methods use as the root keypath.
                        DoPreloadNode(m_store.SelectSingleNode("/Configuration"), "");

                        m_EventLogger.LogEvent(EventSeverity.Info, "For {0} preloaded {1} values", m_def.Name, m_PreloadedValues.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively records every key path and value under a node. For example, a root with
        /// Value A="1" and a Key Pos containing Value B="2" gives KeyExists entries for "" and
        /// "Pos", ValueNames[""] = ["A"], SubKeyNames[""] = ["Pos"], Values["A"] = "1", and
        /// Values[MakePath("Pos","B")] = "2".
        /// </summary>
        protected virtual void DoPreloadNode(XmlNode node, string nodePath)
        {
            m_PreloadedKeyExists[nodePath] = true;

            // First handle node's "values"
            XmlNodeList valueNodes = node.SelectNodes("Value");
            string[] valueNames = new string[valueNodes.Count];
            int i = 0;

            for (int v = 0; v < valueNodes.Count; ++v)
            {
                // Every Value and Key element needs a Name attribute here. Without one the lookup
                // throws, and that exception ends the load.
                string valueName = valueNodes[v].Attributes["Name"].Value;
                valueNames[i++] = valueName;
                // At the root the bare name is the cache key. Deeper levels join the key path and
                // the name with ConfigUtil.MakePath.
                string path = nodePath.Length > 0 ? ConfigUtil.MakePath(nodePath, valueName) : valueName;
                m_PreloadedValues[path] = GetNodeValue(valueNodes[v]);
            }
            // Names are stored in document order. Duplicate value names share a single entry in
            // m_PreloadedValues, and the later one wins.
            m_PreloadedValueNames[nodePath] = valueNames;

            {
                // Now handle node's sub-keys
                XmlNodeList subKeyNodes = node.SelectNodes("Key");
                string[] subKeyNames = new string[subKeyNodes.Count];
                i = 0;

                foreach (XmlNode subKeyNode in subKeyNodes)
                {
                    string subKeyName = subKeyNode.Attributes["Name"].Value;
                    subKeyNames[i++] = subKeyName;
                    string path = nodePath.Length > 0 ? ConfigUtil.MakePath(nodePath, subKeyName) : subKeyName;
                    DoPreloadNode(subKeyNode, path);
                }

                m_PreloadedSubKeyNames[nodePath] = subKeyNames;
            }
        }

        // Saves the configset to the default
        protected virtual bool Save()
        {
            // Only a Full set saves, and it always writes the entire document rather than just the
            // changed part.
            if (!Definition.Access.Equals("Full"))
            {
                return false;									// we're not allowed to save this thing
            }

            // Look for an 'EncryptOnSave' attribute - certain configsets always need to be encrypted
            string encrypt = null;
            // The marker is read through the internal accessor because Save runs inside a lock
            // that is already held. The public GetKeyAttributeValue would run InitializeAndLock
            // again, which can reload the file over the unsaved change.
            InternalGetKeyAttributeValue("", "EncryptOnSave", out encrypt);
            bool EncryptOnSave = false;
            if ((encrypt != null) && (encrypt.ToLower() == "true"))
                EncryptOnSave = true;

            bool success;
            // The file is written encrypted when it was loaded encrypted, or when the root carries
            // EncryptOnSave set to "true" in any letter case. Setting the attribute on the root
            // first means that later saves keep encrypting.
            if (EncryptOnSave || IsEncrypted)
            {
                // xml encryption
                bool encrypted = false;
                ConfigUtil.SetAttributeValueOnKey(m_store, "", "EncryptOnSave", "true");    // Set this attribute so after we encrypt it we remember to encrypt it!
                success = ConfigUtil.SaveToFile(m_store, m_filename, m_xmlWriterSettings, m_LogDelegate, out encrypted, "encrypt", "p1=" + ConfigUtil.Generate());
                // IsEncrypted is taken from what the encrypted save reports.
                IsEncrypted = encrypted;
            }
            else
            {
                // regular way
                success = ConfigUtil.SaveToFile(m_store, m_filename, m_xmlWriterSettings, m_LogDelegate);
            }

            if (success)
            {
                // Recording the new write time stops ConfigSetUpdateCheck from treating this
                // instance's own save as a change by another process, apart from the two-second
                // window.
                m_loadTimeStamp = System.IO.File.GetLastWriteTimeUtc(m_filename);
            }
            return success;
        }

        /// <summary>
        /// Derived classes can override these to fix an option regardless of the definition, as
        /// SyncedXmlDocConfigSet does for SyncMultiProcess.
        /// </summary>
        protected virtual bool SyncMultiProcess { get { return _syncMultiProcess; } }
        protected virtual bool SetMissingValueToDefault { get { return _setMissingValuesToDefault; } }
        protected virtual bool Preloaded { get { return _preloaded; } }

        /// <summary>
        /// Returns the text content, or the inner markup when there is no text. For example,
        /// &lt;Value Name="x"&gt;&lt;Item/&gt;&lt;/Value&gt; has empty InnerText and yields
        /// "&lt;Item /&gt;", while an empty element yields "".
        /// </summary>
        private string GetNodeValue(XmlNode valueNode)
        {
            return string.IsNullOrEmpty(valueNode.InnerText) ?
                valueNode.InnerXml :						// use special method
                valueNode.InnerText;						// no elements in inner text
        }

        // RemoveValue
        private bool RemoveValue(string keypath, string element)
        {
            if (!Definition.Access.Equals("Full"))
            {
                return false;									// we're not allowed to save this thing
            }
            XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);

            if (keynode == null) { return false; }		// can't find the key!

            // Every Value with that name is removed, so duplicates go together. The file is saved
            // even when nothing matched.
            XmlNodeList valnodes = keynode.SelectNodes("Value[@Name='" + element + "']"); // XPath query
            if (valnodes != null && valnodes.Count > 0)
            {
                for (int i = 0; i < valnodes.Count; i++)
                {
                    keynode.RemoveChild(valnodes[i]);
                }
            }

            return Save();
        }


        // Deletes all keys and values from the store
        private bool DeleteAll()
        {
            if (!Definition.Access.Equals("Full"))
            {
                return false;									// we're not allowed to save this thing
            }
            bool success = true;

            // GetSubKeyNames and GetValueNames re-enter the lock on the same thread. Each removal
            // saves the file, so a root with three keys and two values is written five times. A
            // failure does not stop the loop, but it makes the result false.
            string[] subkeynames = GetSubKeyNames("");
            for (int i = 0; i < subkeynames.Length; ++i)
            {
                success &= RemoveKey(subkeynames[i]);
            }
            string[] valuenames = GetValueNames("");
            for (int i = 0; i < valuenames.Length; ++i)
            {
                success &= RemoveValue("", valuenames[i]);
            }

            return success;
        }

        /// <summary>
        /// Preloaded sets never took the mutex, so there is nothing to release. ReleaseMutex throws
        /// when this thread does not own the mutex, and that exception is logged rather than
        /// allowed to replace the calling method's result.
        /// </summary>
        private void UnlockConfigSet()
        {
            if (Preloaded) { return; }					// doesn't use configsetmutex if preloaded

            try
            {
                ConfigSetMutex.ReleaseMutex();
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Failed to release mutex; " + m_def.Name + ": " + e.ToString());
            }
        }

        /// <summary>
        /// AbandonedMutexException still hands ownership of the mutex to this thread, so it is only
        /// logged and the call continues. Any other failure is logged and rethrown to the public
        /// method's catch, and that method's finally then attempts the release.
        /// </summary>
        private void LockConfigSet()
        {
            if (Preloaded) { return; }					// doesn't use configsetmutex if preloaded

            try
            {
                ConfigSetMutex.WaitOne();
            }
            catch (System.Threading.AbandonedMutexException e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Abandoned Mutex detected; " + m_def.Name + ": " + e.ToString());
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Exception thrown by ConfigSetMutex.WaitOne; " + m_def.Name + ": " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// With SyncMultiProcess the mutex is named after the definition, so every process and
        /// instance using the same set name shares it. Otherwise each instance gets its own unnamed
        /// mutex, which only orders the threads using this object. The second null check under
        /// lock(this) ensures the mutex is created once. If construction throws, the error is
        /// logged and null is returned, so the next access tries again.
        /// </summary>
        private System.Threading.Mutex ConfigSetMutex
        {
            get
            {
                if (_theMutex != null) return _theMutex;

                // ensure only 1 mutex created
                lock (this)
                {
                    if (_theMutex == null)
                    {
                        string mutexname = null;
                        if (SyncMultiProcess)
                        {
                            mutexname = m_def.Name + ".mutex";
                        }
                        try
                        {
                            if (mutexname != null)
                            {
                                _theMutex = new System.Threading.Mutex(false, mutexname);
                            }
                            else
                            {
                                _theMutex = new System.Threading.Mutex();
                            }
                        }
                        catch (Exception e)
                        {
                            m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Exception creating Mutex for configset " + m_def.Name + ": " + e.ToString());
                        }
                    }
                    return _theMutex;
                }
            }
        }

        /// <summary>
        /// Returns false, with attributeValue null, when the key or the attribute is missing or
        /// when an error occurs.
        /// </summary>
        public bool GetKeyAttributeValue(string keypath, string attributeName, out string attributeValue)
        {
            attributeValue = null;

            try
            {
                InitializeAndLock();

                return InternalGetKeyAttributeValue(keypath, attributeName, out attributeValue);
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "GetKeyAttributeValue Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        protected bool InternalGetKeyAttributeValue(string keypath, string attributeName, out string attributeValue)
        {
            bool returnValue = false;
            attributeValue = null;

            XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);
            if (keynode != null)
            {
                XmlAttribute attribute = keynode.Attributes[attributeName];
                if (attribute != null)
                {
                    returnValue = true;
                    attributeValue = attribute.Value;
                }
            }
            // The pseudo attribute name "<encrypted>" is answered from IsEncrypted as "true" or
            // "false" with a true result, overriding any lookup above.
            if (attributeName == "<encrypted>")
            {
                returnValue = true;
                attributeValue = IsEncrypted ? "true" : "false";
            }
            return returnValue;
        }

        /// <summary>
        /// Expects the caller to hold the lock, because it does not call InitializeAndLock itself.
        /// A cache hit on a preloaded set skips the document. Otherwise the first Value with the
        /// matching Name is read through GetNodeValue, and null signals a missing key or value.
        /// </summary>
        public string InternalGetValue(string keypath, string valuename)
        {
            // If we're preloaded, pull it from the preloaded cache
            if (Preloaded)
            {
                string pathname = ConfigUtil.MakePath(keypath, valuename);
                if (m_PreloadedValues.ContainsKey(pathname))
                {
                    return m_PreloadedValues[pathname];
                }
            }
            XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);

            if (keynode == null) { return null; }

            XmlNode valnode = keynode.SelectSingleNode("Value[@Name='" + valuename + "']");

            if (valnode == null) { return null; }

            string nodevalue = GetNodeValue(valnode);
            return nodevalue;
        }

        // Gets key attributes
        public Dictionary<string, string> GetKeyAttributes(string keypath)
        {
            Dictionary<string, string> attributeValues = null;
            try
            {
                InitializeAndLock();

                // A missing key, or one with no attributes besides Name, yields an empty
                // dictionary. Null is returned only after an exception.
                attributeValues = new Dictionary<string, string>();

                XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);
                if (keynode != null)
                {
                    foreach (XmlAttribute attribute in keynode.Attributes)
                    {
                        attributeValues.Add(attribute.Name, attribute.Value);   
                    }

                    // Name identifies the key itself, so it is left out of the result.
                    attributeValues.Remove("Name");
                }
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow,
                    "GetKeyAttributes Exception; " + m_def.Name + ": " + e.ToString());
                return null;
            }
            finally
            {
                UnlockConfigSet();
            }

            return attributeValues;
        }

        // KeyAttributeExists
        public bool KeyAttributeExists(string keypath, string attributeName)
        {
            // Only real XML attributes are checked here, so "<encrypted>" is not reported unless
            // it exists literally.
            try
            {
                InitializeAndLock();

                bool returnValue = false;

                XmlNode keynode = ConfigUtil.FindKeyNode(m_store, keypath);
                if (keynode != null)
                {
                    XmlAttribute attribute = keynode.Attributes[attributeName];
                    if (attribute != null)
                    {
                        returnValue = true;
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "KeyAttributeExists Exception; " + m_def.Name + ": " + e.ToString());
                return false;
            }
            finally
            {
                UnlockConfigSet();
            }
        }

        // internal fields
        protected XmlDocument m_store;						// backing store
        protected ConfigSetDef m_def;						// configset definition
        protected bool m_initialized;						// flag that the configset has been initialized
        protected ILogEvent m_EventLogger;				// logger for logging errors/info
        /// <summary>
        /// Set by each load and by each successful save, and compared with the file's last-write
        /// time by ConfigSetUpdateCheck.
        /// </summary>
        protected DateTime m_loadTimeStamp;					// keep track of when we load the config set file
        /// <summary>
        /// Holds the qualified path from CreateFilename. A derived class may point it at another
        /// file before loading.
        /// </summary>
        protected string m_filename;						// file name, store it for reference
        /// <summary>
        /// Created lazily by ConfigSetMutex and never taken for preloaded sets.
        /// </summary>
        protected System.Threading.Mutex _theMutex;		// mutex for multi-process shared configset access
        protected bool _syncMultiProcess = false;
        protected bool _setMissingValuesToDefault = true;
        protected XmlWriterSettings m_xmlWriterSettings;
        protected Action<EventSeverity, string> m_LogDelegate;
        protected bool _preloaded = false;
        /// <summary>
        /// True when the current document was loaded from, or last saved as, an encrypted file.
        /// While it is set, Save keeps encrypting.
        /// </summary>
        protected bool IsEncrypted { get; set; }

        // Used if m_PreLoaded is true
        protected Dictionary<string, string[]> m_PreloadedValueNames;
        /// <summary>
        /// These caches are filled by DoPreloadNode and replaced as a whole on each load of a
        /// preloaded set. They are keyed by keypath, except m_PreloadedValues, which is keyed by
        /// the keypath joined with the value name.
        /// </summary>
        protected Dictionary<string, string[]> m_PreloadedSubKeyNames;
        protected Dictionary<string, bool> m_PreloadedKeyExists;
        protected Dictionary<string, string> m_PreloadedValues;
    }
}
