using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// Printer settings in the PrinterSettings config set, one key per printer; its
    /// MaintenanceMode value keeps the print engine from sending work to that printer.
    /// SetParameters selects the printer that PrinterMaintenanceMode writes.
    /// </summary>
    public class PrinterSetupSettings
    {
        public const string PrintersKey = "PrinterSettings";

        private static readonly PrinterSetupSettings s_instance = new PrinterSetupSettings();
        private readonly LoggingHelper m_log = new LoggingHelper("PrinterSetupSettings");
        private string m_printer;

        public static PrinterSetupSettings Instance
        {
            get { return s_instance; }
        }

        /// <summary>Selects the printer the following settings apply to; index and option are kept for the caller's form only.</summary>
        public void SetParameters(string printer, int index, string option)
        {
            m_printer = printer;
        }

        /// <summary>Maintenance mode of the printer chosen with SetParameters.</summary>
        public bool PrinterMaintenanceMode
        {
            set { SetMaintenanceMode(m_printer, value); }
        }

        public void SetAllPrintersToMaintenanceMode(bool on)
        {
            foreach (string printer in Cfg.GetSubKeyNames(PrintersKey))
                SetMaintenanceMode(printer, on);
        }

        private void SetMaintenanceMode(string printer, bool on)
        {
            if (string.IsNullOrEmpty(printer))
            {
                m_log.LogWarn("No printer selected for maintenance mode {0}", on);
                return;
            }
            if (!Cfg.SetString(PrintersKey + "\\" + printer, "MaintenanceMode", on ? "true" : "false"))
                m_log.LogErr("Could not set maintenance mode {0} for printer {1}", on, printer);
            else
                m_log.LogInfo("Printer {0} maintenance mode {1}", printer, on);
        }
    }
}
