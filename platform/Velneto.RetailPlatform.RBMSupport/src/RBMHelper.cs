using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.RBMSupport
{
    /// <summary>
    /// The kiosk's remote-management (RBM) licence state and its server. The licence is only what
    /// this kiosk stored after the server granted one (License.txt in the licence folder); the
    /// auto-licence job's id and interval are settings of RemoteMgrSettingsValues\AutoLicense.
    /// </summary>
    public partial class RBMHelper
    {
        private const string ServerKey = @"RemoteMgrSettingsValues\RemoteMgrSettingsValues\";
        private const string AutoLicenseKey = @"RemoteMgrSettingsValues\AutoLicense\";

        /// <summary>The folder with the server's last answers and the licence: RBMSettings\LicenseFolder, else RBM\License.</summary>
        public static string LicenseFolder
        {
            get { return PathAccessor.Qualify(Cfg.GetString("RBMSettings", "LicenseFolder", @"RBM\License")); }
        }

        public IRBMRulesXML GetConfiguredContentInterface()
        {
            return new RBMRulesXML();
        }

        public static CatapultConnectionThread GetConfiguredConnectionThread()
        {
            return new CatapultConnectionThread();
        }

        /// <summary>The stored id of the scheduled auto-licence job; "" when there is none.</summary>
        public static string AutoLicenseJobID
        {
            get { return Cfg.GetString(AutoLicenseKey, "JobID", "") ?? ""; }
            set { Cfg.SetString(AutoLicenseKey, "JobID", value); }
        }

        public static int AutoLicenseHourInterval
        {
            get { return Cfg.GetInt(AutoLicenseKey, "HourInterval", 24); }
        }

        public static string AutoLicenseJobDLL()
        {
            return "Velneto.PM.RBMAutoLicense.dll";
        }

        public static string AutoLicenseJobClass()
        {
            return "Velneto.PM.RBMAutoLicense.RBMAutoLicense";
        }

        /// <summary>Posts an auto-licence report to the server (http://server:port/autolicense); true when it was taken.</summary>
        public static bool PostAutoLicenseStatus(string status, string retailerAddress, bool final)
        {
            string body = "status=" + Uri.EscapeDataString(status) + "&address=" + Uri.EscapeDataString(retailerAddress ?? "") +
                "&final=" + (final ? "true" : "false") + "&knumber=" + Uri.EscapeDataString(Cfg.GetString(@"RetailerSettingsValues\Kiosk\", "Knumber", ""));
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    client.UploadString("http://" + Cfg.GetString(ServerKey, "RM Server Name", "") + ":" + Cfg.GetString(ServerKey, "RM Port Num", "") + "/autolicense", body);
                }
                return true;
            }
            catch (Exception e)
            {
                new LoggingHelper("RBMHelper").LogWarn("Auto-licence report {0} not posted: {1}", status, e.Message);
                return false;
            }
        }

        /// <summary>True when the last pre-licence answer names this kiosk's device type (setting "RM Device Type").</summary>
        public static bool AuditPreLicenseResult()
        {
            string device;
            return ReadLines("PreLicense.txt").TryGetValue("device", out device) &&
                string.Equals(device, Cfg.GetString(ServerKey, "RM Device Type", "Kiosk"), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Stores the licence that the server's last licence answer granted.</summary>
        public static void SetConfigInfoOnLicense(LoggingHelper logger)
        {
            string answer = Path.Combine(LicenseFolder, "LicenseAnswer.txt");
            if (!File.Exists(answer))
            {
                logger.LogErr("No licence answer to store");
                return;
            }
            File.WriteAllText(Path.Combine(LicenseFolder, "License.txt"), File.ReadAllText(answer) + "\nlicensed=" + DateTime.Now.ToString("s"));
            logger.LogInfo("Licence stored");
        }

        public static bool IsLicensed()
        {
            return File.Exists(Path.Combine(LicenseFolder, "License.txt"));
        }

        public static string WhenLicensed()
        {
            return ExtractLicenseValue("licensed");
        }

        public static string ExtractLicenseValue(string key)
        {
            string value;
            return ReadLines("License.txt").TryGetValue(key, out value) ? value : "";
        }

        public static string FindLatestSvrCommunication()
        {
            string file = Path.Combine(LicenseFolder, "LastContact.txt");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        /// <summary>The text key that tells what a server result code means.</summary>
        public static string GetDBTagFromError(int code)
        {
            return "REMOTE_MANAGEMENT_ERROR_" + code;
        }

        /// <summary>K-number as the server knows it: upper case with its leading K.</summary>
        public static string FormatKnumber(string knumber)
        {
            string k = (knumber ?? "").Trim().ToUpperInvariant();
            return k.StartsWith("K") ? k : "K" + k;
        }

        /// <summary>Keeps the time of each server answer, the pre-licence and licence answers, and drops the licence that a deactivation ends.</summary>
        internal static void RecordServerAnswer(string command, int code, string text)
        {
            Directory.CreateDirectory(LicenseFolder);
            File.WriteAllText(Path.Combine(LicenseFolder, "LastContact.txt"), DateTime.Now.ToString("s"));
            if (command == CatapultConnectionThread.CMD_PRELICENSE && (code == 0 || code == 3))
                File.WriteAllText(Path.Combine(LicenseFolder, "PreLicense.txt"), text);
            if (command == CatapultConnectionThread.CMD_LICENSE && code == 0)
                File.WriteAllText(Path.Combine(LicenseFolder, "LicenseAnswer.txt"), text);
            if (command == CatapultConnectionThread.CMD_DEACTIVATE && code == 0)
                File.Delete(Path.Combine(LicenseFolder, "License.txt"));
        }

        internal static Dictionary<string, string> ParseLines(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        private static Dictionary<string, string> ReadLines(string name)
        {
            string file = Path.Combine(LicenseFolder, name);
            return File.Exists(file) ? ParseLines(File.ReadAllText(file)) : new Dictionary<string, string>();
        }
    }
}
