using System.Text;
using Velneto.RetailPlatform.Network;

namespace Velneto.DPS.Admin
{
    public partial class FormDevHealthChecks
    {
        /// <summary>
        /// Logs whether the kiosk is connected to a network, with the memory and disk results.
        /// </summary>
        private void GetNetworkStatus()
        {
            StringBuilder logText = new StringBuilder();
            logText.AppendFormat("Network\t{0}\n", IPHelper.GetConnected() ? "Connected" : "Disconnected");
            MyController.LogMsg(logText.ToString());
        }
    }
}
