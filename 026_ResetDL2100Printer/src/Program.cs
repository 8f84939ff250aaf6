using System;
using System.Windows.Forms;
using ResetDL2100Printer;
using Velneto.RetailPlatform.Logging;

namespace ResetDL2100Printer
{
    static class Program
    {

        #region Member variables
        private static LoggingHelper _log;
        #endregion Member variables

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Empty means no argument was given, and the form then falls back to configuration.
            string ip_address = "";
            _log = new Velneto.RetailPlatform.Logging.LoggingHelper("ResetDL2100Printer");

            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the executable path, so only the first real argument is used and any
            // extra ones are ignored.
            if (args.GetLength(0) > 1)
            {
                // There is a parameter - the URL to link to
                ip_address = args[1];
                _log.LogWarn(string.Format("Using IP address passed in as command line parameter: {0}", ip_address));
            }

            // The application was passed a destination URL.
            // It must be the IP address to an Velneto DL2100 printer.

            try
            {
                Application.Run(new DL2100InternalWebPage(ip_address));
            }
            catch (Exception ex)
            {
                // Exceptions here skip FormClosing's exit-code handling, so the process ends with
                // the default code.
                _log.LogErr(string.Format("Unhandled exception caught in application:\r\n{0}", ex.Message));
            }
        }
    }
}
