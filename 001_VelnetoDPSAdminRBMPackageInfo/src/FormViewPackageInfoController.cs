/*
 * Builds the package list for the view by scanning two install folders on disk and the configured
 * content-rules XML. Each subfolder becomes an entry whose status comes from marker files inside
 * it, and folders without any marker are skipped. Packages named in the rules XML that have no
 * folder entry are then appended as pending. The list lives in _PackageDatas, is cleared and
 * rebuilt on every getPackageList call, and is read back through NumberOfPackages and
 * GetPackageInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.RBMSupport;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin.RBMPackageInfo
{
    public class FormViewPackageInfoController : ControllerBase, FormViewPackageInfo.IController
    {
        #region Private Members


        private LoggingHelper mLog;

        /// <summary>
        /// Localized status texts, looked up in the constructor. They are static, so each new
        /// controller reassigns them for all instances.
        /// </summary>
        private static string status_reboot;
        private static string status_downloaded;
        private static string status_downloading;
        private static string status_error;
        private static string status_installed;
        private static string status_pending;
        private static string status_failed;

        private IMediaSupport _mm = MediaSupport.Instance;

        #endregion Private Members

        #region LogicalView Plumbing

        /// <summary>
        /// The same list object is returned by getPackageList. A later call therefore clears and
        /// refills the list that earlier callers still hold.
        /// </summary>
        public List<PackageData> _PackageDatas = new List<PackageData>();
        
        public FormViewPackageInfoController(Navigator navigator)
            : base(navigator)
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

        public List<PackageData> getPackageList()
        {

            //clear the save information and check for new pacakages
            _PackageDatas.Clear();

            string rulesxml = PathAccessor.Qualify("{rbm-contentrulesxml}");
            string rbmContentUri = PathAccessor.Qualify("{rbm-contentinstallfolder}\\");
            string rbmContentUriSaved = PathAccessor.Qualify("{rbm-contentinstallfolder}");

            // The saved folder path is the install folder path with every occurrence of RBMContent
            // replaced by RBMContent_Saved.
            rbmContentUriSaved =  rbmContentUriSaved.Replace("RBMContent", "RBMContent_Saved");

            List<string> folders = new List<string>();

            //getting packages in the RBMcontent folder
            try
            {
                mLog.LogInfo("Getting packages from '" + rbmContentUri + "'");
                // A missing or unreadable folder only logs a warning, so the other folder is still
                // scanned.
                foreach (string path in System.IO.Directory.GetDirectories(rbmContentUri))
                {
                    folders.Add(path);
                }
            }
            catch (Exception ex)
            {
                mLog.LogWarn("Error while trying to access the RBMContent folder:" + rbmContentUri + " " + ex.Message);
            }


            //getting packages in the RBMcontent_saved folder
            try
            {
                mLog.LogInfo("Getting packages from '" + rbmContentUriSaved + "'");
                foreach (string path in System.IO.Directory.GetDirectories(rbmContentUriSaved))
                {
                    folders.Add(path);
                }
            }
            catch (Exception ex)
            {
                mLog.LogWarn("Error while trying to access the RBMContent_Saved folder:" + rbmContentUriSaved + " " + ex.Message);
            }

            //going thought the packages and adding them to a list
            try
            {
				foreach (string path in folders)
				{
					// Strips the parent folder prefix and its separator to leave the folder's own
					// name. For example, <install>\PkgA_1.0 becomes PkgA_1.0. The saved prefix is
					// checked first, and TrimEnd ensures exactly one separator is removed after
					// the install prefix.
					string name = path;
					if (name.Contains(rbmContentUriSaved))
					{
						name = name.Replace(rbmContentUriSaved + Path.DirectorySeparatorChar, "");
					}
					if (name.Contains(rbmContentUri))
					{
						name = name.Replace(rbmContentUri.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, "");
					}
					// Status starts empty and each marker check below overwrites it, so later
					// checks win. Install success gives downloaded, activate reboot overrides
					// that, activate success overrides both, and either failure marker gives
					// failed. For example, a folder with install and activate success markers
					// shows installed, but adding a failure marker makes it show failed.
					PackageData pd = new PackageData(name, "");

					if (System.IO.File.Exists(path + "\\catapult_install_success.txt"))
					{
						pd.setStatus(status_downloaded);
					}
					if (System.IO.File.Exists(path + "\\catapult_activate_reboot.txt"))
					{
						pd.setStatus(status_reboot);
					}
					if (System.IO.File.Exists(path + "\\catapult_activate_success.txt"))
					{
						pd.setStatus(status_installed);
					}
					if (System.IO.File.Exists(path + "\\catapult_install_failure.txt"))
					{
						pd.setStatus(status_failed);
					}
					if (System.IO.File.Exists(path + "\\catapult_activate_failure.txt"))
					{
						pd.setStatus(status_failed);
					}

					// Folders with none of the five markers keep an empty status and are left out.
					if (pd.getStatus() != "")
					{
						mLog.LogInfo("Package Name: '" + pd.getName() + "' from '" + path + "' with status '" + pd.getStatus() + "'");
						_PackageDatas.Add(pd);
					}
					else
					{
						mLog.LogDebug("Ignoring folder '" + path + "' because no status found");
					}

				}
            }
            catch (Exception ex)
            {
                mLog.LogWarn("Error while trying to access the RBMContent folder(s): " + ex.Message);
            }

            
            // Errors here are caught by type. A missing file or folder is ignored without logging,
            // and other errors are logged as warnings. Entries added before the error remain.
            try
            {
                
                    XmlDocument xmlDoc = new XmlDocument();
                    RBMHelper rbmHelper = new RBMHelper();
                    IRBMRulesXML rbmSupport = rbmHelper.GetConfiguredContentInterface();
                    List<XmlNode> nodes = rbmSupport.GetContentNodes(rulesxml);

                    // A node lacking either parameter throws when InnerText is read, and the
                    // general catch then ends the loop.
                    foreach (XmlNode node in nodes)
                    {
                       
                        string tempName = node.SelectSingleNode("parameter[@code='packageName']").InnerText.Replace("\n", "");
                        string tempVersion = node.SelectSingleNode("parameter[@code='packageVersionName']").InnerText.Replace("\n", "");
                        // Name and version are joined with an underscore, so PkgA and 1.0 give
                        // PkgA_1.0. Contains compares by name through PackageData.Equals, so a
                        // package already found on disk as PkgA_1.0 keeps its disk status and no
                        // pending duplicate is added.
                        string nameVersion = tempName + "_" + tempVersion;
                        PackageData pd2 = new PackageData(nameVersion, status_pending);

                        if (!_PackageDatas.Contains(pd2))
                        {
                            mLog.LogInfo("Package Name: '" + pd2.getName() + "' with status '" + pd2.getStatus() + "'");
                            _PackageDatas.Add(pd2);
                        }        
                        

                        
                    }
                
                
            }
            catch (FileNotFoundException)
            {
                
            }
            catch (DirectoryNotFoundException)
            {
                
            }
            catch (System.Xml.XPath.XPathException xmle)
            {
                mLog.LogWarn("XPathException occurred while parsing: " + xmle.Message + "\n" + xmle.StackTrace);
            }
            catch (FormatException fe) // malformed XML stream returned
            {
                mLog.LogWarn(
                    "Malformed XML. Expected a number and got something else!" + fe.Message + "\n" + fe.StackTrace);
            }
            catch (Exception e)
            {
                mLog.LogWarn("Unknown error while processing XML response. " + e.Message + "\n" + e.StackTrace);
            }


            

            return _PackageDatas;
        }

        /// <summary>
        /// Zero when the list is null; otherwise the count from the last build.
        /// </summary>
        public int NumberOfPackages
        {
            get
            {
                if (_PackageDatas != null)
                {
                    return _PackageDatas.Count;

                }
                return 0;
            }
        }

        /// <summary>
        /// Returns null for any index outside 0 to Count-1. For example, index 3 with three entries
        /// gives null.
        /// </summary>
        public PackageData GetPackageInfo(int index)
        {
            if (_PackageDatas == null ||
                index >= _PackageDatas.Count ||
                index < 0)
            {
                return null;
            }

            return _PackageDatas[index];
        }

        public virtual void EnteringForm()
        {
             // Fills _PackageDatas before the view draws. The returned list is discarded here
             // because the field already holds it.
             getPackageList();
           
        }

        #endregion LogicalView Plumbing

        public void NavigateOnAction()
        {
            // Called by the view's Done button; navigates with the key previous.
            Navigate("previous");
        }

        /// <summary>
        /// Nothing is refreshed on reactivation, so the list stays as last built.
        /// </summary>
        public virtual void HandleReActivated()
        {

        }
    }
}
