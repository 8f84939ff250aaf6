/*
 * Presents a folder tree of XML files as one hierarchical store of keys and values. A file's path
 * relative to the configset folder, without ".xml", is the leading part of a keypath, and nested
 * Key elements inside that file supply the rest. The Definition must be assigned before anything
 * else, because it fixes the folder, the options and the folder watcher. Each key, value and
 * command method takes a per-instance mutex and calls Initialize to rescan the folder if watcher
 * events are pending. It then finds the owning document with FindXmlDocument and walks its Key
 * elements with FindKeyNode. Writes save the whole file at once unless a SuspendAutoSave command
 * is active; then changed documents are queued until ResumeAutoSave, and the suspending thread
 * keeps the mutex throughout.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// This class implements IConfigSet for configuration information stored as XML in a file.
    /// If the ConfigSetDefinition has a FILESFOLDER option, it will read each file in that folder
    /// and/or its subfolders as a separate document and allow access to all the files as if they
    /// were a single XML and that access cans also create new files. This means that all keys within
    /// a configset must have unique paths. 
    /// </summary>
    /// <remarks>
    /// For no FILESFOLDER option:
    /// Throughout this class the fully qualified folder path name ends in a backslash ('\') but
    /// the fully qualified config set ley name does not start or end in a backslash.
    /// </remarks>
    public class MultiplexedXmlConfigSet : IConfigSet, IConfigSetReader, IConfigSetWriter, IConfigSetDefinable, IConfigSetKeyAttributeReader, IDisposable, IConfigSetCommandTarget
    {
        // The path for Xml config set files must end in a backslash.
        private string _folder;
        /// <summary>
        /// Reports only file and directory creates, deletes and renames; writes to the content of
        /// an existing file are caught instead by the write-time comparison in RefreshXmlDocument.
        /// </summary>
        private FileSystemWatcher _watcher;

        /// <summary>
        /// Used by every DoSave: output is UTF-16, indented with tabs, writes newline characters in
        /// text as character entities, and closes the underlying stream when the writer closes.
        /// </summary>
        protected XmlWriterSettings m_xmlWriterSettings;
        /// <summary>
        /// Created lazily by ConfigSetMutex. The key, value and command methods wait on it and
        /// release it, and a thread that suspends auto-save keeps one extra acquisition until the
        /// matching resume.
        /// </summary>
        protected Mutex _theMutex;
        /// <summary>
        /// Depth of nested SuspendAutoSave commands; only the step from 0 to 1 takes the extra
        /// mutex hold, and only the step from 1 back to 0 flushes and releases it.
        /// </summary>
        protected int _autoSaveSuspendedCount;

        /// <summary>
        /// Adapts LogMessage to the (severity, message) argument order that the ConfigUtil load and
        /// save helpers call back with.
        /// </summary>
        protected Action<EventSeverity, string> m_LogDelegate;

        public MultiplexedXmlConfigSet()
        {
            // Only sets up writer settings and the log adapter; no file or folder is touched until
            // Definition is assigned.
            m_xmlWriterSettings = new XmlWriterSettings();
            m_xmlWriterSettings.CloseOutput = true;
            m_xmlWriterSettings.Indent = true;
            m_xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
            m_xmlWriterSettings.Encoding = System.Text.Encoding.Unicode;
            m_xmlWriterSettings.IndentChars = "\t";
            m_xmlWriterSettings.NewLineHandling = NewLineHandling.Entitize;

            m_LogDelegate = ( (sev, msg) => { LogMessage(msg, sev); } );
       }


        private void UnLockConfigSet()
        {
            try
            {
                // Releases one acquisition. Mutex.ReleaseMutex throws when the calling thread does
                // not own the mutex; that error is logged rather than propagated, so the finally
                // blocks that call this never raise.
                ConfigSetMutex.ReleaseMutex();
                return;
            }
            catch (Exception x)
            {
                LogErr("Exception releasing configset mutex (" + _definition.Name + "): " + x.ToString());
            }
        }

        private void LockConfigSet()
        {
            try
            {
                // A Mutex is recursive for its owning thread, so a thread that already holds it
                // (for example after suspending auto-save) passes straight through and must
                // release once per wait.
                ConfigSetMutex.WaitOne();
                return;
            }
            catch (AbandonedMutexException x)
            {
                // When WaitOne throws AbandonedMutexException, the calling thread has still
                // acquired the mutex, so returning normally leaves it owned and the caller's later
                // UnLockConfigSet balances the count.
                LogErr("Abandoned Mutex detected; " + _definition.Name + ": " + x.ToString());
                // NO, DO NOT THROW. Somehow, exiting from this method should allow the locker to
                // continue, unless the locker is a finalizer procedure from another configset
                // which is trying to save its final changes. finally{} times out in finalizers.
                return; // let the locker proceed
            }
            catch (Exception x)
            {
                LogErr("Exception thrown by ConfigSetMutex.WaitOne; " + _definition.Name + ": " + x.ToString());
                // Any other failure is logged and rethrown; the public caller's catch logs it
                // again, and its finally still runs UnLockConfigSet, whose release error is logged
                // as well.
                throw x;
            }
        }

        /// <summary>
        /// A subclass that returns true gets a system-wide mutex named after the configset, so
        /// processes that use the same definition name serialize on it; false gives a mutex private
        /// to this instance.
        /// </summary>
        protected virtual bool SyncMultiProcess { get { return false; } }

        /// <summary>
        /// The base value comes from the DoNotSetDefaults option read in the Definition setter;
        /// subclasses may override it.
        /// </summary>
        protected virtual bool SetMissingValueToDefault { get { return _setMissingValuesToDefault; } }

        private Mutex ConfigSetMutex
        {
            get
            {
                // Double-checked creation: this unlocked test skips lock(this) once the mutex
                // exists, and the repeated test inside the lock stops two threads from each
                // creating one.
                if (_theMutex != null)
                {
                    return _theMutex;
                }
                lock (this)
                {
                    if (_theMutex != null)
                    {
                        return _theMutex;
                    }
                    string mutexName = null;
                    if (SyncMultiProcess)
                    {
                        // For a definition named "Stores" the shared mutex is called
                        // "Stores.mutex".
                        mutexName = _definition.Name + ".mutex";
                    }
                    try
                    {
                        if (mutexName != null)
                        {
                            _theMutex = new Mutex(false, mutexName);
                        }
                        else
                        {
                            _theMutex = new Mutex();
                        }
                    }
                    catch (Exception x)
                    {
                        // On failure the error is logged and null is returned, so the caller's
                        // WaitOne or ReleaseMutex fails and is handled there.
                        LogErr("Exception creating Mutex for configset " + _definition.Name + ": " + x.ToString());
                    }
                    return _theMutex;
                }
            }
        }

        /// <summary>
        /// Return the names of subkeys at a keypath
        /// </summary>
        /// <param name="keypath">the top of the search; no preceding backslash or empty represents
        /// the configset root</param>
        /// <returns>null on error or an array which may be empty</returns>
        public string[] GetSubKeyNames(string keypath)
        {
            // Stays null only when locking or the lookup throws; a key with no children yields an
            // empty array instead.
            string[] subkeyNames = null;
            try
            {
                LockConfigSet();
                subkeyNames = InternalGetSubKeyNames(keypath);
            }
            catch (Exception x)
            {
                LogErr("Exception getting subkey names from " + keypath + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return subkeyNames;
        }

        private string[] InternalGetSubKeyNames(string keypath)
        {
            Initialize();
            List<string> subkeyNames = new List<string>();
            // Null, empty and a lone backslash all mean the configset root; it is passed on as
            // null so AddSubKeyNames takes its root branch.
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                keypath = null;
            }
          
            // The keys are copied to an array first because AddSubKeyNames can reach
            // FindXmlDocument, which assigns into _xmlDocs and would disturb a live enumeration of
            // its key collection.
            Dictionary<string, XmlDocument>.KeyCollection keysc = _xmlDocs.Keys;
            string[] docKeys = new string[keysc.Count];
            keysc.CopyTo(docKeys, 0);
            // Every document contributes to one shared list, and the Contains checks keep each
            // name once; documents "store\pos" and "store\kiosk" both give the root name "store",
            // which is listed only once.
            foreach (string dockey in docKeys)
            {
                AddSubKeyNames(dockey, keypath, subkeyNames);
            }
            string[] names = new string[subkeyNames.Count];
            subkeyNames.CopyTo(names);
            return names;
        }

        private string GetTopFolderName(string path, ref string remainder)
        {
            string ret;
            // Splits at the first backslash: "store\pos\a" returns "store" with remainder "pos\a",
            // while "global" returns "global" with remainder null.
            int pos = path.IndexOf('\\');
            if (pos < 0)
            {
                remainder = null;
                ret = path;
            }
            else
            {
                remainder = path.Substring(pos + 1);
                ret = path.Substring(0, pos);
            }
            return ret;
        }

        /// <summary>
        /// Determine the immediate subkeys in the XmlDoc for a keypath, where the
        /// keypath is independent of the location of the subkeys. If they are subkeys, add
        /// their names to the list
        /// </summary>
        /// <param name="dockey">The relative path of an XmlDoc</param>
        /// <param name="keypath">The hierarchical name of a key</param>
        /// <param name="subkeyNames">List of relative subkey names</param>
        private void AddSubKeyNames(string dockey, string keypath, List<string> subkeyNames)
        {
            string remainder = null;
            // At the root each document's first path segment is a subkey, so documents "store\pos"
            // and "global" add "store" and "global".
            if (keypath == null) // querying configset root keys; dockey is part of them
            {
                string topFolderName = GetTopFolderName(dockey, ref remainder);
                if (!subkeyNames.Contains(topFolderName))
                {
                    subkeyNames.Add(topFolderName);
                }
            }
            else if (keypath == dockey || (keypath + "\\").StartsWith(dockey + "\\")) // dockey is under keypath; keypath might be under dockey
            {
                // pick off the children of keypath from the related dockey given
                string root = null;
                // Here keypath is the document itself or lies inside it; the added trailing
                // backslashes stop "store\posx" from matching document "store\pos".
                // FindXmlDocument picks the nearest enclosing document, so several dockeys can
                // resolve to the same one, and the Contains checks absorb the repeats.
                XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
                if (doc != null)// suppress annoying error message
                {
                    GetKeysFromXMLDoc(root, remainder, subkeyNames);
                }
            }
            else if(dockey.StartsWith(keypath + "\\")) // keypath is under dockey
            {
                // Here the document lies below keypath: keypath "store" with dockey
                // "store\pos\lane" gives subpath "pos\lane", which adds "pos".
                string subpath = dockey.Substring(keypath.Length + 1);
                string topFolderName = GetTopFolderName(subpath, ref remainder);
                if (!subkeyNames.Contains(topFolderName))
                {
                    subkeyNames.Add(topFolderName);
                }

            }
            // else irrelevant; nothing to do
        }

        private void GetKeysFromXMLDoc(string docpath, string keypath, List<string> subkeyNames)
        {
            // docpath always comes back from FindXmlDocument, so the entry is present and has
            // already been loaded.
            XmlDocument doc = _xmlDocs[docpath];
            if (doc == null) { return; } // nothing to get
            XmlNode keyNode = FindKeyNode(doc, keypath);
            if (keyNode == null) { return; } // don't try to get subkeys of nonexistent keys
            // Only direct Key children are listed, not deeper descendants; children that have no
            // Name attribute are skipped.
            XmlNodeList keyNodes = keyNode.SelectNodes("Key");
            for (int i = 0; i < keyNodes.Count; i++)
            {
                XmlNode keynode = keyNodes[i];
                XmlAttribute nameattr = keynode.Attributes["Name"];
                if (nameattr != null && nameattr.Value != null && !subkeyNames.Contains(nameattr.Value))
                {
                    subkeyNames.Add(nameattr.Value);
                }
            }
        }

        public string GetValue(string keypath, string valuename, string defaultdata)
        {
            string data = null;
            try
            {
                LockConfigSet();
                data = InternalGetValue(keypath, valuename, defaultdata);
            }
            catch (Exception x)
            {
                LogErr("Exception getting value " + valuename + " from " + keypath + "; " + x.ToString());
                // Any exception gives back the default, so the caller sees the same result for a
                // failure as for a missing value.
                data = defaultdata;
            }
            finally
            {
                UnLockConfigSet();
            }
            return data;
        }

        private string InternalGetValue(string keypath, string valuename, string defaultdata)
        {
            Initialize();
            string result = InternalGetValue(keypath, valuename);
            if (result == null)
            {
                // The default is written back only with Full access and when the DoNotSetDefaults
                // option is absent. InternalSetValue returns false when the key element does not
                // exist, so a default is stored only under an existing key. Either way the default
                // is returned.
                if (Definition.Access.Equals("Full")
                     && SetMissingValueToDefault)
                {
                    InternalSetValue(keypath, valuename, defaultdata);
                }
                return defaultdata;
            }
            return result;
        }
        
        /// <summary>
        /// Return data in a specific value name at a keypath
        /// </summary>
        /// <param name="keypath">The path to a key from the configset root</param>
        /// <param name="valuename">The name of the value whose data to recover</param>
        /// <returns>value data string or null if the value name doesn't exist at the keypath</returns>
        public string GetValue(string keypath, string valuename)
        {
            string data = null;
            try
            {
                LockConfigSet();
                data = InternalGetValue(keypath, valuename);
            }
            catch (Exception x)
            {
                LogErr("Exception getting value " + valuename + " from " + keypath + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return data;
        }

        private string InternalGetValue(string keypath, string valuename)
        {
            Initialize();
            // Root-level paths name no document, and values live only inside a document's Key
            // elements.
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                return null;
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
            if (doc == null)
            {
                return null;
            }
            XmlNode node = FindKeyNode(doc, remainder);
            if (node == null)
            {
                return null;
            }
            // When several Value elements share the name, the first in document order wins.
            XmlNodeList nodesWithValueName = node.SelectNodes("Value[@Name='" + valuename + "']");
            if (nodesWithValueName.Count == 0)
            {
                return null;
            }
            XmlNode valueNode = nodesWithValueName[0];
            // An element with no text returns "" rather than null, so ValueExists treats it as
            // present.
            return valueNode.InnerText;
        }

        /// <summary>
        /// Get the value names for a range of values at a keypath
        /// names beginning with a dot are part of reserved names
        /// </summary>
        /// <param name="keypath">The path to a key from the configset root</param>
        /// <returns>array of value names at the keypath, which may be empty, or null on error</returns>
        public string[] GetValueNames(string keypath)
        {
            // Remains null only if the lookup throws; root paths and missing keys give an empty
            // array.
            string[] names = null;
            LockConfigSet();
            try
            {
                names = InternalGetValueNames(keypath);
            }
            catch (Exception x)
            {
                LogErr("Exception getting value names from " + keypath + "; " + x.ToString());
            }
            UnLockConfigSet();
            return names;
        }

        private string[] InternalGetValueNames(string keypath)
        {
            Initialize();
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                return new string[0];
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
            if (doc == null)
            {
                return new string[0];
            }
            XmlNode node = FindKeyNode(doc, remainder);
            if (node == null)
            {
                return new string[0];
            }
            // Names are kept in document order, and unlike subkey names they are not
            // de-duplicated.
            List<string> valueNames = new List<string>();
            XmlNodeList nodesForValueNames = node.SelectNodes("Value");
            for (int i = 0; i < nodesForValueNames.Count; i++)
            {
                XmlNode valueNode = nodesForValueNames[i];
                XmlAttribute nameAttr = valueNode.Attributes["Name"];
                if (nameAttr != null && nameAttr.Value != null) 
                {
                    valueNames.Add(nameAttr.Value);
                }
            }
            string[] names = new string[valueNames.Count];
            valueNames.CopyTo(0, names, 0, valueNames.Count);
            return names;
        }

        /// <summary>
        /// Determine if a key is present in the configset
        /// </summary>
        /// <param name="keypath">The path to a key from the configset root</param>
        /// <returns>Always true at the top level (null or empty keypath)</returns>
        public bool KeyExists(string keypath)
        {
            bool exists = false;
            try
            {
                LockConfigSet();
                exists = InternalKeyExists(keypath);
            }
            catch (Exception x)
            {
                LogErr("Exception getting key existence: " + keypath + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return exists;
        }

        private bool InternalKeyExists(string keypath)
        {
            Initialize();
            // Only null or empty counts as the root here; a lone backslash is passed on to
            // FindXmlDocument.
            if (string.IsNullOrEmpty(keypath))
            {
                return true;
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root); 
            if (doc == null) { return false; }
            // An empty remainder means keypath names a file exactly, such as "store\pos"; such a
            // path exists even when the file holds no Key elements.
            if (remainder == null || remainder.Length == 0 || remainder.Equals("\\"))
            {
                return true;
            }
            XmlNode node = FindKeyNode(doc, remainder);
            return (node != null);
        }

        public bool ValueExists(string keypath, string valuename)
        {
            bool exists = false;
            try
            {
                LockConfigSet();
                exists = InternalValueExists(keypath, valuename);
            }
            catch (Exception x)
            {
                LogErr("Exception getting value existence: value=" + valuename + " key=" + keypath + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return exists;
        }

        private bool InternalValueExists(string keypath, string valuename)
        {
            Initialize();
            // Goes through the public GetValue, which waits on the mutex again; because the
            // calling thread already owns it, the nested wait succeeds and its release is
            // balanced.
            string data = GetValue(keypath, valuename);
            return (data != null);
        }

        public bool CreateSubKey(string keypath, string subkeyname)
        {
            bool success = false;
            try
            {
                LockConfigSet();
                success = InternalCreateSubKey(keypath, subkeyname);
            }
            catch (Exception x)
            {
                LogErr("Exception creating subkey: subkey=" + subkeyname + " parentkey=" + keypath + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return success;
        }


        private bool InternalCreateSubKey(string keypath, string subkeyname)
        {
            Initialize();
            // New keys can only go inside a document, so the root is refused; a new file cannot be
            // created this way.
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                LogErr("CreateSubKey not valid at top level; subkey=" + subkeyname + " not created");
                return false;
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
            if (doc == null)
            {
                return false;
            }
            // The new key's path inside the document; FindKeyNode with create set then appends
            // every missing Key element along it, so intermediate keys appear as well.
            string newpath = ConfigUtil.PathCombine(remainder, subkeyname);
            XmlNode node = FindKeyNode(doc, newpath, true);
            bool success = (node != null);
            // Starts true so that a missing node makes the result false through success alone,
            // without an attempt to save.
            bool saved = true;
            if (success)
            {
                saved = Save(doc, root);
            }
            return (success && saved);
        }

        public bool DeleteKey(string keypath)
        {
            bool success = false;
            try
            {
                LockConfigSet();
                success = InternalDeleteKey(keypath);
            }
            catch (Exception x)
            {
                LogErr("Exception deleting key: key=" + keypath + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return success;
        }


        private bool InternalDeleteKey(string keypath)
        {
            Initialize();
            // Without Full access nothing is removed and false comes back, with no log entry.
            if (!Definition.Access.Equals("Full"))
            {
                return false;
            }
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                LogErr("DeleteKey not valid at top level; keypath=" + keypath + " not removed");
                return false;
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
            if (doc == null)
            {
                return false;
            }
            // A whole file cannot be deleted here; only Key elements inside a file can.
            if (remainder == null || remainder.Length == 0 || remainder.Equals("\\"))
            {
                LogErr("DeleteKey not valid at Xml file level; keypath=" + keypath + " not removed");
                return false;
            }
            XmlNode node = FindKeyNode(doc, remainder);
            if (node != null)
            {
                XmlNode parentNode = node.ParentNode;
                // Removing the element also drops its Value and nested Key children; Save then
                // writes the file or, while auto-save is suspended, queues it.
                parentNode.RemoveChild(node);
                return Save(doc, root);
            }
            return false;
        }

        public bool DeleteValue(string keypath, string valuename)
        {
            bool success = false;
            try
            {
                LockConfigSet();
                success = InternalDeleteValue(keypath, valuename);
            }
            catch (Exception x)
            {
                LogErr("Exception deleting value: key=" + keypath + " value=" + valuename + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }

            return success;
        }


        private bool InternalDeleteValue(string keypath, string valuename)
        {
            Initialize();
            if (!Definition.Access.Equals("Full"))
            {
                return false;
            }
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                LogErr("DeleteValue not valid at top level; keypath=" + keypath + " value=" + valuename + " not removed");
                return false;
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root); 
            if (doc == null)
            {
                return false;
            }
            XmlNode node = FindKeyNode(doc, remainder);
            if (node == null)
            {
                return false;
            }
            // Removes every Value element with the name, and the file is saved even when none
            // matched, so the result is the save outcome.
            XmlNodeList valueNodes = node.SelectNodes("Value[@Name='" + valuename + "']");
            for (int i = 0; i < valueNodes.Count; i++)
            {
                node.RemoveChild(valueNodes[i]);
            }
            return Save(doc, root);
        }

        public bool SetValue(string keypath, string valuename, string data)
        {
            bool success = false;
            try
            {
                LockConfigSet();
                success = InternalSetValue(keypath, valuename, data);
            }
            catch (Exception x)
            {
                LogErr("Exception setting value: key=" + keypath + " value=" + valuename + " data=" + data + "; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return success;
        }

        private bool InternalSetValue(string keypath, string valuename, string data)
        {
            Initialize();
            if (!Definition.Access.Equals("Full"))
            {
                return false;
            }
            if (keypath == null || keypath.Length == 0 || keypath.Equals("\\"))
            {
                LogErr("SetValue not valid at top level; keypath=" + keypath + " value=" + valuename + " not set");
                return false;
            }
            string remainder = null;
            string root = null;
            XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root); 
            if (doc == null)
            {
                return false;
            }
            // The key element must already exist; SetValue does not create keys, and CreateSubKey
            // is the way to add them.
            XmlNode node = FindKeyNode(doc, remainder);
            if (node == null)
            {
                return false;
            }
            XmlNodeList valueNodes = node.SelectNodes("Value[@Name='" + valuename + "']");
            XmlNode valueNode = null;
            if (valueNodes.Count == 0)
            {
                // A missing value gets a new Value element with a Name attribute, appended as the
                // last child of the key.
                valueNode = doc.CreateElement("Value");
                XmlAttribute attrib = doc.CreateAttribute("Name");
                attrib.Value = valuename;
                valueNode.Attributes.Append(attrib);
                node.AppendChild(valueNode);
            }
            else
            {
                valueNode = valueNodes[0];
            }
            string olddata = valueNode.InnerText;
            valueNode.InnerText = data;
            bool saved = Save(doc, root);
            if (saved)
            {
                return true;
            }
            // If the save fails, the earlier text is put back so the cached document does not show
            // data the file lacks.
            valueNode.InnerText = olddata;
            return false;
        }

        private ConfigSetDef _definition;

        public ConfigSetDef Definition
        { 
            get
            {
                return _definition;
            }
            
            set
            {
                // A second assignment throws, so the folder, the watcher and the options are fixed
                // once per instance.
                if (_definition != null)
                {
                    throw new Exception("Definition set on configset a second time: old=" + _definition.Name
                                        + " new=" + value.Name);
                }
                _definition = value;
                _folder = PathAccessor.Qualify(_definition.Location);
                // The qualified location always gets a trailing backslash; the relative-name
                // arithmetic in Initialize and every Path.Combine depend on it.
                if (!_folder.EndsWith("\\"))
                {
                    _folder += "\\";
                }
                CheckCreateFolder();
                CheckSetupFolderWatcher();
                // Missing values get their defaults written back unless the Options text contains
                // "donotsetdefaults" in any letter case.
                _setMissingValuesToDefault = (_definition.Options == null
                                              || !_definition.Options.ToLower().Contains("donotsetdefaults"));
            }
        }


        // here with this object locked
        // Must call this before any key or value operations
        // (it's ok to do Definition before this but not really necessary)
        private bool _initialized;
        /// <summary>
        /// Count of watcher events not yet acted on; FolderChanged raises it and Initialize
        /// subtracts what it used, both under lock(this).
        /// </summary>
        private int _updatesRequired;
        /// <summary>
        /// Keyed by file path relative to _folder without ".xml", for example "store\pos"; a null
        /// value marks a file that is known but not yet loaded.
        /// </summary>
        private Dictionary<string, XmlDocument> _xmlDocs = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// The write time recorded at load or save; RefreshXmlDocument compares the file's current
        /// write time with it.
        /// </summary>
        private Dictionary<string, DateTime> _timeStamps = new Dictionary<string, DateTime>();
        /// <summary>
        /// Whether each file was encrypted when loaded or last saved; DoSave keeps an encrypted
        /// file encrypted.
        /// </summary>
        private Dictionary<string, bool> _isEncrypted = new Dictionary<string, bool>();
        /// <summary>
        /// Overwritten from Options when Definition is assigned.
        /// </summary>
        protected bool _setMissingValuesToDefault = true;

        private void Initialize()
        {
            // This call is the only one that can occur outside the mutex
            // so that get saves have a way to communicate back to the object's mutex
            int updatesPending = 0;
            lock (this)
            {
                // While auto-save is suspended, pending events are not taken up, so cached
                // documents with queued edits are not thrown away before the resume.
                if (!AutoSaveSuspended)
                {
                    updatesPending = _updatesRequired;
                }
            }
            do
            {
                if (_initialized && updatesPending == 0)
                {
                    return; // no updates pending
                }
                if (_initialized && updatesPending > 0)
                {
                    // A watcher event does not say which file changed, so all loaded documents and
                    // timestamps are dropped and rebuilt from a fresh scan.
                    _xmlDocs.Clear();
                    _timeStamps.Clear();
                }

                if (_definition == null)
                {
                    throw new Exception("Attempt to initialize prior to definition assignment");
                }
                string[] xmlFilesPaths;
                if (Directory.Exists(_folder))
                {
                    // With LimitSubdirectories, only .xml files in the folder and its immediate
                    // subfolders are read; otherwise files at every depth are read.
                    bool limitsubdirs = _definition.Options != null && _definition.Options.ToLower().Contains("limitsubdirectories");
                    if (limitsubdirs)
                    {
                        var filesPathsList = new List<string>();
                        var topFilesPaths = Directory.GetFiles(_folder, "*.xml", System.IO.SearchOption.TopDirectoryOnly);
                        foreach (var path in topFilesPaths)
                        {
                            filesPathsList.Add(path);
                        }
                        var folders = Directory.GetDirectories(_folder);
                        foreach (var folder in folders)
                        {
                            var folderFilePaths = Directory.GetFiles(folder, "*.xml", System.IO.SearchOption.TopDirectoryOnly);
                            foreach (var path in folderFilePaths)
                            {
                                filesPathsList.Add(path);
                            }
                        }
                        xmlFilesPaths = filesPathsList.ToArray();
                    }
                    else
                    {
                        xmlFilesPaths = Directory.GetFiles(_folder, "*.xml", SearchOption.AllDirectories);
                    }
                }
                else
                {
                    LogErr("Folder does not exist: " + _folder);
                    xmlFilesPaths = new string[0];
                }
                for (int i = 0; i < xmlFilesPaths.Length; i++)
                {
                    string filePath = xmlFilesPaths[i];
                    // Paths containing ".xml.error" are skipped, so the copies made for unreadable
                    // files never become documents.
                    if (filePath.Contains(".xml.error"))
                    {
                        continue;
                    }
                    // determine relative path given the folder path
                    int length = filePath.Length - (_folder.Length + 4);
                    string relname = filePath.Substring(_folder.Length, length);
                    string name = relname;
                    // Every entry starts unloaded; the first lookup through FindXmlDocument reads
                    // the file.
                    _xmlDocs[name] = null;
                    _timeStamps[name] = DateTime.MinValue;
                    _isEncrypted[name] = false;
                }
                _initialized = true;
                lock (this)
                {
                    // Only the events counted at the start are subtracted, so any that arrive
                    // during the scan remain. With 2 pending and 1 more arriving mid-scan, the
                    // counter ends at 1 and the loop scans again.
                    _updatesRequired -= updatesPending;
                    // this is checking for the possibility that the saving of this file
                    // (_updatesPending is the value of _updatesRequired at the start of this process)
                    // triggered yet another new FileSystemWatcher event (because maybe saving it caused its
                    // write time to change after the change time was read but before this was)
                    // In that case, we can't put this off to some later time or we may miss a configset change
                    // (mainly because the filesystemwatcher event will only let us know that we
                    // need to refresh a file; it doesn't tell us what file)
                    if (!AutoSaveSuspended)
                    {
                        updatesPending = _updatesRequired;
                    }
                }
            } while (updatesPending > 0); // repeat this initialization only if another new FileSystemWatcher event
            // occurred before the last time the updates counter was cleared out
        }

        private XmlDocument FindXmlDocument(string keypath, ref string remainder, ref string root)
        {
            if (keypath == null || keypath.Length == 0)
            {
                return null;
            }
            string testname = keypath;
            // Walks up keypath one segment at a time until it names a known document.
            // "store\pos\Printer\Tray" tries itself, then "store\pos\Printer", then "store\pos",
            // giving root "store\pos" and remainder "\Printer\Tray".
            while (!_xmlDocs.ContainsKey(testname))
            {
                string parentname = Path.GetDirectoryName(testname);
                if (parentname.Length == 0)
                {
                    // When no ancestor is known, the disk is searched, so a file added since the
                    // last scan is still found without a watcher event.
                    return CheckForNewXmlDocument(keypath, ref remainder, ref root);
                }
                testname = parentname;
            }
            root = testname;
            remainder = keypath.Substring(root.Length);
            // Each lookup rechecks the file, so edits made by other processes or editors are
            // picked up.
            RefreshXmlDocument(root);
            return _xmlDocs[root];
        }

        private XmlDocument CheckForNewXmlDocument(string keypath, ref string remainder, ref string root)
        {
            string testname = keypath;
            string filename = Path.Combine(_folder, testname + ".xml");
            // The same upward walk, tested against files on disk; it returns null and leaves
            // remainder and root unchanged when no ancestor has a file.
            while (!File.Exists(filename))
            {
                testname = Path.GetDirectoryName(testname);
                if (testname.Length == 0)
                {
                    return null;
                }
                filename = Path.Combine(_folder, testname + ".xml");
            }
            root = testname;
            remainder = keypath.Substring(root.Length);
            // Registers the file as unloaded, which makes RefreshXmlDocument read it.
            _xmlDocs[root] = null;
            RefreshXmlDocument(root);
            return _xmlDocs[root];
        }

        private void RefreshXmlDocument(string name)
        {
            bool refresh = false;
            string filename = Path.Combine(_folder, name + ".xml");
            DateTime oldTimeStamp = DateTime.MinValue;
            // An unloaded entry is always read; while auto-save is suspended, loaded documents are
            // never reread, which keeps queued edits intact.
            if (_xmlDocs[name] == null)
            {
                refresh = true;
            }
            else if (!AutoSaveSuspended) // no updates allowed by object methods
            {
                DateTime now = DateTime.UtcNow;
                DateTime timestamp = File.GetLastWriteTimeUtc(filename);
                TimeSpan diff = now.Subtract(timestamp);
                oldTimeStamp = _timeStamps[name];
                // Rereads when the write time differs from the cached one, or when the file was
                // written within 2 seconds of now even if the times match. A file saved 1 second
                // ago is reread on each lookup until it is more than 2 seconds old.
                if (timestamp != oldTimeStamp || Math.Abs(diff.TotalSeconds) < 2)
                {
                    refresh = true;
                }
            }
            if (refresh)
            {
                
                bool wasEncrypted = false;
                // ConfigUtil.LoadFromFile supplies the document together with its write time and
                // encryption state, and these replace the cached entries.
                XmlDocument doc = ConfigUtil.LoadFromFile(filename, out oldTimeStamp, out wasEncrypted, m_LogDelegate);
                if (doc != null)
                {
                    _xmlDocs[name] = doc;
                    _timeStamps[name] = oldTimeStamp;
                    _isEncrypted[name] = wasEncrypted;
                }
                else
                {
                    // On a failed load, an existing file is handed to
                    // ConfigUtil.SaveXmlDocumentToErrorFile, and an empty configuration document
                    // takes its place so lookups go on. A later save writes that document to the
                    // file.
                    if(File.Exists(filename))
                    {
                        ConfigUtil.SaveXmlDocumentToErrorFile(filename, m_LogDelegate);
                    }
                    _xmlDocs[name] = ConfigUtil.CreateEmptyConfigDocument();
                    _timeStamps[name] = DateTime.Now;
                    _isEncrypted[name] = false;
                }
            }
        }

        /// <summary>
        /// Find a node in an XmlDocument representing the keypath name
        /// </summary>
        /// <param name="doc">The XmlDocument to search in</param>
        /// <param name="keypath">The path to the key from the XMLDocument root</param>
        /// <returns>null if the key is not there or if the path is a file path</returns>
        private XmlNode FindKeyNode(XmlDocument doc, string keypath)
        {
            return FindKeyNode(doc, keypath, false);
        }

        /// <summary>
        /// Find a node in an XmlDocument representing the keypath name
        /// </summary>
        /// <param name="doc">The XmlDocument to search in</param>
        /// <param name="keypath">The path to the key from the XMLDocument root</param>
        /// <param name="create">Create missing elements between the xmldocument root and the keypath</param>
        /// <returns>null if the key is not there or if the path is a file path</returns>
        private XmlNode FindKeyNode(XmlDocument doc, string keypath, bool create)
        {
            if (keypath == null || keypath.Length == 0)
            {
                // An empty path means the document's Configuration element itself.
                return doc.SelectSingleNode("Configuration");
            }
            StringBuilder xpath = new StringBuilder("/Configuration");
            string node = "";
            string remainder = keypath;
            // Each pass appends one Key step for the segment that ConfigUtil.BreakPath puts in
            // node. The loop ends only when BreakPath sets remainder to null, building for example
            // "/Configuration/Key[@Name='Printer']/Key[@Name='Tray']".
            while (remainder != null)
            {
                ConfigUtil.BreakPath(remainder, ref node, ref remainder);
                xpath.Append("/Key[@Name='");
                xpath.Append(node);
                xpath.Append("']");
            }
            XmlNodeList nodes = doc.SelectNodes(xpath.ToString());
            if (nodes.Count > 0)
            {
                // When names are duplicated, the first match in document order is used, as in the
                // creation walk below.
                return nodes[0];
            }
            if (!create)
            {
                return null;
            }
            // Creation starts at Configuration and goes down. At each level it reuses the first
            // existing child with the name or appends a new Key, so only the missing levels are
            // added.
            node = "";
            XmlNode parent = FindKeyNode(doc, "");
            remainder = keypath;
            while (remainder != null)
            {
            	ConfigUtil.BreakPath(remainder, ref node, ref remainder);
                XmlNodeList children = parent.SelectNodes("Key[@Name='" + node + "']");
                if (children.Count == 0)
                {
                    XmlNode newChild = doc.CreateElement("Key");
                    XmlAttribute attrib = doc.CreateAttribute("Name");
                    attrib.Value = node;
                    newChild.Attributes.Append(attrib);
                    parent.AppendChild(newChild);
                    parent = newChild;
                }
                else
                {
                    parent = children[0];
                }
            }
            return parent;
        }

        /// <summary>
        /// Documents changed while auto-save is suspended, keyed by relative name; each file has
        /// one entry however many edits it received.
        /// </summary>
        private Dictionary<string, XmlDocument> _saveRequiredList = new Dictionary<string, XmlDocument>();

        //here with the lock
        private bool Save(XmlDocument doc, string name)
        {
            bool saved;
            // While suspended, the change is only queued and reported as saved; the real write and
            // its result come at the resume.
            if (AutoSaveSuspended)
            {
                _saveRequiredList[name] = doc;
                saved = true;
            }
            else
            {
                saved = DoSave(doc, name);
            }
            return saved;
        }

        //here with the lock
        private bool DoSave(XmlDocument doc, string name)
        {
            // Configsets without Full access never write, so any mutating call that reaches this
            // point on them returns false.
            if (!Definition.Access.Equals("Full"))
            {
                return false;
            }
            string filename = Path.Combine(_folder, name + ".xml");
            string encryptOnSave;
            // A null path reads EncryptOnSave from the Configuration element, and "true" in any
            // letter case turns encryption on.
            InternalGetKeyAttributeValue(doc, name, null, "EncryptOnSave", out encryptOnSave);
            bool encrypt = false;
            if(encryptOnSave != null && encryptOnSave.ToLower() == "true")
            {
                encrypt = true;
            }
            bool saved;
            bool wasEncrypted = false;
            // A file that was loaded encrypted stays encrypted even without the attribute, and the
            // attribute is set on the document so the request is kept in the saved file. The extra
            // arguments are passed to ConfigUtil.SaveToFile as given.
            if(encrypt || _isEncrypted[name])
            {
                ConfigUtil.SetAttributeValueOnKey(doc, "", "EncryptOnSave", "true");
                saved = ConfigUtil.SaveToFile(doc, filename, m_xmlWriterSettings, m_LogDelegate, out wasEncrypted, "encrypt","p1=" + ConfigUtil.Generate());
            }
            else
            {
                saved = ConfigUtil.SaveToFile(doc, filename, m_xmlWriterSettings, m_LogDelegate, out wasEncrypted);
            }
            if (saved)
            {
                _isEncrypted[name] = wasEncrypted;
                // Recording the new write time keeps the next RefreshXmlDocument from treating
                // this save as an outside change, except within its 2-second window.
                _timeStamps[name] = File.GetLastWriteTimeUtc(filename);
            }
            return saved;
        }

        private void CheckCreateFolder()
        {
            // this is under lock so we don't worry about multiple folder create attempts
            if (!Directory.Exists(_folder))
            {
                // "CreateFolder" is matched with case, unlike the other options, which are
                // lowercased first. If creation fails, the error is logged, and Initialize later
                // logs the missing folder and finds no documents.
                if (_definition.Options != null && _definition.Options.Contains("CreateFolder"))
                {
                    try
                    {
                        Directory.CreateDirectory(_folder);
                    }
                    catch (Exception x)
                    {
                        LogErr("Folder creation attempt failed (Configset=" + Definition.Name + "; Folder=" + _folder
                                           + "; " + x.ToString());
                    }
                }
            }
        }

        private void CheckSetupFolderWatcher()
        {
            // With NoWatchFolder no watcher is set up: the file list is scanned once, and files
            // added later are found only through CheckForNewXmlDocument.
            bool nowatch = (_definition.Options != null && _definition.Options.ToLower().Contains("nowatchfolder"));
            if (!nowatch)
            {
                if (_watcher != null) // just for insurance
                {
                    // An existing watcher is detached and disposed before a new one is made, so
                    // FolderChanged is never subscribed twice.
                    _watcher.EnableRaisingEvents = false;
                    _watcher.Deleted -= FolderChanged;
                    _watcher.Created -= FolderChanged;
                    _watcher.Renamed -= FolderChanged;
                    _watcher.Dispose();
                    _watcher = null;
                }
                // No watcher is made for a missing folder, and none is added if the folder appears
                // later.
                if (Directory.Exists(_folder)) // then watcher can never resume!!!
                {
                    _watcher = new FileSystemWatcher(_folder);
                    _watcher.IncludeSubdirectories = true;
                    _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                    _watcher.Deleted += FolderChanged;
                    _watcher.Created += FolderChanged;
                    _watcher.Renamed += FolderChanged;
                    _watcher.EnableRaisingEvents = true;
                }
            }
        }

        private void FolderChanged(object sender, FileSystemEventArgs e)
        {
            // Runs on watcher threads; it only counts the event and leaves the rescan to the next
            // Initialize call made under the mutex.
            lock (this)
            {
                _updatesRequired++;
            }
        }

        private void LogErr(string message)
        {
            LogMessage(message, EventSeverity.Error);
        }

        private void LogMessage(string message, EventSeverity severity)
        {
            IGlobalLogEvent logger = GlobalEventLogger.GlobalLogger;
            string source = "MultiplexedXmlConfigSet";
            // The configset name is added to the source once a definition exists, so messages from
            // separate configsets can be told apart.
            if (_definition != null)
            {
                source = source + ":" + _definition.Name;
            }
            ILogEvent le = logger.GetEventLogger(source, severity);
            le.LogEvent(severity, EventCategory.ControlFlow, message);
        }

        public bool GetKeyAttributeValue(string keypath, string attributeName, out string attributeValue)
        {
            bool foundit = false;
            attributeValue = null;
            try
            {
                LockConfigSet();
                Initialize();
                // The root and the empty path have no key element, so they report not found.
                if (keypath != null && keypath.Length != 0 && !keypath.Equals("\\"))
                {
                    string remainder = null;
                    string root = null;
                    XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
                    if (doc != null)
                    {
                        foundit = InternalGetKeyAttributeValue(doc, root, remainder, attributeName, out attributeValue);
                    }
                }
            }
            catch (Exception x)
            {
                LogErr("GetKeyAttributeValue Exception; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return foundit;
        }

        private bool InternalGetKeyAttributeValue(XmlDocument doc, string root, string remainder, string attributeName, out string attributeValue)
        {
            bool found = false;
            attributeValue = null;
            // DoSave passes a null remainder, which makes this read the Configuration element.
            XmlNode node = FindKeyNode(doc, remainder);
            if (node != null)
            {
                XmlAttribute nameattr = node.Attributes[attributeName];
                if (nameattr != null)
                {
                    found = true;
                    attributeValue = nameattr.Value;
                }
            }
            // special case !ENCRYPTED
            if (attributeName == "<encrypted>")
            {
                // The "<encrypted>" pseudo-attribute always counts as found and reports whether
                // the owning file was encrypted when loaded or last saved, whether or not the key
                // node exists.
                found = true;
                attributeValue = (_isEncrypted[root] ? "true" : "false");
            }

            return found;
        }

        public Dictionary<string, string> GetKeyAttributes(string keypath)
        {
            Dictionary<string, string> attrs = new Dictionary<string, string>();

            try
            {
                LockConfigSet();
                Initialize();
                if (keypath != null && keypath.Length != 0 && !keypath.Equals("\\"))
                {
                    string remainder = null;
                    string root = null;
                    XmlDocument doc = FindXmlDocument(keypath, ref remainder, ref root);
                    if (doc != null)
                    {
                        XmlNode node = FindKeyNode(doc, remainder);
                        if (node != null)
                        {
                            foreach (XmlAttribute attr in node.Attributes)
                            {
                                attrs.Add(attr.Name, attr.Value);
                            }
                            // Name holds the key's own name rather than an attribute of the key,
                            // so it is removed, leaving only the extra attributes.
                            attrs.Remove("Name");
                        }
                    }
                }
            }
            catch (Exception x)
            {
                LogErr("GetKeyAttributes Exception; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
            return attrs;
        }

        public bool KeyAttributeExists(string keypath, string attributeName)
        {
            string attributeValue = null;
            // Takes the mutex through GetKeyAttributeValue; "<encrypted>" always exists here.
            bool exists = GetKeyAttributeValue(keypath, attributeName, out attributeValue);
            return exists;
        }

        public void Dispose()
        {
            if (AutoSaveSuspended)
            {
                // Releases the one extra acquisition held by an active suspension, whatever the
                // nesting depth.
                UnLockConfigSet();
            }
            if (_watcher != null)
            {
                FileSystemWatcher watcher = _watcher;
                // The field is cleared before the watcher is disabled and disposed, so other code
                // sees no watcher from that point on.
                _watcher = null;
                watcher.EnableRaisingEvents = false;
                watcher.Deleted -= FolderChanged;
                watcher.Created -= FolderChanged;
                watcher.Renamed -= FolderChanged;
                watcher.Dispose();
            }
        }

        public void ReceiveConfigSetCommand(ConfigSetCommand command)
        {
            try
            {
                // The command runs under the mutex like the other methods. A first suspend takes a
                // second acquisition, so this method's own release in its finally leaves the
                // calling thread still owning the mutex.
                LockConfigSet();
                if (command != null)
                {
                    try
                    {
                        switch (command.CommandID)
                        {
                            case "SuspendAutoSave":
                                InternalSuspendAutoSave(command);
                                break;

                            case "ResumeAutoSave":
                                InternalResumeAutoSave(command);
                                break;

                            default:
                                command.FailureMessage = "Configset '" + _definition.Name +
                                                         "' received unknown command: '" +
                                                         command.CommandID + "'; command ignored";
                                command.Result = ConfigSetCommandResult.CommandFailure;
                                break;
                        }

                    }
                    catch (Exception)
                    {
                        // Exceptions from the command handlers are reported through the command's
                        // result and message; they are not logged.
                        command.Result =
                            ConfigSetCommandResult.UnexpectedExceptionThrown;
                        command.FailureMessage = "Configset '" + _definition.Name +
                                                 "' encountered an exception processing a command: '" +
                                                 command.CommandID + "'";
                    }
                }
                else
                {
                    // A null command has no result field to set, so the problem is only logged.
                    string failmsg = "Configset '" + _definition.Name + "' received a null command";
                    LogMessage(failmsg, EventSeverity.Error);
                }
            }
            catch (Exception x)
            {
                LogErr("ReceiveConfigSetCommand Exception; " + x.ToString());
            }
            finally
            {
                UnLockConfigSet();
            }
        }

        private void InternalResumeAutoSave(ConfigSetCommand command)
        {
            if (AutoSaveSuspended)
            {
                // Each resume undoes one suspend; the documents are written and the mutex released
                // only when the count comes back to zero.
                _autoSaveSuspendedCount--;
                command.Result = ConfigSetCommandResult.CommandSucceeded;
                if (_autoSaveSuspendedCount == 0)
                {
                    string message;
                    bool saved = SaveUpdatedXMLFiles(out message);
                    if (saved)
                    {
                        command.Result = ConfigSetCommandResult.CommandSucceeded;
                    }
                    else
                    {
                        command.Result = ConfigSetCommandResult.UnexpectedExceptionThrown;
                        command.FailureMessage = message;
                    }
                    // After the flush, Initialize takes up the watcher events that were ignored
                    // during the suspension.
                    Initialize();
                    // Releases the extra acquisition taken by the first suspend, which lets other
                    // threads and processes back in.
                    UnLockConfigSet();
                }
            }
            else
            {
                // A resume without a matching suspend fails the command and changes nothing.
                command.Result = ConfigSetCommandResult.UnexpectedExceptionThrown;
                string message = "Configset '" + _definition.Name +
                         "': cannot resume auto-save because it is not suspended.";
                command.FailureMessage = message;
            }
        }

        /// <summary>
        /// Return true if this configsets saves within accessor methods are suspended
        /// </summary>
        private bool AutoSaveSuspended
        {
            get
            {
                bool save = ( _autoSaveSuspendedCount > 0);
                return save;
            }
        }

        private void InternalSuspendAutoSave(ConfigSetCommand command)
        {
            if (!AutoSaveSuspended)
            {
                // Brings the cache up to date before suspension starts, since Initialize ignores
                // watcher events while suspended; the extra lock is taken only on the first
                // suspend.
                Initialize(); // make sure any changes are up to date before locking down the configset
                LockConfigSet();
            }
            _autoSaveSuspendedCount++;
            command.Result = ConfigSetCommandResult.CommandSucceeded;
        }

        private bool SaveUpdatedXMLFiles(out string message)
        {
            bool success = true;
            message = null;
            // Runs only once the suspend count is zero, because Save would otherwise queue the
            // documents again.
            if (!AutoSaveSuspended)
            {
                StringBuilder messageBuilder = new StringBuilder();
                // Names are copied first because entries are removed from the dictionary inside
                // the loop.
                string[] docNames = new string[_saveRequiredList.Keys.Count];
                _saveRequiredList.Keys.CopyTo(docNames, 0);
                foreach (string docName in docNames)
                {
                    bool saved = Save(_saveRequiredList[docName], docName);
                    if (!saved)
                    {
                        messageBuilder.Append("Save failure: " + docName + "\n");
                        success = false;
                    }
                    // Removed even when the save failed, so a failed document is reported once and
                    // not retried.
                    _saveRequiredList.Remove(docName);
                }
                message = messageBuilder.ToString();
            }

            return success;
        }
    }
}
