using System;
using System.Collections.Generic;
using System.Globalization;
using MhuLib;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.SlotBroker
{
    /// <summary>
    /// The slot table of a multi-kiosk (multihead) installation: each sub-key of
    /// SlotBrokerValues\Slots is named by a slot number and holds the ComputerName of the kiosk
    /// assigned to that slot, its Group, and optionally the Address to reach it by. The table is
    /// read on first use and again by Refresh.
    /// </summary>
    public static class SlotBrokerHelper
    {
        public const string SlotsKey = @"SlotBrokerValues\Slots";

        private static readonly object s_lock = new object();
        private static readonly LoggingHelper s_log = new LoggingHelper("SlotBrokerHelper");
        private static Dictionary<int, SlotEntry> s_slots;

        private class SlotEntry
        {
            public string ComputerName;
            public string Group;
            public string Address;
        }

        public static string GetMyComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>The group of the kiosk of that computer name (ignoring case); "" when it has no slot.</summary>
        public static string GetGroup(string computerName)
        {
            SlotEntry entry = FindComputer(computerName);
            return entry == null ? string.Empty : entry.Group;
        }

        /// <summary>The slot assigned to this computer; 0 when it has none.</summary>
        public static int GetMySlot()
        {
            string me = GetMyComputerName();
            foreach (KeyValuePair<int, SlotEntry> slot in Slots)
            {
                if (string.Equals(slot.Value.ComputerName, me, StringComparison.OrdinalIgnoreCase))
                {
                    return slot.Key;
                }
            }
            return 0;
        }

        /// <summary>Reads the slot table from the settings again.</summary>
        public static void Refresh()
        {
            Dictionary<int, SlotEntry> slots = new Dictionary<int, SlotEntry>();
            foreach (string name in Cfg.GetSubKeyNames(SlotsKey))
            {
                int number;
                if (!int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    s_log.LogWarn("Slot key '{0}' is not a slot number", name);
                    continue;
                }
                string key = SlotsKey + @"\" + name;
                SlotEntry entry = new SlotEntry();
                entry.ComputerName = Cfg.GetString(key, "ComputerName", string.Empty);
                entry.Group = Cfg.GetString(key, "Group", string.Empty);
                entry.Address = Cfg.GetString(key, "Address", string.Empty);
                slots[number] = entry;
            }
            lock (s_lock)
            {
                s_slots = slots;
            }
        }

        public static bool IsSlotAssigned(int slot)
        {
            SlotEntry entry;
            return Slots.TryGetValue(slot, out entry) && entry.ComputerName.Length > 0;
        }

        /// <summary>The computer assigned to the slot; "" when the slot is not assigned.</summary>
        public static string GetComputerName(int slot)
        {
            SlotEntry entry;
            return Slots.TryGetValue(slot, out entry) ? entry.ComputerName : string.Empty;
        }

        /// <summary>Pings the kiosk of that computer name, at its slot's Address when one is set.</summary>
        public static bool Ping(string computerName)
        {
            if (string.IsNullOrEmpty(computerName))
            {
                return false;
            }
            SlotEntry entry = FindComputer(computerName);
            string host = entry != null && entry.Address.Length > 0 ? entry.Address : computerName;
            bool reply = NetUtil.Ping(host);
            s_log.LogInfo("Ping {0} ({1}): {2}", computerName, host, reply);
            return reply;
        }

        private static Dictionary<int, SlotEntry> Slots
        {
            get
            {
                lock (s_lock)
                {
                    if (s_slots != null)
                    {
                        return s_slots;
                    }
                }
                Refresh();
                lock (s_lock)
                {
                    return s_slots;
                }
            }
        }

        private static SlotEntry FindComputer(string computerName)
        {
            if (string.IsNullOrEmpty(computerName))
            {
                return null;
            }
            foreach (SlotEntry entry in Slots.Values)
            {
                if (string.Equals(entry.ComputerName, computerName, StringComparison.OrdinalIgnoreCase))
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
