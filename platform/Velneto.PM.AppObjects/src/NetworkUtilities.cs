using System.Net.NetworkInformation;

namespace Velneto.PM.General.Utilities
{
    public static class NetworkUtilities
    {
        /// <summary>Whether any network connection is up.</summary>
        public static bool IsOnline()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
