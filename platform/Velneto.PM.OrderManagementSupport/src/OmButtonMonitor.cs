using System;

namespace Velneto.PM.OrderManagementSupport
{
    /// <summary>
    /// The state of the order management system as the header button shows it.
    /// </summary>
    public enum OmSystemState
    {
        /// <summary>No order is being worked on.</summary>
        Idle = 0,

        /// <summary>Orders are being processed.</summary>
        Processing,

        /// <summary>An order needs the operator's attention.</summary>
        Attention,

        /// <summary>Order processing has stopped.</summary>
        Fatal,

        /// <summary>A warning that is shown with the alert image.</summary>
        Alert
    }

    /// <summary>
    /// The order management state for the header button. No order processing runs in this
    /// program, so it stays Idle and StateChange is not raised.
    /// </summary>
    public class OmButtonMonitor
    {
        private static readonly OmButtonMonitor s_instance = new OmButtonMonitor();

        public event EventHandler StateChange;

        private OmButtonMonitor()
        {
        }

        public static OmButtonMonitor Instance
        {
            get { return s_instance; }
        }

        public OmSystemState CurrentState
        {
            get { return OmSystemState.Idle; }
        }
    }
}
