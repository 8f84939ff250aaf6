using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.DestinationSupport
{
    /// <summary>
    /// The output destinations (logical printers) of each kiosk slot. A destination's service-level
    /// fields are kept in DestinationValues\Slot{n}\{logical destination}\ServiceLevel (value name =
    /// field, value = its setting); what has been read is cached until ClearDestinationCache.
    /// </summary>
    public class DestinationMgr
    {
        public const string DestinationsKey = "DestinationValues";

        private static readonly DestinationMgr s_mgr = new DestinationMgr();

        private readonly object _lock = new object();
        private readonly Dictionary<string, Hashtable> _serviceLevels = new Dictionary<string, Hashtable>(StringComparer.OrdinalIgnoreCase);
        private readonly LoggingHelper _log = new LoggingHelper("DestinationMgr");

        public static DestinationMgr Mgr
        {
            get { return s_mgr; }
        }

        /// <summary>Forgets the cached destination data; it is read from the settings again.</summary>
        public void ClearDestinationCache()
        {
            lock (_lock)
            {
                _serviceLevels.Clear();
            }
            _log.LogInfo("Destination cache cleared");
        }

        /// <summary>
        /// Sets the given service-level fields of a slot's logical destination; fields not in data
        /// keep their settings.
        /// </summary>
        public void UpdateServiceLevel(uint slot, string logicalDestination, Hashtable data)
        {
            string key = ServiceLevelKey(slot, logicalDestination);
            lock (_lock)
            {
                Hashtable levels = ReadServiceLevel(key);
                foreach (DictionaryEntry field in data)
                {
                    string name = Convert.ToString(field.Key, CultureInfo.InvariantCulture);
                    string value = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
                    if (!Cfg.SetString(key, name, value))
                    {
                        _log.LogErr("UpdateServiceLevel: cannot write {0}/{1}", key, name);
                        continue;
                    }
                    levels[name] = value;
                }
            }
            _log.LogInfo("UpdateServiceLevel slot {0} '{1}': {2} field(s)", slot, logicalDestination, data.Count);
        }

        /// <summary>
        /// The logical destinations of a slot (sub-keys of DestinationValues\Slot{n}) whose MediaType
        /// is the media and whose Enabled is true; false when the slot has no destinations.
        /// </summary>
        public bool GetEnabledDestinationsForMediaType(eMediaType media, int slot, out string[] keys)
        {
            string slotKey = string.Format(CultureInfo.InvariantCulture, @"{0}\Slot{1}", DestinationsKey, slot);
            List<string> enabled = new List<string>();
            string[] destinations = Cfg.GetSubKeyNames(slotKey);
            foreach (string destination in destinations ?? new string[0])
            {
                string key = slotKey + "\\" + destination;
                if (Cfg.GetString(key, "MediaType", "") == media.ToString() && Cfg.GetBool(key, "Enabled", false))
                    enabled.Add(destination);
            }
            keys = enabled.ToArray();
            return destinations != null && destinations.Length > 0;
        }

        private Hashtable ReadServiceLevel(string key)
        {
            Hashtable levels;
            if (!_serviceLevels.TryGetValue(key, out levels))
            {
                levels = new Hashtable();
                foreach (string name in Cfg.GetValueNames(key))
                {
                    levels[name] = Cfg.GetString(key, name);
                }
                _serviceLevels[key] = levels;
            }
            return levels;
        }

        private static string ServiceLevelKey(uint slot, string logicalDestination)
        {
            return string.Format(CultureInfo.InvariantCulture, @"{0}\Slot{1}\{2}\ServiceLevel", DestinationsKey, slot, logicalDestination);
        }
    }
}
