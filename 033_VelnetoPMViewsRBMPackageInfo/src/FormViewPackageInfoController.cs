/*
 * Builds the list of RBM content packages for the package-info form and hands them to the view by
 * index. getPackageList scans the subfolders of the install folder and of its "RBMContent_Saved"
 * counterpart, and sets each package's status from marker files. It then adds packages named in
 * the content rules XML as pending, unless a package of that name was already found on disk. The
 * list lives in _PackageDatas and is refilled on each call, so NumberOfPackages, GetPackageInfo
 * and GetStartIndex reflect the last call, which EnteringForm triggers. GetStartIndex and
 * ResetSessionStateInfo read and clear a paging index kept in the task's session state.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using Microsoft.ApplicationBlocks.UIProcess;

using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;
using System.IO;
using Velneto.PM.GUIComponents;

using Velneto.RetailPlatform.RBMSupport;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Media;

using Velneto.RetailPlatform.Logging;


namespace Velneto.PM.Views.RBMPackageInfo
{
	#region Controller
	public class FormViewPackageInfoController : SetupKioskFormController, FormViewPackageInfo.IController 
	{

        private Velneto.RetailPlatform.Logging.LoggingHelper mLog;

		#region State Variable data
        /// <summary>
        /// Public, and returned as-is by getPackageList, so callers hold this same instance; it is
        /// cleared and refilled on each rebuild rather than replaced.
        /// </summary>
        public List<Package> _PackageDatas = new List<Package>();
        /// <summary>
        /// These localized status texts are static, so every constructor call reloads them for all
        /// instances of the controller.
        /// </summary>
        private static string status_reboot;
        private static string status_downloaded;
        private static string status_downloading;
        private static string status_error;
        private static string status_installed;
        private static string status_pending;
        private static string status_failed;
		#endregion

		/// <summary>
		/// Source of the localized status texts that the constructor reads.
		/// </summary>
		private IMediaSupport _mm = MediaSupport.Instance;


		#region Constructors

		public FormViewPackageInfoController(Navigator navigator) : base(navigator)
		{
			mLog = new LoggingHelper("FormViewPackageInfoController");
            status_reboot = _mm.GetTextString("FormViewPackageInfo.Status_AwaitReboot");
            status_downloaded = _mm.GetTextString("FormViewPackageInfo.Status_Downloaded");
            status_downloading = _mm.GetTextString("FormViewPackageInfo.Status_Downloading");
            status_error = _mm.GetTextString("FormViewPackageInfo.Status_Error");
            status_installed = _mm.GetTextString("FormViewPackageInfo.Status_Installed");
            status_pending = _mm.GetTextString("FormViewPackageInfo.Status_Pending");
            status_failed = _mm.GetTextString("FormViewPackageInfo.Status_Failed");
		}
		#endregion

        /// <summary>
        /// Each stage (main folder, saved folder, marker checks, rules XML) has its own try, so a
        /// failure is logged, ends only that stage and keeps whatever earlier stages added.
        /// </summary>
        public List<Package> getPackageList()
        {
            // Clearing first keeps repeated calls from piling up duplicate entries.
            _PackageDatas.Clear();
            string rulesFile = PathAccessor.Qualify("{rbm-contentrulesxml}");
            // This path has a trailing separator, but the second path does not; the prefix
            // stripping below trims it before adding one separator.
            string packageLocation = PathAccessor.Qualify("{rbm-contentinstallfolder}\\");
            string secondPackageLocation = PathAccessor.Qualify("{rbm-contentinstallfolder}");
            // Derives the saved-content folder by text replacement; for example, a path ending
            // "\RBMContent" becomes "\RBMContent_Saved". String.Replace changes every occurrence
            // of the text in the path.
            secondPackageLocation = secondPackageLocation.Replace("RBMContent", "RBMContent_Saved");

            List<string> bothFolders = new List<string>();
            // Each folder is read in its own try, so a missing saved folder does not stop packages
            // in the main folder from being listed.
            try
            {
                mLog.LogInfo("Getting packages from '" + packageLocation + "'");
                foreach (string folder in System.IO.Directory.GetDirectories(packageLocation))
                {
                    bothFolders.Add(folder);
                }
            }
            catch (Exception e)
            {
                mLog.LogWarn("Error while trying to access the RBMContent folder:" + packageLocation + " " + e.Message);
            }

            try
            {
                mLog.LogInfo("Getting packages from '" + secondPackageLocation + "'");
                foreach (string folder in System.IO.Directory.GetDirectories(secondPackageLocation))
                {
                    bothFolders.Add(folder);
                }
            }
            catch (Exception e)
            {
                mLog.LogWarn("Error while trying to access the RBMContent_Saved folder:" + secondPackageLocation + " " + e.Message);
            }

            try
            {
                // read all packages in the content folders
                foreach (string folder in bothFolders)
                {
                    // curFolder becomes the display name, while folder keeps the full path used
                    // for the marker-file checks below; for example, "...\RBMContent\Foo_1.2"
                    // yields the name "Foo_1.2".
                    string curFolder = folder;

                    // We need to make sure that we only return the package name and not the package folder location
                    if (curFolder.Contains(secondPackageLocation))
                    {
                        curFolder = curFolder.Replace(secondPackageLocation + Path.DirectorySeparatorChar,"");
                    }
                    if (curFolder.Contains(packageLocation))
                    {
                        curFolder = curFolder.Replace(packageLocation.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, "");
                    }
                    // The status starts as "", which the check below treats as "no marker file
                    // found".
                    Package newPackage = new Package(curFolder,"");

                    // Check to see what state we are in
                    if (System.IO.File.Exists(folder + "\\catapult_install_success.txt"))
                    {
                        newPackage.setStatus(status_downloaded); 
                    }
                    if (System.IO.File.Exists(folder + "\\catapult_activate_reboot.txt"))
                    {
                        newPackage.setStatus(status_reboot); 
                    }
                    if (System.IO.File.Exists(folder + "\\catapult_activate_success.txt"))
                    {
                        newPackage.setStatus(status_installed);
                    }
                    if (System.IO.File.Exists(folder + "\\catapult_install_failure.txt"))
                    {
                        newPackage.setStatus(status_failed); 
                    }
                    if (System.IO.File.Exists(folder + "\\catapult_activate_failure.txt"))
                    {
                        newPackage.setStatus(status_failed);
                    }
                    // A folder with none of the five marker files is left out of the list.
                    if (newPackage.getStatus() == "")
                    {
                        mLog.LogDebug("Ignoring folder '" + folder + "' because no status found");
                        continue;
                    }
                    mLog.LogInfo("Package Name: '" + newPackage.getName() + "' from '" + folder + "' with status '" + newPackage.getStatus() + "'");
                    _PackageDatas.Add(newPackage);
                }  
            }
            catch (Exception e)
            {
                mLog.LogWarn("Error while trying to access the RBMContent folder(s): " + e.Message);
            }

            // Read the RBM_Content file
            try
            {
                // Any exception in this block ends the remaining modules; the catches below differ
                // only in the message they log.
                XmlDocument doc = new XmlDocument();
                RBMHelper rbm = new RBMHelper();
                IRBMRulesXML rulesXML = rbm.GetConfiguredContentInterface();
                List<XmlNode> rbmModules = rulesXML.GetContentNodes(rulesFile);
                foreach (XmlNode module in rbmModules)
                {
                    // SelectSingleNode returns null when a parameter is missing, so InnerText
                    // throws and the general catch ends the loop at that module. Newlines are
                    // removed so they do not become part of the name.
                    string packageName = module.SelectSingleNode("parameter[@code='packageName']").InnerText.Replace("\n", "");
                    string packageVersion = module.SelectSingleNode("parameter[@code='packageVersionName']").InnerText.Replace("\n", "");

                    // Joins name and version; for example, "Foo" and "1.2" give "Foo_1.2", which
                    // can then match a folder name found above.
                    string packageNameAndVersion = packageName + "_" + packageVersion;
                    Package newPackage = new Package(packageNameAndVersion, status_pending);

                    // Contains compares by name through Package.Equals, so a package already found
                    // on disk keeps its marker-file status and is not listed again as pending.
                    if (!_PackageDatas.Contains(newPackage))
                    {
                        mLog.LogInfo("Package Name: '" + newPackage.getName() + "' with status '" + newPackage.getStatus() + "'");
                        _PackageDatas.Add(newPackage);
                    }
                }
            }
            catch (XPathException e)
            {
                mLog.LogWarn("XPathException occurred while parsing: " + e.Message + "\n" + e.StackTrace);
            }
            catch (FormatException e)
            {
                mLog.LogWarn("Malformed XML. Expected a number and got something else!" + e.Message + "\n" + e.StackTrace);
            }
            catch (DirectoryNotFoundException e)
            {
                mLog.LogWarn("Directory not found, are we not on RBM? : " + e.Message + "\n" + e.StackTrace);
            }
            catch(Exception e)
            {
                mLog.LogWarn("Unknown error while processing XML response. " + e.Message + "\n" + e.StackTrace);
            }
            // Returns the field itself, not a copy.
            return _PackageDatas;

        }

        /// <summary>
        /// Reflects the list from the last getPackageList call, or 0 when there is no list.
        /// </summary>
        public int NumberOfPackages
        {
            get
            {
                if (_PackageDatas == null) return 0;
                return _PackageDatas.Count;
            }
        }
        /// <summary>
        /// Returns null rather than throwing for an index outside 0..Count-1; for example, index 5
        /// on a 5-item list gives null.
        /// </summary>
        public Package GetPackageInfo(int index)
        {
            if ( ( (_PackageDatas == null) || (index >= _PackageDatas.Count) || (index < 0) ) )
            {
                return null;
            }
            return _PackageDatas[index];
        }

        /// <summary>
        /// Returns the paging start index saved in the task session, or falls back to the caller's
        /// startIndex. The stored value is checked against NumberOfPackages, so getPackageList must
        /// run first: a stored 7 with 5 packages is rejected and startIndex is returned.
        /// </summary>
        public int GetStartIndex(int startIndex)
        {
            int newStartIndex = startIndex;

            try
            {
                Velneto.PM.Common.Session.ISession sess = Velneto.PM.Common.Session.SessionManager.Instance.GetTaskSession(State.TaskId);
                if (sess == null)
                {
                    // Create a new session.
                    sess = Velneto.PM.Common.Session.SessionDAL.CreateSession(State.TaskId);
                }

                // The cast throws if the stored object is not a Hashtable, and the unboxing below
                // throws if the value is not an int. Both end in the catch, which returns
                // startIndex.
                Hashtable stateHash = (Hashtable)sess.GetBusinessObject("session-state");
                if ((stateHash != null) && (stateHash.Contains("page-start-index")))
                {
                    if (stateHash["page-start-index"] != null)
                    {
                        newStartIndex = (Int32)stateHash["page-start-index"];
                        // The upper bound uses the current package count, so an index saved while
                        // the list was longer is discarded once packages disappear.
                        if (newStartIndex < 0 || newStartIndex >= NumberOfPackages)
                        {
                            mLog.LogWarn("Stored session state page-start-index invalid, index = " + newStartIndex);
                            newStartIndex = startIndex;
                        }
                    }
                }
                // With no key, or a null value, the caller's startIndex comes back unchanged.
                return newStartIndex;
            }
            catch (Exception ex)
            {
                mLog.LogWarn("Exception accessing the session state data, message = " + ex.ToString());
                return startIndex;
            }
        }

        /// <summary>
        /// Removes the stored page index, so the next GetStartIndex call returns its own argument.
        /// It never creates a session, and any failure is only logged.
        /// </summary>
        public void ResetSessionStateInfo()
        {
            try
            {
                Velneto.PM.Common.Session.ISession sess = Velneto.PM.Common.Session.SessionManager.Instance.GetTaskSession(State.TaskId);
                if (sess == null)
                {
                    // No session, no reason to reset anything
                    return;
                }

                Hashtable stateHash = (Hashtable)sess.GetBusinessObject("session-state");
                if ((stateHash != null) && (stateHash.Contains("page-start-index")))
                {
                    stateHash.Remove("page-start-index");
                }
            }
            catch (Exception ex)
            {
                mLog.LogWarn("Exception resetting session state data, message = " + ex.ToString());
            }
        }

		#region Form Processing

        /// <summary>
        /// Rebuilds the list each time the form is entered, so marker-file changes made since the
        /// last visit show up.
        /// </summary>
        public virtual void EnteringForm()
        {
            getPackageList();
        }

        /// <summary>
        /// Reactivation is handled as a start-over by the base controller.
        /// </summary>
        public virtual void HandleReActivated()
        {
            HandleStartOver();
        }

		/// <summary>
		/// Adds nothing to the base action handling.
		/// </summary>
		public override void HandleAction()
		{
			base.HandleAction();
		}


        #endregion

	}
	#endregion
}
