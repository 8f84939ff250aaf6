/*
 * Guards an XML config file against corruption on top of XmlDocConfigSet. Before each load and
 * after each successful save, CheckAndRecoverFile tests the file: it fails if the file is missing,
 * no longer than MinSize bytes, or lacks a Key element whose Name is ExpectedKey. A failing file
 * is overwritten from the copy in the backup folder. A save that passes the check is then copied
 * over that backup, so the backup follows the last good save. InitBackupCopy runs at the start of
 * every check: it reads the options and takes the first backup, and it stops once it has
 * succeeded.
 */
using System;
using System.Xml;
using System.IO;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
    //
    // @class XmlDocRecoveryConfigSet | Inherits XmlDocConfigSet but performs recovery
    //               So that corrupt config sets will be reverted to the last good
    //               configuration.
    //
    public class XmlDocRecoveryConfigSet : XmlDocConfigSet
    {
        /// <summary>
        /// Element and attribute names used to build the XPath query in FindExpectedKey.
        /// </summary>
        const String _cKeyElement = "Key";
        const String _cNameAttribute = "Name";

        /// <summary>
        /// Option names found by substring in the comma-separated Options string. The option
        /// ExpectedKey is tested first, so an entry that holds both names sets only the expected
        /// key.
        /// </summary>
        const String _cOptionsExpectedKey = "ExpectedKey";
        const String _cOptionsMinSize = "MinSize";

        /// <summary>
        /// Passed through PathAccessor.Qualify to get the backup folder. Each backup file keeps the
        /// config file's own name.
        /// </summary>
        const String _cBackupFolder = @"{config}\Backup\";


        /////////////////////////////////////////////////

        bool _bInit = false;
        /// <summary>
        /// Empty means the expected-key test is skipped.
        /// </summary>
        string _strExpectedKey = "";
        /// <summary>
        /// A file whose length is at or below this many bytes counts as corrupt. For example, with
        /// MinSize=200 a 200-byte file fails and a 201-byte file passes. With the default 0, only
        /// an empty file fails on size.
        /// </summary>
        int _nMinSize = 0;

        /// <summary>
        /// Set while a check runs; a nested call returns true at once without checking.
        /// </summary>
        bool _bChecking = false;

        string _strBackupPath = "";

        //
        // @cmember | public constructor
        //
        public XmlDocRecoveryConfigSet()
        {
            try
            {
                m_EventLogger = GlobalEventLogger.GlobalLogger.GetEventLogger("XmlDocRecoveryConfigSet", EventSeverity.Information);
            }
            catch (Exception ex)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, 
                                       "Exception in constructor. " + ex.ToString());
            }
        }

        #region Overrides

        protected override void LoadConfigSet(String filename)
        {
            // Recovery runs first so that the base class reads the restored copy rather than a
            // corrupt file.
            CheckAndRecoverFile(filename);   // Recover the file from our backup if necessary
            base.LoadConfigSet(filename);
        }

        protected override bool Save()
        {
            bool bResult = base.Save();

            if (bResult)
            {
                // The written file is checked again before it replaces the backup. A save that
                // produces a bad file is restored from the old backup and reported as failed, even
                // though the base save succeeded.
                if (CheckAndRecoverFile(m_filename))
                {
                    m_EventLogger.LogEvent(EventSeverity.Information, EventCategory.ControlFlow, 
                                              "The configuration file: " + m_filename + " has been saved and will be backed up.");
                    SaveBackupCopy(m_filename);
                }
                else
                {
                    m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, 
                                           "Changes were saved to the configuration file: " + m_filename + 
                                           " but the file was found to be corrupted after the save.  "+
                                           "The file will NOT be backed up. Changes will be lost.");

                    bResult = false;
                }
            }
            else
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, 
                                       "Failure while saving the configuration file: " + m_filename +
                                       ".  The file will NOT be backed up.");
            }

            return bResult;
        }

        #endregion

        #region Recovery Handling

        /// <summary>
        /// Sets _bInit only on full success. A failed directory creation or any exception leaves it
        /// false, so the whole step runs again on the next check.
        /// </summary>
        private void InitBackupCopy()
        {
            if (_bInit == true) return;

            // Parse out our options from the configset def
            try
            {
                String strOptions = m_def.Options;

                // Each entry's value is the text after its last '='. For
                // "ExpectedKey=Stores,MinSize=512" this gives "Stores" and 512. An entry with no
                // '=' gives -1 + 1 = 0, so the whole entry becomes the value.
                String[] strOptionsList = strOptions.Split(new char[] { ',' });
                foreach (String strSingleOption in strOptionsList)
                {
                    int indexSeparator = strSingleOption.LastIndexOf('=');
                    String strValue = strSingleOption.Substring(indexSeparator + 1);

                    if (strSingleOption.Contains(_cOptionsExpectedKey))
                    {
                        _strExpectedKey = strValue;
                    }
                    else if (strSingleOption.Contains(_cOptionsMinSize))
                    {
                        // Non-numeric text throws here. The outer catch logs it, and the options
                        // are parsed again on the next call.
                        _nMinSize = Convert.ToInt32(strValue);
                    }
                }
                
                _strBackupPath = PathAccessor.Qualify(_cBackupFolder);

                // Backup our file if the backup doesn't already exist
                DirectoryInfo dirInfo = new DirectoryInfo(_strBackupPath);
                if (!dirInfo.Exists)
                {
                    try
                    {
                        dirInfo.Create();
                    }
                    catch (Exception ex)
                    {
                        m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Couldn't create the backup directory for XML file recovery. " + ex.ToString());
                        return;
                    }
                }

                // Everything after the last directory separator is appended to the backup folder
                // path.
                int nSlash = m_filename.LastIndexOf(Path.DirectorySeparatorChar);
                String strFilename = m_filename.Substring(nSlash + 1);
                String strBackupFile = _strBackupPath + strFilename;

                FileInfo fileInfo = new FileInfo(strBackupFile);
                // The first backup is a plain copy of whatever the file holds at that moment; it
                // is never checked.
                if (!fileInfo.Exists)   // Initial backup, save it
                {
                    FileInfo fileOriginal = new FileInfo(m_filename);
                    fileOriginal.CopyTo(strBackupFile);
                }

                _bInit = true;
            }
            catch (Exception ex)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Exception occurred while creating the backup copy of the file:" + m_filename + "." + ex.ToString());
            }
        }

        // Check to see if the file seems corrupted and if so go ahead and copy over the backup to the original location
        private bool CheckAndRecoverFile(String strFilepath)
        {
            InitBackupCopy();

            if (_bChecking) return true;
            _bChecking = true;

            bool bFail = false;

            try
            {
                FileInfo fileInfo = new FileInfo(strFilepath);
                // Checks run in order, and only the first test that fails sets bFail. Any
                // exception, including one from FindExpectedKey, also counts as corruption.
                if (!fileInfo.Exists)
                {
                    bFail = true;
                }
                else if (fileInfo.Length <= _nMinSize)
                {
                    bFail = true;
                }
                else if (_strExpectedKey.Length > 0)
                {
                    bFail = (FindExpectedKey() == false);
                }
            }
            catch(Exception ex)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Exception while checking the file: " + strFilepath + " for corruption. Exception: " + ex.ToString());
                bFail = true;
            }

            try
            {
                // The copy overwrites the original. If no backup exists, the exception is logged,
                // and the method still returns false.
                if (bFail)
                {
                    m_EventLogger.LogEvent(EventSeverity.Warning, EventCategory.ControlFlow, "The file: " + strFilepath + " appears to be corrupted.  A backup copy of the file is being restored.");

                    int nSlash = strFilepath.LastIndexOf(Path.DirectorySeparatorChar);
                    String strFilename = strFilepath.Substring(nSlash + 1);
                    String strBackupFile = _strBackupPath + strFilename;

                    FileInfo fileInfo = new FileInfo(strBackupFile);
                    fileInfo.CopyTo(strFilepath, true);
                }
            }
            catch (Exception ex)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Exception occurred while trying to recover the config file: " + strFilepath + ". Exception: " + ex.ToString());
            }
            
            _bChecking = false;

            // True means the file passed its checks, not that a restore took place.
            return !bFail;
        }
        
        private void SaveBackupCopy(String strFilepath)
        {
            try
            {
                int nSlash = strFilepath.LastIndexOf(Path.DirectorySeparatorChar);
                String strFilename = strFilepath.Substring(nSlash + 1);
                String strBackupFile = _strBackupPath + strFilename;

                FileInfo fileInfo = new FileInfo(strFilepath);
                // Overwrites the previous backup with the file just saved.
                fileInfo.CopyTo(strBackupFile, true);
            }
            catch (Exception ex)
            {
                m_EventLogger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, "Exception occurred while saving the modified version of the file: " + strFilepath + ". Exception: " + ex.ToString());
            }
        }

        #endregion
        
        #region Helper Functions

        //
        // Check for the expected key (XML element)  in specified key (XML Element)
        // Used for determining if recovery is needed
        //
        bool FindExpectedKey()  
        {
            bool bFoundExpectedKey = false;

            // Load to XML document
            DateTime dateTest = DateTime.Now;
            bool bLocked = false;
            // The date and lock outputs are not used. A null document leaves the key marked as not
            // found, and the file counts as corrupt.
            XmlDocument doc = Velneto.RetailPlatform.Config.ConfigUtil.LoadFromFile(m_filename, out dateTest, out bLocked, m_LogDelegate);
            if (null != doc)
            {
                // Matches at any depth. For example, ExpectedKey "Stores" gives
                // //Key[@Name='Stores'].
                String strXpathSearch = "//" + _cKeyElement + "[@" + _cNameAttribute + "='" + _strExpectedKey + "']";
                XmlNodeList nodeList = doc.SelectNodes(strXpathSearch);
                bFoundExpectedKey = (null != nodeList) && (nodeList.Count > 0);
            }

            return bFoundExpectedKey;
        }

        #endregion


    }
}
