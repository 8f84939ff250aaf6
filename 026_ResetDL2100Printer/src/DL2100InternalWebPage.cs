using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows.Forms;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using ResetDL2100Printer;

namespace ResetDL2100Printer
{
    /// <summary>
    /// Hidden form that drives a WebBrowser through the printer's status and maintenance pages.
    /// Every exit path sets _exitResult before calling Application.Exit, and FormClosing turns it
    /// into the process exit code.
    /// </summary>
    public class DL2100InternalWebPage : System.Windows.Forms.Form
    {
        /// <summary>
        /// The numeric values are the process exit codes, so callers depend on them and they must
        /// not be renumbered.
        /// </summary>
        public enum ExitResult
        {
            SuccessReadyToPrint   = 0,
            SuccessPrinterNotReady = 1,
            Error                 = 2,
            NoNetworkDL2100       = 3,
            NotFound              = 4
        }

        #region DLL imports
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);
        [DllImport("kernel32.dll")]
        private static extern bool FreeConsole();
        #endregion

        #region Constants
        /// <summary>
        /// Passing -1 to AttachConsole attaches to the console of the launching process, so a
        /// WinForms app can still print its result line there.
        /// </summary>
        private const int ATTACH_PARENT_PROCESS     = -1;

        /// <summary>
        /// 1 * 60 * 1000 = 60000 ms. It is restarted at every page load and ping, so it bounds each
        /// step rather than the whole run.
        /// </summary>
        private const int NAVIGATION_TIMEOUT        = 1 * 60 * 1000;      // milli-seconds: 1 minute

        private const int MAX_PING_ATTEMPTS         = 20;
        private const int SLEEP_BETWEEN_PING_ATTEMPTS = 1000;   // milli-seconds 
        /// <summary>
        /// This delay comes after the printer answers pings again, so the status page is read a
        /// little later than the first successful ping.
        /// </summary>
        private const int SLEEP_FOR_FINAL_STATUS    = 3000;     // milli-seconds - time to sleep allowing printer to fully come on line after reset

        private const string PRIVATE_CONFIG_LOC     = "ConfigConnectPrinterPrivate";
        private const string CONNECTION_TYPES       = "ConnectionTypes";
        private const string DL2100PRINTER          = "KODAKDL2100PRINTER";
        private const string ETHERNET               = "ETHERNET";
        #endregion

        #region Member variables
        /// <summary>
        /// Static, but only one form is ever created per process. It is cleared in CleanupTimer so
        /// SetNavigationTimeout can tell "not yet created" from "running".
        /// </summary>
        private static System.Timers.Timer _timeoutController = null;
        private WebBrowser _wb = null;
        private LoggingHelper _log;
        private ExitResult _exitResult = ExitResult.Error;
        private bool _bExitApp = false;
        private string _password;
        private string _printerStatus = "";
        private string _DL2100_url = "";
        #endregion

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DL2100InternalWebPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(-133, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DL2100InternalWebPage";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DL2100InternalWebPage_FormClosing);
            this.Load += new System.EventHandler(this.DL2100InternalWebPage_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void DL2100InternalWebPage_Load(object sender, EventArgs e)
        {
            // Set by the constructor when it bails out before navigating. Exiting from Load rather
            // than the constructor lets the message loop start, so FormClosing still reports the
            // exit code.
            if (_bExitApp)
            {
                Application.Exit();
            }
        }

        private void DL2100InternalWebPage_FormClosing(object sender, FormClosingEventArgs e)
        {
            CleanupTimer();
            CleanupBrowser();

            // The exit code is set here, not where the outcome is decided, so the value seen last
            // before closing is the one the process returns.
            Environment.ExitCode = (int)_exitResult;

            string sExitStatus;
            switch (_exitResult)
            {
                case ExitResult.Error:
                    sExitStatus = "ERROR: Printer reset FAILED - see event log for errors";
                    break;
                case ExitResult.NoNetworkDL2100:
                    sExitStatus = "READY_SUCCESS: No action taken - no DL2100 configured for the network";
                    break;
                case ExitResult.NotFound:
                    sExitStatus = string.Format("ERROR: Printer with IP address {0} was not found - it might be off line", _DL2100_url);
                    break;
                case ExitResult.SuccessReadyToPrint:
                case ExitResult.SuccessPrinterNotReady:
                    sExitStatus = string.Format("READY_SUCCESS - Printer status: '{0}'", string.IsNullOrEmpty(_printerStatus) ? "[see event log for errors]" : _printerStatus);
                    break;
                default:
                    sExitStatus = "WARNING: Undefined exitCode - see event log for status";
                    break;
            }
            if (!string.IsNullOrEmpty(sExitStatus))
            {
                try
                {
                    // This fails when there is no parent console, for example when the tool is
                    // launched from a shortcut. In that case the line is simply not written, and
                    // the exit code still carries the result.
                    // Off Windows the process already writes to its parent's console.
                    if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    {
                        Console.WriteLine(sExitStatus);
                    }
                    else if (AttachConsole(ATTACH_PARENT_PROCESS))
                    {
                        Console.WriteLine(sExitStatus);
                        FreeConsole();
                    }
                }
                catch (System.IO.IOException ex)
                {
                    _log.LogErr(string.Format("Exception caught in Program on form closing when attaching to console:\r\n{0}", ex.Message));
                }
            }
        }

        #region Timeout handling
        private void CleanupTimer()
        {
            // The System.Timers.Timer raises Elapsed on a thread-pool thread, so cleanup is
            // marshalled to the UI thread before touching form state.
            if (InvokeRequired)
            {
                MethodInvoker cleanup = new MethodInvoker(CleanupTimer);
                Invoke(cleanup);
            }
            else
            {
                if (_timeoutController != null)
                {
                    _timeoutController.Elapsed -= new ElapsedEventHandler(this.OnNavigationTimedOutEvent);
                    _timeoutController.Stop();
                    _timeoutController.Close();
                    _timeoutController.Dispose();
                    _timeoutController = null;
                }
            }
        }

        private void CleanupBrowser()
        {
            if (InvokeRequired)
            {
                MethodInvoker cleanup = new MethodInvoker(CleanupBrowser);
                Invoke(cleanup);
            }
            else
            {
                if (_wb != null)
                {
                    _wb.Stop();
                    _wb.Dispose();
                    _wb = null;
                }
            }
        }

        private void SetNavigationTimeout()
        {
            if (_timeoutController == null)
            {
                _timeoutController = new System.Timers.Timer(NAVIGATION_TIMEOUT);
            }
            else
            {
                // Reset the timeout
                _timeoutController.Stop();
            }

            // Unsubscribe before subscribing, so calling this repeatedly never stacks duplicate
            // handlers.
            _timeoutController.Elapsed -= new ElapsedEventHandler(this.OnNavigationTimedOutEvent);
            _timeoutController.Elapsed += new ElapsedEventHandler(this.OnNavigationTimedOutEvent);
            // Setting Enabled after Stop restarts the full interval, which is what makes each call
            // a reset.
            _timeoutController.Enabled = true;
        }

        private void OnNavigationTimedOutEvent(Object source, ElapsedEventArgs e)
        {
            // A null timer means cleanup already ran, so _exitResult is left alone. Exit is still
            // requested either way.
            if (_timeoutController != null)
            {
                _timeoutController.Elapsed -= new ElapsedEventHandler(this.OnNavigationTimedOutEvent);
                _timeoutController.Enabled = false;
                _log.LogErr("No response from printer.");
                // This runs on a timer thread while a page handler may also be writing
                // _exitResult. Whichever writes last wins.
                _exitResult = ExitResult.Error;
            }
            Application.Exit();
        }
        #endregion

        public DL2100InternalWebPage(string url)
        {
            InitializeComponent();
            _log = new LoggingHelper("ResetDL2100Printer");

            // An empty argument only falls back to configuration when SystemBase is set. Otherwise
            // the empty string fails validation below and yields Error.
            if (url == "" && Environment.GetEnvironmentVariable("SystemBase") != null)
            {
                // This tool is being launched by a user - try to get the configured printer IP address
                url = GetConfiguredPrinter();
                if (string.IsNullOrEmpty(url))
                {
                    _log.LogInfo("No DL2100 printer is configured for the network on this device. Taking no action.");
                    _exitResult = ExitResult.NoNetworkDL2100;
                    _bExitApp = true;
                    return;
                }
            }
            // Only dotted IPv4 is accepted. A host name or an address with a port is rejected with
            // Error.
            if (!ValidateIPAddressFormat(url))
            {
                _log.LogErr(string.Format("Invalid IPv4 IP Address: '{0}'.\r\nMust be in the format x . x . x . x where x is called an octet and must be a decimal value between 0 and 255.\r\n", url));
                _exitResult = ExitResult.Error;
                _bExitApp = true;
                return;
            }
            // Ping the printer to see if it's on line.
            IPStatus ipStatus = PingPrinter(url);
            // The tool never navigates to an address that does not answer ping, and reports
            // NotFound (4) instead.
            if (ipStatus != IPStatus.Success)
            {
                _log.LogWarn(string.Format("Cannot find printer with IP Address '{0}' (it could be off line). Ping status = {1}", url, ipStatus.ToString()));
                _exitResult = ExitResult.NotFound;
                _bExitApp = true;
                return;
            }

            _wb = new WebBrowser();
            if (_wb != null)
            {
                _DL2100_url = url;      // Set the printer's IP Address

                // The timeout is started before the first Navigate, so a printer that never
                // answers still ends the process.
                SetNavigationTimeout(); // Set exception anchor :)

                _wb.ScriptErrorsSuppressed = true; // Suppressing the Javascript ERRORS

                _log.LogInfo(string.Format("Connecting to printer with IP address: {0}", _DL2100_url));

                // We want to get the MAC address at this page.
                NavigateToStatusPage(false);
            }
            else
            {
                _log.LogErr("ERROR: Failed to create Web Browser!");
                _exitResult = ExitResult.Error;
                _bExitApp = true;
            }
        }
        #region Navigate to URLs
        /// <summary>
        /// Each handler detaches itself on entry, because the same control fires DocumentCompleted
        /// for every later navigation. Without that, a handler would run again on the next page.
        /// </summary>
        private void NavigateToStatusPage(bool bGetStatus)
        {
            if (bGetStatus)
            {
                // Set the callback to get the printer status configuration API
                _wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnStatusPageLoaded_GetStatus);
            }
            else
            {
                // Set the callback to get the printer MAC Address to construct the passcode
                _wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnStatusPageLoaded_GetMACAddress);
            }

            // Go to the printer status web page
            string url = string.Format("http://{0}/status.htm", _DL2100_url);
            _wb.Navigate(url);
        }

        private void OnStatusPageLoaded_GetMACAddress(object sender, EventArgs e)
        {
            _wb.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(this.OnStatusPageLoaded_GetMACAddress);

            // Called at every stage so the 60 s limit measures time since the last progress.
            SetNavigationTimeout();

            HtmlDocument doc = _wb.Document;
            // The title check guards against some other device answering at that address.
            if (!doc.Title.Equals("Velneto DL2100", StringComparison.OrdinalIgnoreCase))
            {
                _log.LogErr(string.Format("The IP Address '{0}' does not appear to be for a DL2100 printer: '{1}'", _DL2100_url, doc.Title));
                _exitResult = ExitResult.Error;
                Application.Exit();
                return;
            }

            HtmlElementCollection elements = doc.GetElementsByTagName("TD");
            string previous = "";
            foreach (HtmlElement element in elements)
            {
                string listName = element.GetAttribute("className");
                if (!string.IsNullOrEmpty(listName) && listName.Equals("onlineTopic", StringComparison.OrdinalIgnoreCase))
                {
                    string status = element.InnerHtml;
                    // The MAC value is the onlineTopic cell right after the cell reading "MAC
                    // Address". 17 characters is six 2-digit hex pairs with five colons.
                    if (!string.IsNullOrEmpty(previous) && previous.Equals("MAC Address", StringComparison.OrdinalIgnoreCase) && status.Length == 17)
                    {
                        string[] sMACAddress = status.Split(':');
                        if (sMACAddress.GetLength(0) == 6 && sMACAddress[3].Length == 2 && sMACAddress[4].Length == 2 && sMACAddress[5].Length == 2)
                        {
                            // The password is the last three octets with the colons removed. For
                            // example, 00:1A:2B:3C:4D:5E gives "3C4D5E".
                            _password = sMACAddress[3] + sMACAddress[4] + sMACAddress[5];
                            break;
                        }
                    }
                    previous = status;
                }
            }
            // If no cell matched, the maintenance page is never requested.
            if (string.IsNullOrEmpty(_password))
            {
                _log.LogErr("Unable to obtain MAC address for printer.");
                _exitResult = ExitResult.Error;
                Application.Exit();
                return;
            }

            NavigateToMaintenancePage();
        }

        private void OnStatusPageLoaded_GetStatus(object sender, EventArgs e)
        {
            _wb.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(this.OnStatusPageLoaded_GetStatus);

            SetNavigationTimeout();

            const string bold = "B";

            HtmlDocument doc = _wb.Document;
            if (!doc.Title.Equals("Velneto DL2100", StringComparison.OrdinalIgnoreCase))
            {
                _log.LogErr(string.Format("The IP Address '{0}' does not appear to be for a DL2100 printer: '{1}'", _DL2100_url, doc.Title));
                _exitResult = ExitResult.Error;
                Application.Exit();
                return;
            }
            // This page and "success" means we ONLY HAVE TO RESET the printer !!
            // See CRE-8721 - Webpage will have the same font for the Status as the other variable
            // It will be scanned from the HTML for the desired "Ready To Print" status if not
            // "Ready To Print" then it will be set as "check printer connection" but still "success" because
            // after we changed the setting of the printer it may take for a while until the 
            // printer_status variable reflects the "Ready To Print" !!

            _exitResult = ExitResult.SuccessReadyToPrint;
            HtmlElementCollection divs = doc.GetElementsByTagName("DIV");
            foreach (HtmlElement div in divs)
            {
                string listName = div.GetAttribute("className");
                if (!string.IsNullOrEmpty(listName) && listName.Equals("param3", StringComparison.OrdinalIgnoreCase))
                {
                    HtmlElementCollection children = div.All;
                    string previous = "";
                    foreach (HtmlElement child in children)
                    {
                        // The status text is the first FONT element directly after a B element
                        // inside a param3 div whose content is plain text with no markup.
                        if (child.TagName.Equals("FONT", StringComparison.OrdinalIgnoreCase) && previous.Equals(bold, StringComparison.OrdinalIgnoreCase) && child.InnerHtml == child.InnerText)
                        {
                            _printerStatus = child.InnerText;
                            _log.LogInfo(string.Format("Reset DL2100 printer task complete with printer status: '{0}'", _printerStatus));
                            // Any other text, including case differences, still counts as success
                            // but returns exit code 1.
                            if (child.InnerText.CompareTo("Ready To Print") != 0)
                            {
                                _exitResult = ExitResult.SuccessPrinterNotReady;
                            }
                            break;
                        }
                        previous = child.TagName;
                    }
                }
            }
            Application.Exit();
        }

        /// <summary>
        /// Blocks the UI thread for up to MAX_PING_ATTEMPTS iterations of one ping plus a 1 s
        /// sleep, so about 20 s or more. This only returns true if at least one ping failed before
        /// a later one succeeds. A printer that never drops off is treated as not reset.
        /// </summary>
        private bool WaitForPrinterReset()
        {
            // Wait until the printer is back on line
            bool bReset = false;
            bool bOnLine = false;
            IPStatus lastStatus = IPStatus.Unknown;
            for (int ii = 0; ii < MAX_PING_ATTEMPTS; ii++)
            {
                // Refreshing the timeout on each ping keeps the 60 s navigation timer from firing
                // during this wait.
                SetNavigationTimeout();
                lastStatus = PingPrinter(_DL2100_url);
                if (lastStatus == IPStatus.Success)
                {
                    // wait for the printer to go off line and come back online
                    if (bReset)
                    {
                        _log.LogInfo("Printer is back online.");
                        bOnLine = true;
                        break;
                    }
                }
                else
                {
                    bReset = true;
                }
                System.Threading.Thread.Sleep(SLEEP_BETWEEN_PING_ATTEMPTS);
            }

            return bOnLine;
        }

        private void NavigateToMaintenancePage()
        {
            // Go to the maintenance page, using Basic Authentication with username = root, password = last 6 characters of the MAC address.
            UriBuilder builder = new UriBuilder(string.Format("http://{0}/initial_head.htm", _DL2100_url));
            // Credentials are carried in the URI for Basic authentication.
            builder.UserName = "root";
            builder.Password = _password;
            _wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnMaintenancePageLoaded);
            _wb.Navigate(builder.Uri);
        }

        private void OnMaintenancePageLoaded(object sender, System.EventArgs e)
        {
            SetNavigationTimeout();

            _wb.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(this.OnMaintenancePageLoaded);

            bool bDidReset = false;
            HtmlDocument doc = _wb.Document;
            // A failed login shows the printer's normal titled page or an error page. The
            // maintenance frame page is expected to have an empty title, so any non-empty title is
            // treated as failure.
            if (doc.Title.Equals("Velneto DL2100", StringComparison.OrdinalIgnoreCase)
                || doc.Title.Equals("Internet Explorer cannot display the webpage", StringComparison.OrdinalIgnoreCase)
                || !doc.Title.Equals("")
               )
            {
                _log.LogErr("Unable to log in to printer maintenance page. Authentication failed.");
                _exitResult = ExitResult.Error;
                Application.Exit();
                return;
            }

            HtmlElementCollection allElements = doc.GetElementsByTagName("INPUT");
            foreach (HtmlElement input in allElements)
            {

                if ((input.GetAttribute("NAME").Equals("WLSINITIAL", StringComparison.OrdinalIgnoreCase)) &&
                    input.GetAttribute("TYPE").Equals("hidden", StringComparison.OrdinalIgnoreCase))
                {
                    // Changing the hidden WLSINITIAL field to WLSRESETPRN is what selects the
                    // reset action when form1 is posted.
                    input.SetAttribute("VALUE", "WLSRESETPRN");
                    bDidReset = true;
                    break;
                }
            }
            if (bDidReset)
            {
                HtmlElement form = _wb.Document.GetElementById("form1");
                if (form != null)
                {
                    // If form1 is absent nothing is posted, yet the wait below still runs and then
                    // ends with Error because the printer never drops off.
                    form.InvokeMember("submit");
                }

                _log.LogInfo("Reset / Restore is executed now !  It will take about 30-60 seconds. Waiting for printer...");
                // The POST made, the DL2100 printer does reset !!
                // So we just wait until the printer is back online
                if (WaitForPrinterReset())
                {
                    // Sleep for 3 seconds so printer can be fully reset - because we will get the printer's status from this call!
                    System.Threading.Thread.Sleep(SLEEP_FOR_FINAL_STATUS);
                    // Returning here leaves the form open; the status-page handler sets the final
                    // result and exits.
                    NavigateToStatusPage(true);
                    return;
                }
                _log.LogErr("Printer did not come back on line after reset attempt.");
                _exitResult = ExitResult.Error;
            }
            else
            {
                _log.LogErr("Failed to find 'WLSINITIAL' - cannot reset printer.");
                _exitResult = ExitResult.Error;
            }
            Application.Exit();
        }

#endregion

        #region Utilities
        private string GetConfiguredPrinter()
        {
            string sIPAddress = "";

            try
            {
                string sPrinterConfigLoc = ConfigUtil.PathCombine(PRIVATE_CONFIG_LOC, DL2100PRINTER);
                // With no printer key, or a connection type other than USB or ETHERNET, the empty
                // string is returned. The constructor reports that as NoNetworkDL2100.
                if (Velneto.RetailPlatform.Config.Cfg.KeyExists(sPrinterConfigLoc))
                {
                    string sConnectType = Velneto.RetailPlatform.Config.Cfg.GetString(sPrinterConfigLoc, "CurrentConnection");
                    if (sConnectType.CompareTo("USB") == 0)
                    {
                        _log.LogWarn("The DL2100 printer on this system is connected via USB - cannot reset this printer.");
                        return sIPAddress;
                    }
                    if (sConnectType.CompareTo(ETHERNET) == 0)
                    {
                        sPrinterConfigLoc = ConfigUtil.PathCombine(sPrinterConfigLoc, CONNECTION_TYPES);
                        sIPAddress = Cfg.GetString(ConfigUtil.PathCombine(sPrinterConfigLoc, ETHERNET), "LastKnownIP");
                    }
                }
            }
            catch (Exception ex)
            {
                // Configuration errors are logged and treated the same as no configured printer.
                _log.LogErr(string.Format("Exception caught while attempting to obtain configured printer info from {0}:\r\n\r\n{1}", PRIVATE_CONFIG_LOC, ex.Message));
            }
            return sIPAddress;
        }


        // Ping the printer to see if it is online 
        private IPStatus PingPrinter(string sIPAddress)
        {
            // Returns Unknown for an empty address without sending anything. Send exceptions are
            // also returned as Unknown, which counts as offline.
            if (string.IsNullOrEmpty(sIPAddress))
            {
                return IPStatus.Unknown;
            }
            IPStatus status = IPStatus.Unknown;
            System.Net.NetworkInformation.Ping pingRequest = new System.Net.NetworkInformation.Ping();
            try
            {
                PingReply pingReply = pingRequest.Send(sIPAddress);
                status = pingReply.Status;
            }
            catch (Exception ex)
            {
                _log.LogWarn(string.Format("Exception caught while trying to ping the printer:\r\n{0}", ex.Message));
            }
            return status;
        }

        // Validate format of the IPv4 address

        private bool ValidateIPAddressFormat(string sIPAddress)
        {
            if (string.IsNullOrEmpty(sIPAddress))
            {
                return false;
            }
            // Each octet allows 0-255. The 1?[0-9]{2} branch also accepts zero-padded two-digit
            // forms such as "05", but not "005".
            Regex ipPattern = new Regex("^(25[0-5]|2[0-4][0-9]|1?[0-9]{2}|[0-9])\\.(25[0-5]|2[0-4][0-9]|1?[0-9]{2}|[0-9])\\.(25[0-5]|2[0-4][0-9]|1?[0-9]{2}|[0-9])\\.(25[0-5]|2[0-4][0-9]|1?[0-9]{2}|[0-9])$");
            return ipPattern.IsMatch(sIPAddress);
        }

        #endregion
    }
}
