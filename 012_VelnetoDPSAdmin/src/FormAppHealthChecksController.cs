/*
 * Builds a diagnostics listing for a setup screen by clearing the given ListBox and appending text
 * from several sources in a fixed order: every line of the configured platform file, a dashed
 * separator, the machine manufacturer and model, the image ID and release version lines taken from
 * the configured system file, a Rapid Restore version read from the registry, and a trailing blank
 * line. Each source is read in its own try block, so a missing file or a failed lookup is logged
 * as a warning and drops only that section while later sections still appear.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.AppObjects;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.CMSSupport;

using Microsoft.Win32;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormAppHealthChecksController.
	/// </summary>
	public class FormAppHealthChecksController : SetupKioskFormController,
		FormGenericFileViewer.IController
	{ 
		/// <summary>
		/// Dashed separator added after the platform file lines to set them apart from the machine
		/// and image details.
		/// </summary>
		private const string STR_CUTUP = "----------------------------------------------";
		private LoggingHelper _logger;

		public FormAppHealthChecksController(Navigator navigator)
			: base(navigator)
		{
			_logger = new LoggingHelper("FormAppHealthChecksController");
		}

		public virtual void EnteringForm()
		{
		}

		public void ActionButton1Clicked()
		{
		}

        public void DoneBtnClicked()
        {
            HandlePrevious();
        }

		public virtual void GenerateText(ListBox listBox)
		{
			listBox.Items.Clear();

			// Both paths come from the SetupDiagnosticsPrivate config section, default to empty,
			// and are qualified before use; pathName is reused for the second lookup, so only the
			// qualified copies matter afterwards.
			string pathName  = Cfg.GetString("SetupDiagnosticsPrivate", "PlatformFilePathName", "");
			string qpathName = PathAccessor.Qualify(pathName);
			pathName  = Cfg.GetString("SetupDiagnosticsPrivate", "SysFilePathName", "");
			string sqpathName = PathAccessor.Qualify(pathName);

			// platform.txt gives info on PIC & other platforms sw (excluding OS & BIOS)  
			// Sync with OnlineHelp & FormSoftwareVersions

			try {
				StreamReader sr = File.OpenText(qpathName);
				// Peek returns -1 at end of stream, so every line, blank ones included, becomes
				// one list item.
				while (sr.Peek() >= 0)
				{
					string line = sr.ReadLine();
					listBox.Items.Add(line);
				}
				sr.Close();

			} catch (IOException io) {
				_logger.LogWarn("Reading platform.txt file failed. " + io.ToString());
			} catch (UnauthorizedAccessException ua) {
				_logger.LogWarn("Reading platform.txt file failed. " + ua.ToString());
			} catch (ArgumentException ae) {
				_logger.LogWarn("Reading platform.txt file failed. " + ae.ToString());
			}

			listBox.Items.Add(STR_CUTUP);

			// machine make & model
			string makeKey = "";
			string modelKey = "";
			
			// Both keys start empty, so if reading a property throws, the matching line below is
			// simply left out.
			try {
				makeKey = Sysver.SysManufacturer;
				modelKey = Sysver.SysModel;
			} catch (Exception e) {
				_logger.LogWarn("FormaAppHealthChecksController: " + e.Message);
			}

			if (!makeKey.Equals("")) 
			{
				listBox.Items.Add("System Manufacturer: " + Sysver.SysManufacturer);
			}

			if (!modelKey.Equals("")) 
			{
				listBox.Items.Add("System Model: " + Sysver.SysModel);
			}
			
			// sysver contains kiosk version & release ID.
			string sysData;

			try {
				StreamReader sr = File.OpenText(sqpathName);
				sysData = sr.ReadToEnd();
				sr.Close();
			} catch (IOException io) {
				_logger.LogWarn("Reading sysver.txt file failed. " + io.ToString());
				sysData = "";
			} catch (UnauthorizedAccessException ua) {
				_logger.LogWarn("Reading sysver.txt file failed. " + ua.ToString());
				sysData = "";
			} catch (ArgumentException ae) {
				_logger.LogWarn("Reading sysver.txt file failed. " + ae.ToString());
				sysData = "";
			}
			
			int first, last;
			try {
			    string sub = "Velneto Image ID";
			    // If the label is absent, first is -1 and IndexOf with a negative start throws,
			    // which the catch logs, so no ID line is added; the same happens when sysData is
			    // empty after a failed read.
			    first = sysData.IndexOf(sub);
			    last  = sysData.IndexOf("\n", first); // to EOL
			    if (last < 0) 
			    {
			        last = sysData.Length;
			    }

			    // Takes the text from the label up to but not including the newline; for example,
			    // a label at index 40 and a newline at 68 give 28 characters, and with CRLF line
			    // endings the '\r' stays at the end of the item.
			    string id = sysData.Substring(first, last - first);
			    listBox.Items.Add(id);

			} catch (Exception e) {
			    _logger.LogWarn("FormaAppHealthChecksController: error parsing Sysver.txt: " + e.Message);
			}

			// version has its own labeling (for now) 
			string version;
			try {
				// Same extraction for the release version line, reusing first and last from the ID
				// search.
				first = sysData.IndexOf("Velneto Image Release Version");
				last  = sysData.IndexOf("\n", first); // to EOL
				if (last < 0)
				{
					last = sysData.Length;
				}
				version = sysData.Substring(first, last - first);
				listBox.Items.Add(version);

			} catch (Exception e) {
				_logger.LogWarn("FormaAppHealthChecksController: error parsing Sysver.txt: " + e.Message);
			}

			// check for rapid restore
			string winVersion = String.Format("{0}.{1}", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);

			string valueRestore = null;
			// The subkey path depends on whether the OS major.minor string equals "5.1";
			// OpenSubKey returns null when the key does not exist, which leads to the NOT
			// INSTALLED text.
			RegistryKey rapidKey = winVersion.Equals("5.1") ?
				Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM ThinkVantage\Rescue and Recovery") :
				Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lenovo\Rescue and Recovery");

			if (rapidKey != null) 
			{
				// A missing Version value makes GetValue return null, which is also reported as
				// NOT INSTALLED.
				valueRestore = (string) rapidKey.GetValue("Version");
				rapidKey.Close();
			}

			string rapidRow = "Rapid Restore: ";
			if (valueRestore == null)
			{
				rapidRow += "NOT INSTALLED";
			}
			else
			{
				rapidRow += valueRestore;
			}
			
			listBox.Items.Add(rapidRow);

			// blank line after certain items
			listBox.Items.Add("");
		}
	}
}
