using Velneto.RetailPlatform.SlotBroker;

namespace Velneto.RetailPlatform.MultiheadHelper
{
    /// <summary>
    /// This kiosk's place in a multihead installation.
    /// </summary>
    public partial class MultiheadHelper
    {
        /// <summary>The slot that the slot table assigns to this computer; 0 for a kiosk without one.</summary>
        public static uint SlotNumber
        {
            get { return (uint)SlotBrokerHelper.GetMySlot(); }
        }
    }
}
