using Velneto.RetailPlatform.Config;

namespace Velneto.DPS.AppObjects
{
    /// <summary>Which logical printer (destination) a physical printer device serves.</summary>
    public class DestinationInfoHelper
    {
        /// <summary>The device's LogicalPrinter setting, or null when it serves none.</summary>
        public string GetLogicalPrinter(string device)
        {
            string logical = Cfg.GetString(EnterOrderConfigHelper.DeviceKey(device), "LogicalPrinter", "");
            return string.IsNullOrEmpty(logical) ? null : logical;
        }
    }
}
