using Velneto.RetailPlatform.Config;

namespace Velneto.RetailPlatform.MultiheadHelper
{
    /// <summary>
    /// The order databases of a multihead installation: each slot keeps its orders in its own
    /// database (slot 0, the kiosk itself, in Kiosk; slot n in Kiosk&lt;n&gt;), and the business
    /// object ids a slot hands out start at slot * SlotIdRange.
    /// </summary>
    public partial class MultiheadHelper
    {
        public const int SlotIdRange = 1000000;

        /// <summary>The slot of the DPS (the order station): setting Multihead\DPSSlot, default 0.</summary>
        public static uint DPSSlot
        {
            get { return (uint)Cfg.GetInt("Multihead", "DPSSlot", 0); }
        }

        public static string GetDatabaseName(uint slot)
        {
            return slot == 0 ? "Kiosk" : "Kiosk" + slot;
        }

        /// <summary>The slot that made the business object with that id, and that slot's database.</summary>
        public static void GetSlotInfoFromBoId(int boId, out uint slot, out string dbName)
        {
            slot = (uint)(boId / SlotIdRange);
            dbName = GetDatabaseName(slot);
        }
    }
}
