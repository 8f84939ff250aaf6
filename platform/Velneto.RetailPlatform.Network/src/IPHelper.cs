using System;
using System.Net.NetworkInformation;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Network
{
    /// <summary>
    /// The kiosk's network connection state. Connected means that some network adapter other than
    /// loopback or a tunnel is up. OnStatusChanged is raised (on a system thread) whenever the
    /// availability or the addresses of the adapters change.
    /// </summary>
    public static class IPHelper
    {
        public delegate void StatusChanged();

        private static readonly object s_lock = new object();
        private static readonly LoggingHelper s_log = new LoggingHelper("IPHelper");
        private static StatusChanged s_statusChanged;
        /// <summary>
        /// The system events are hooked once and stay hooked after all handlers are removed.
        /// </summary>
        private static bool s_hooked;

        /// <summary>The first handler hooks the system's network change events.</summary>
        public static event StatusChanged OnStatusChanged
        {
            add
            {
                lock (s_lock)
                {
                    s_statusChanged += value;
                    if (!s_hooked)
                    {
                        // NetworkChange raises these on a thread pool thread, so UI handlers must
                        // marshal to the UI thread.
                        NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;
                        NetworkChange.NetworkAddressChanged += NetworkAddressChanged;
                        s_hooked = true;
                    }
                }
            }
            remove
            {
                lock (s_lock)
                {
                    s_statusChanged -= value;
                }
            }
        }

        /// <summary>
        /// The adapters are queried on every call. An adapter that is up does not prove a server
        /// can be reached.
        /// </summary>
        public static bool GetConnected()
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus == OperationalStatus.Up
                    && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && adapter.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                {
                    return true;
                }
            }
            return false;
        }

        private static void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            RaiseStatusChanged();
        }

        private static void NetworkAddressChanged(object sender, EventArgs e)
        {
            RaiseStatusChanged();
        }

        private static void RaiseStatusChanged()
        {
            StatusChanged handler;
            lock (s_lock)
            {
                // The delegate is copied under the lock and called outside it, so a handler can
                // add or remove handlers without deadlock.
                handler = s_statusChanged;
            }
            if (handler == null)
            {
                return;
            }
            // Each handler is called on its own, so one that throws is logged and the rest still
            // run.
            foreach (StatusChanged h in handler.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception ex)
                {
                    s_log.LogErr("OnStatusChanged handler: {0}", ex);
                }
            }
        }
    }
}
