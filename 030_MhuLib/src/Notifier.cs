using System;
using Velneto.RetailPlatform.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Net;

namespace MhuLib
{
    /// <summary>
    /// The notifier class.   The main purpose is to simply send the results of an upgrade back to the satellite(s.)  
    /// </summary>
    public class Notifier
    {
        #region "Constants"
        /// <summary>
        /// Not read by any code in this class.
        /// </summary>
        private const string INFO_FILENAME = @"C:\Temp\MHU_UpgradeTracking.txt";
        private const string CONFIG_FILE = "SuccessNotifierConfig.xml";     // Name of the XML object with the config info.
        /// <summary>
        /// Subfolder of the app folder that holds only the result XML, so copying the folder sends
        /// only that file.
        /// </summary>
        private const string TEMP_TO_COPY_DIR = "SuccessNotification";      // facade folder, where the XML config file exists and then eventually copied to the origin machine
        private const string HOST_DIR = "DestinationHostDirectoryToNotify"; // key to read from XML config file
        private const string HOST_TO_MESSAGE = "DestinationHostName";       // key to read from XML config file
        private const string PATH_TO_SEND_TO = "PathToPlaceFile";           // key to read from XML config file
        private const string UPGRADE_TO = "VersionUpgradedTo";              // key to read from XML config file
        private const string NOTIFIER_KEY = "Public";                       // key name in the XML config file
        /// <summary>
        /// Not read by any code in this class.
        /// </summary>
        private const string E_DRIVE = "$E";
        private const int PINGSLEEP = 2000;                                 // sleep between each ping attempt
        private const int MAXPINGS = 5;                                     // max ping attempts
        #endregion "Constants"

        #region "members"
        /// <summary>
        /// Starts at zero for each instance and is never reset, so one instance gets MAXPINGS
        /// retries across all PingHost calls.
        /// </summary>
        private int pingCounter;
        private string hostNameOfThisSystem;                                // need this so we can mail XML output file
        private string hostDestinationDirectory;                            // send back up to this directory, overrides HostDestinationName
        private string hostDestinationName;                                 // send back to this host name.
        private string versionUpgradedTo;                                   // able to pass what versioNnumber we were upgrading to.
        private EventLoggingHelper MyLog;
        private string originDirectory;
        #endregion "members"

        #region "propteries"

        public bool installResult { get; set; }
        public string installErrorMsg { get; set; }
        /// <summary>
        /// Only the four-argument constructor sets this; otherwise copyToStagingDir copies into an
        /// empty destination path.
        /// </summary>
        private string BRALAREN_STAGING_DIR = "";

        /* special files to copy to the staging directory */
        string[] includeFileForSuccess ={ "MHULib.dll", "MHULib.pdb", "InstallNotifier.pdb",
                                   "InstallNotifier.exe", "SuccessNotifierConfig.xml"
							        };

        #endregion "properties"


        /// <summary>
        /// Internal constructor to get the DNS hostname of THIS computer, and get the Base Domain Of this apps execution, and then initialize the success config.
        /// </summary>
        private Notifier()
        {
            // Host name and base directory are read once here; both feed the file names and UNC
            // path written later.
            MyLog = new EventLoggingHelper("MHUNotifier");
            hostNameOfThisSystem = Dns.GetHostName();
            originDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// a constructor that will read the key config file instead of relying on direct input to read in info.
        /// </summary>
        /// <param name="isSuccessful">install was successful on the satellite (True/False)</param>
        public Notifier(bool isSuccessful)
            : this()
        {
            // Reads the destination host, folder and version from SuccessNotifierConfig.xml next
            // to the executable.
            init(isSuccessful, "");
        }

        /// <summary>
        /// a constructor that will read the key config file instead of relying on direct input to read in info.
        /// </summary>
        /// <param name="isSuccessful">install was successful on the satellite (True/False)</param>
        /// <param name="errorText">if install failed, set errorText with the resulting error text.</param>
        public Notifier(bool isSuccessful, string errorText)
            : this()
        {
            init(isSuccessful, errorText);
        }

        /// <summary>
        /// A Constructor that will read in an existing config file that holds everything that is needed for host to notify back.
        /// </summary>
        /// <param name="hostToSendBackToName">The originating host the notification will be sent back to.</param>
        /// <param name="hostDirectoryToSendBackTo">The path on the Origation Host we will be placing the response file onto.</param>
        public Notifier(string hostToSendBackToName, string hostDirectoryToSendBackTo, string verUpgradeTo, string targetDirDestination)
            : this()
        {
            hostDestinationName = hostToSendBackToName;
            hostDestinationDirectory = hostDirectoryToSendBackTo;
            versionUpgradedTo = verUpgradeTo;
            BRALAREN_STAGING_DIR = targetDirDestination;
        }
        /// <summary>
        /// Initialize the Notification process.  We read in the config file, or can pass in hosts, 
        /// or in the absence of a config file we attempt to generate a config file to feed back the 
        /// successful message back to the origin node(s) that plan to check our status.
        /// </summary>
        /// <param name="isSuccessful">install successful (true/false)</param>
        /// <param name="errorText">if not successful, the error in text passed.</param>
        public void init(bool isSuccessful, string errorText)
        {
            installResult = isSuccessful;
            installErrorMsg = errorText;
            // Missing keys become empty strings; an empty host name makes every ping fail, so no
            // result is sent.
            readInConfig();
        }

        /// <summary>
        /// Read in the config file we expect to pass back to the origin host node.
        /// </summary>
        private void readInConfig()
        {
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CONFIG_FILE);
            hostDestinationDirectory = ConfigHelper.GetString(configFile, NOTIFIER_KEY, HOST_DIR, "");                  // send back up to this directory
            hostDestinationName = ConfigHelper.GetString(configFile, NOTIFIER_KEY, HOST_TO_MESSAGE, "");                // send back to this host name.
            versionUpgradedTo = ConfigHelper.GetString(configFile, NOTIFIER_KEY, UPGRADE_TO, "");                       // version we are upgrading to.
        }

        /// <summary>
        /// Writes the config XML into the app folder, then copies the listed files to the staging
        /// folder. The result depends only on the last file in the list.
        /// </summary>
        public bool copyToStagingDir()
        {
            bool rc = false;

            string configFile = generateXMLConfigFile();
            // The stripped path is not used after this.
            configFile = configFile.Replace(CONFIG_FILE, ""); // strip off the filename and send the basepath back

            rc = copyIncludeFilesToStagingDirectory(BRALAREN_STAGING_DIR);

            return rc;
            
        }

        /// <summary>
        /// We will be copying the config file to the "origin" node (the one that initiated the upgrade on the satellite)
        /// IF we do not have a determined location to copy the file to, we will try to get one via generating a config file
        /// with the origin node name and origin base path.   Once finished, the satellite node will be on the look to get the 
        /// file ("resolved" by the master app.)  If we can't ping the host, we try another 5 times.
        /// </summary>
        /// <returns>true/false, if we did not copy the file we return false.</returns>
        public bool copyToRemoteHost()
        {
            bool rc = true;
            string filePath = "";
            
            // Up to MAXPINGS+1 tries, two seconds apart; the file is only written once the host
            // answers.
            rc = PingHost();

            // if we couldn't ping, then return from the method with ping result.
            if (!rc)
            {
                return rc;
            }

            // Go ahead and get the facade path to the file we generate.
            filePath = generateXMLSuccessFile();
            // discount the file we are copying, we only need the facade path.
            filePath = filePath.Replace(string.Format("{0}.xml", hostNameOfThisSystem), "");

            // try to copy remote host
            rc = FileCopier.CopyFiles(filePath, hostDestinationDirectory);

            if (!rc)
            {
                MyLog.LogInfo(string.Format("Failed to copy to remote host: {0}", hostDestinationDirectory));
                return rc;
            }

            // delete our local folder once it is copied to the origin host.
            Directory.Delete(filePath, true);

            return rc;
        }

        /// <summary>
        /// Generate the config file used by the master (mothership/kioskmanager/mom)
        /// so we can pass back in one shot the origin host, and the origin host facade
        /// url.   These 2 peices of info gets fed back to the satellite, so without 
        /// the master instructing to fetch, it will just know what to fetch once we get 
        /// here!
        /// </summary>
        /// <returns>the filepath/directory to copy to the master.</returns>
        private string generateXMLConfigFile()
        {
            // get the path of our execution.
            string basePath = AppDomain.CurrentDomain.BaseDirectory;

            if ( !Directory.Exists(basePath) )
            {
                Directory.CreateDirectory(basePath);
            }

            // the key to update will be orign host and path, so capath in base Domain, host, and BRALAREN folder.
            string keyBasePathSystemBRALAREN = string.Format(@"\\{0}\\{1}", hostNameOfThisSystem, originDirectory);
            // replace the colon with $
            keyBasePathSystemBRALAREN = keyBasePathSystemBRALAREN.Replace(":", "$");

            // BaseDirectory ends in a backslash, so plain concatenation gives a valid file path.
            string fileDirectory = string.Format("{0}{1}", basePath, CONFIG_FILE);

            try
            {
                List<string> data = new List<string>();

                // setup a config file the master can use to feed the Notifier on the Satellite
                data.Add(string.Format(@"<?xml version=""1.0"" encoding=""utf-8"" ?>"));
                data.Add(string.Format(@"<Configuration>"));
                data.Add(string.Format("\t<Key Name=\"{0}\">", NOTIFIER_KEY));
                data.Add(string.Format("\t\t<Value Name=\"{0}\">{1}</Value>", HOST_DIR, keyBasePathSystemBRALAREN));
                data.Add(string.Format("\t\t<Value Name=\"{0}\">{1}</Value>", HOST_TO_MESSAGE, hostNameOfThisSystem));
                data.Add(string.Format("\t\t<Value Name=\"{0}\">{1}</Value>", UPGRADE_TO, versionUpgradedTo));
                data.Add(string.Format("\t</Key>"));
                data.Add(string.Format(@"</Configuration>"));
                // A write failure is logged inside CreateTextFile, and the path is still returned.
                CreateTextFile(fileDirectory, data);

                MyLog.LogInfo(string.Format("Created Text File: {0}", fileDirectory));
            }
            catch (Exception ex)
            {
                MyLog.LogErr(string.Format("Error Creating Text File: {0}", ex.ToString()));
            }



            return fileDirectory;
        }

        /// <summary>
        /// This is the main method used to create the XML message to feed back the the master node we are delivering this required
        /// information to = it creates a mini-json equivilent to feedback into because we are likely to open the file before the
        /// orgin node is done updating the file, so this should help alleviate possibility of the file being locked long.
        /// </summary>
        /// <returns>the generated XML filename to copy to the origin host/path combination.</returns>
        private string generateXMLSuccessFile()
        {
            // get the path of our execution.
            string workDir = AppDomain.CurrentDomain.BaseDirectory;

            // the result file is written into its own subfolder so only that folder gets copied.
            workDir = Path.Combine(workDir, TEMP_TO_COPY_DIR);

            if (!Directory.Exists(workDir))
            {
                Directory.CreateDirectory(workDir);
            }

            // The file is named after this machine, so results from several hosts can sit side by
            // side in one destination folder.
            string fileDirectory = string.Format("{0}\\{1}.xml", workDir, hostNameOfThisSystem);

            try
            {
                DateTime dt = DateTime.Now;
                string dateTimeInfo = dt.ToString("yyyy-MM-dd-HHmmss");
                string myUpgradeDetails = dt.ToString("yyyy-MM-dd HH:mm:ss");

                List<string> data = new List<string>();

                data.Add(string.Format(@"<?xml version=""1.0"" encoding=""utf-8"" ?>"));
                data.Add(string.Format(@"<Configuration>"));
                data.Add(string.Format("\t<Key Name=\"SatelliteInstallResult\">"));
                data.Add(string.Format("\t\t<Value Name=\"HostNameOfSatteliteUpgraded\">{0}</Value>", hostNameOfThisSystem));
                data.Add(string.Format("\t\t<Value Name=\"InstallSuccess\">{0}</Value>", installResult));
                // The error message is XML-escaped, since it may contain "<" or "&"; the other
                // values are inserted raw.
                data.Add(string.Format("\t\t<Value Name=\"InstallErrorMessage\">{0}</Value>", System.Security.SecurityElement.Escape(installErrorMsg)));
                data.Add(string.Format("\t\t<Value Name=\"DateInstallCompleted\">{0}</Value>", dateTimeInfo));
                data.Add(string.Format("\t</Key>"));
                data.Add(string.Format(@"</Configuration>"));
                CreateTextFile(fileDirectory, data);

                MyLog.LogInfo(string.Format("Created Text File: {0}", fileDirectory));
            }
            catch (Exception ex)
            {
                MyLog.LogErr(string.Format("Error Creating Text File: {0}", ex.ToString()));
            }

            return fileDirectory;
        }


        private bool CreateTextFile(string filename, List<string> lines)
        {
            bool rc = true;
            try
            {
                // The writer is not closed if WriteLine throws, leaving the file open until it is
                // finalized.
                TextWriter file = new StreamWriter(filename);
                foreach (string line in lines)
                {
                    file.WriteLine(line);
                }
                file.Close();
            }
            catch (Exception ex)
            {
                MyLog.LogErr(ex.ToString());
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// ping back the the host we are going to notify with the results.
        /// </summary>
        /// <returns>true - we were able to ping the host, false - could not ping host.</returns>
        private bool PingHost()
        {
            MyLog.LogInfo("PingConnections");
            bool rc = false;

            // NetUtil.Ping swallows its own exceptions, so failure here is always a plain false.
            rc = NetUtil.Ping(hostDestinationName);
            if (!rc)
            {
                MyLog.LogInfo(string.Format("Failed to ping attempt count: {0}", pingCounter));
            }
            else
            {
                rc = true;
                MyLog.LogInfo("Successfully Pinged Host: ");
            }

            // Retries by recursion; the counter limits it to MAXPINGS more calls.
            if (!rc && pingCounter < MAXPINGS)
            {
                Thread.Sleep(PINGSLEEP);
                pingCounter++;
                rc = PingHost();
            }
            return rc;
        }

        /// <summary>
        /// Copy the files listed in the local object to the staging directory,
        /// as a safety net to get the target folder built enough to kick off an ad-hoc target build.
        /// MHULib.dll, MHULib.pdb, InstallNotifier.pdb, InstallNotifier.exe, SuccessNotifierConfig.xml
        /// </summary>
        /// <param name="destination">destination folder</param>
        /// <returns>true-files copied, false-problem copying files</returns>
        private bool copyIncludeFilesToStagingDirectory(string destination)
        {
            bool rc = false;
            string source = "";
            string file = "";
            foreach (string E in includeFileForSuccess)
            {
                file = Path.Combine(destination, E);
                if (File.Exists(file) && !string.Equals(Path.GetFullPath(file), Path.GetFullPath(Path.Combine(originDirectory, E)), StringComparison.OrdinalIgnoreCase))
                {
                    // Runs outside the try, so a locked old file throws to the caller.
                    File.Delete(file);
                }
                try
                {
                    source = Path.Combine(originDirectory, E);
                    file = Path.Combine(destination, E);
                    // Without overwrite; the delete above makes room for the new file.
                    File.Copy(source, file);
                    // Overwritten on each pass, so an early failure followed by a success still
                    // returns true.
                    rc = true;
                }
                catch (Exception ex)
                {
                    MyLog.LogErr(string.Format("Problem copying files {0}", ex.ToString()));
                    rc = false;
                }
            }
            return rc;
        }

    }// -- end notifier class
}// -- end namespace
