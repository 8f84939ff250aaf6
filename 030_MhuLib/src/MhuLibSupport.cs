using System;
using System.IO;
using Velneto.RetailPlatform.Config;

namespace MhuLib
{
    /// <summary>
    /// How FileCopier treats a destination file that already exists.
    /// </summary>
    public enum OverwriteMode
    {
        Always,
        OnlyIfNewer,
        Never
    }

    /// <summary>
    /// Reads MhuLib's own settings files (the Configuration/Key/Value format) and its demo switch.
    /// </summary>
    public static class ConfigHelper
    {
        public static string GetString(string configFile, string key, string valueName, string defaultValue)
        {
            if (!File.Exists(configFile))
                return defaultValue;
            return new XmlStreamConfigSet(File.ReadAllText(configFile)).GetValue(key, valueName, defaultValue);
        }

        /// <summary>
        /// True when the bit given is set in the MhuSettings DemoMode value; off unless set.
        /// </summary>
        public static bool DemoMode(int flag)
        {
            return (Cfg.GetInt("MhuSettings", "DemoMode", 0) & flag) != 0;
        }
    }
}
