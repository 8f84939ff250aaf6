using System;
using Velneto.RetailPlatform.Logging;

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
    /// Holds the order management state for the header button. It is Idle until the order
    /// processing reports another state through SetState; every change raises StateChange, on the
    /// caller's thread.
    /// </summary>
    public class OmButtonMonitor
    {
        private static readonly OmButtonMonitor s_instance = new OmButtonMonitor();

        private readonly object _lock = new object();
        private readonly LoggingHelper _log = new LoggingHelper("OmButtonMonitor");
        private OmSystemState _currentState = OmSystemState.Idle;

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
            get { lock (_lock) { return _currentState; } }
        }

        /// <summary>Sets the state; raises StateChange when it differs from the current one.</summary>
        public void SetState(OmSystemState state)
        {
            lock (_lock)
            {
                if (_currentState == state)
                {
                    return;
                }
                _currentState = state;
            }
            _log.LogInfo("Order management state: {0}", state);
            EventHandler handler = StateChange;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
