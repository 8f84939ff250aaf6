using System;
using System.Collections.Generic;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// A network check: ping reaches the places, TestConnection uses them (PathsToCheck comes from
    /// the check's settings).
    /// </summary>
    public interface INetWorkHCCommunication
    {
        bool ping(string[] pathsToCheck);
        bool TestConnection(string[] pathsToCheck);
    }

    /// <summary>
    /// The network health checks. Each sub-key of the NetworkHealthChecks config set is one check
    /// (its name the KeyName, an enabler name) with the values DatabaseKey, PingClass (the
    /// INetWorkHCCommunication class, "Type, Assembly"), PathsToCheck (comma list), and the
    /// results Label, LastStatus and LastChecked. Results are written through the static
    /// CurrentEnabler / CurrentKeyName / Value triple.
    /// </summary>
    public static class NetworkHealthCheckHelper
    {
        public const string ChecksKey = "NetworkHealthChecks";

        private static readonly LoggingHelper s_log = new LoggingHelper("NetworkHealthCheckHelper");

        public enum NetworkHCStatus
        {
            Success,
            Fail,
            Unused
        }

        public class NetworkHealthCheckDefinition
        {
            public NetworkHealthCheckDefinition(string keyName, string keyPath)
            {
                KeyName = keyName;
                KeyPath = keyPath;
                DatabaseKey = Read("DatabaseKey", keyName);
            }

            public string KeyName { get; set; }
            public string KeyPath { get; set; }
            public string DatabaseKey { get; set; }

            public string LastStatus
            {
                get { return Read("LastStatus", ""); }
            }

            public string LastChecked
            {
                get { return Read("LastChecked", ""); }
            }

            public string PingClass
            {
                get { return Read("PingClass", ""); }
            }

            public string[] PathsToCheck
            {
                get
                {
                    List<string> paths = new List<string>();
                    foreach (string p in Read("PathsToCheck", "").Split(','))
                    {
                        if (p.Trim().Length > 0)
                            paths.Add(p.Trim());
                    }
                    return paths.ToArray();
                }
            }

            private string Read(string valueName, string defaultValue)
            {
                return Cfg.GetString(ChecksKey + "\\" + KeyName, valueName, defaultValue);
            }
        }

        /// <summary>Every configured check.</summary>
        public static NetworkHealthCheckDefinition[] Available
        {
            get
            {
                List<NetworkHealthCheckDefinition> list = new List<NetworkHealthCheckDefinition>();
                foreach (string name in Cfg.GetSubKeyNames(ChecksKey))
                    list.Add(new NetworkHealthCheckDefinition(name, ChecksKey + "\\" + name));
                return list.ToArray();
            }
        }

        /// <summary>The check whose result Value reads and writes.</summary>
        public static string CurrentEnabler { get; set; }

        /// <summary>The result field that Value reads and writes (Label, LastStatus, LastChecked).</summary>
        public static string CurrentKeyName { get; set; }

        public static string Value
        {
            get { return Cfg.GetString(ChecksKey + "\\" + CurrentEnabler, CurrentKeyName, ""); }
            set
            {
                if (!Cfg.SetString(ChecksKey + "\\" + CurrentEnabler, CurrentKeyName, value))
                    s_log.LogWarn("Could not write {0} of network check {1}", CurrentKeyName, CurrentEnabler);
            }
        }

        /// <summary>An instance of the check's PingClass.</summary>
        public static INetWorkHCCommunication CreateNetWorkHCComm(NetworkHealthCheckDefinition defn)
        {
            return (INetWorkHCCommunication)Activator.CreateInstance(Type.GetType(defn.PingClass, true));
        }
    }
}
