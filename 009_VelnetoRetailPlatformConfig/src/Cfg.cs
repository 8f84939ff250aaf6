using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// Reads the config-set container file (Configuration/Key/Value format): its Folders key maps
    /// path tokens to folders, and each sub-key of its ConfigSets key defines one config set with
    /// the values Type (the provider class), Access, Location, Options and SafeCopyLocation.
    /// A set is opened with its provider on first use.
    /// </summary>
    public class ConfigSetManager
    {
        /// <summary>
        /// Definition names, set names and folder tokens are all matched case-insensitively.
        /// </summary>
        private readonly Dictionary<string, ConfigSetDef> m_defs = new Dictionary<string, ConfigSetDef>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, IConfigSet> m_sets = new Dictionary<string, IConfigSet>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_folders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly LoggingHelper m_log = new LoggingHelper("ConfigSetManager");

        /// <summary>The SystemBase environment variable, else the program's folder.</summary>
        public static string SystemBase
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("SystemBase");
                // An empty variable counts as unset.
                return string.IsNullOrEmpty(root) ? AppDomain.CurrentDomain.BaseDirectory : root;
            }
        }

        public static string DefaultContainerFile
        {
            get { return Path.Combine(Path.Combine(SystemBase, "Config"), "ConfigSets.xml"); }
        }

        public ConfigSetManager(string containerFile)
        {
            // Without the file the manager has no definitions, so every GetConfigSet returns null
            // and the Cfg getters return null or their defaults.
            if (!File.Exists(containerFile))
            {
                m_log.LogErr("Config-set container file not found: {0}", containerFile);
                return;
            }
            XmlStreamConfigSet container = new XmlStreamConfigSet(File.ReadAllText(containerFile));
            foreach (string name in container.GetValueNames("Folders"))
                m_folders[name] = container.GetValue("Folders", name);
            foreach (string name in container.GetSubKeyNames("ConfigSets"))
            {
                string key = "ConfigSets\\" + name;
                m_defs[name] = new ConfigSetDef
                {
                    Name = name,
                    Type = container.GetValue(key, "Type") ?? "XmlDocConfigSet",
                    Access = container.GetValue(key, "Access") ?? "ReadOnly",
                    Location = container.GetValue(key, "Location"),
                    Options = container.GetValue(key, "Options"),
                    SafeCopyLocation = container.GetValue(key, "SafeCopyLocation")
                };
            }
        }

        public string GetFolder(string token)
        {
            string folder;
            return m_folders.TryGetValue(token, out folder) ? folder : null;
        }

        public string GetCfgSetLocation(string name)
        {
            ConfigSetDef def;
            return m_defs.TryGetValue(name, out def) ? def.Location : null;
        }

        /// <summary>The open config set of that name, or null when none is defined.</summary>
        public IConfigSet GetConfigSet(string name)
        {
            // Opening happens under the lock, so concurrent first requests for one name open it
            // only once.
            lock (m_sets)
            {
                IConfigSet set;
                if (m_sets.TryGetValue(name, out set))
                    return set;
                ConfigSetDef def;
                if (!m_defs.TryGetValue(name, out def))
                    return null;
                // If Open throws, nothing is cached and the next request tries again.
                set = Open(def);
                m_sets[name] = set;
                return set;
            }
        }

        /// <summary>Closes the set so that the next use reads its files again.</summary>
        public void ReloadConfigSet(string name)
        {
            lock (m_sets)
            {
                IConfigSet set;
                if (m_sets.TryGetValue(name, out set))
                {
                    // The next GetConfigSet opens a new instance. A set that isn't IDisposable is
                    // only dropped.
                    m_sets.Remove(name);
                    IDisposable disposable = set as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
        }

        private IConfigSet Open(ConfigSetDef def)
        {
            // Type must name a class in this assembly's Velneto.RetailPlatform.Config namespace.
            // An unknown name throws instead of giving null.
            Type type = typeof(ConfigSetManager).Assembly.GetType("Velneto.RetailPlatform.Config." + def.Type, true);
            IConfigSet set;
            if (type == typeof(XmlStreamConfigSet))
            {
                string file = PathAccessor.Qualify(def.Location);
                // A missing file gives an empty set rather than an error.
                set = new XmlStreamConfigSet(File.Exists(file) ? File.ReadAllText(file) : "<Configuration/>");
            }
            else
            {
                // The provider needs a parameterless constructor, which may be non-public.
                set = (IConfigSet)Activator.CreateInstance(type, true);
            }
            // Definition is set after construction, so a provider's constructor can't read it.
            set.Definition = def;
            return set;
        }
    }

    /// <summary>
    /// The settings facade: the first segment of a key path names the config set, the rest is
    /// the key path inside it ("ObjectServices\AppFabric\Endpoints").
    /// </summary>
    public static class Cfg
    {
        private static ConfigSetManager s_mgr;
        private static readonly object s_lock = new object();

        public static ConfigSetManager CfgMgr
        {
            get
            {
                lock (s_lock)
                {
                    // Created on first use from DefaultContainerFile unless Load ran first.
                    if (s_mgr == null)
                        s_mgr = new ConfigSetManager(ConfigSetManager.DefaultContainerFile);
                    return s_mgr;
                }
            }
        }

        /// <summary>Reads the config sets from another container file from now on.</summary>
        public static void Load(string containerFile)
        {
            // Sets opened by the previous manager are not carried over. Later reads open them from
            // the new container file.
            lock (s_lock)
                s_mgr = new ConfigSetManager(containerFile);
        }

        private static IConfigSet GetSet(string keypath, out string inner)
        {
            string name = null;
            inner = null;
            // "Printer\Paper\Size" gives set "Printer" and inner path "Paper\Size". "Printer"
            // alone gives the set's root.
            ConfigUtil.BreakPath(keypath, ref name, ref inner);
            inner = inner ?? string.Empty;
            return CfgMgr.GetConfigSet(name);
        }

        public static string GetString(string keypath, string valuename)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            return set == null ? null : set.GetValue(inner, valuename);
        }

        public static string GetString(string keypath, string valuename, string defaultval)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            return set == null ? defaultval : set.GetValue(inner, valuename, defaultval);
        }

        public static bool SetString(string keypath, string valuename, string val)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            return set != null && set.SetValue(inner, valuename, val);
        }

        /// <summary>Throws when the value is missing or not a number.</summary>
        public static int GetInt(string keypath, string valuename)
        {
            // A missing value reaches int.Parse as null and throws.
            return int.Parse(GetString(keypath, valuename), CultureInfo.InvariantCulture);
        }

        public static int GetInt(string keypath, string valuename, int defaultval)
        {
            int result;
            // The default goes through as text, so one parse covers both cases. A stored value
            // such as "12abc" yields defaultval.
            return int.TryParse(GetString(keypath, valuename, defaultval.ToString(CultureInfo.InvariantCulture)),
                NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultval;
        }

        public static double GetDouble(string keypath, string valuename)
        {
            return double.Parse(GetString(keypath, valuename), CultureInfo.InvariantCulture);
        }

        public static double GetDouble(string keypath, string valuename, double defaultval)
        {
            double result;
            return double.TryParse(GetString(keypath, valuename, defaultval.ToString(CultureInfo.InvariantCulture)),
                NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultval;
        }

        /// <summary>Throws when the value is missing or not a boolean ("true", "false", "1", "0").</summary>
        public static bool GetBool(string keypath, string valuename)
        {
            string value = GetString(keypath, valuename);
            // "1" and "0" are accepted besides bool.Parse's case-insensitive "true" and "false".
            if (value == "1" || value == "0")
                return value == "1";
            return bool.Parse(value);
        }

        public static bool GetBool(string keypath, string valuename, bool defaultval)
        {
            try
            {
                // A stored value goes through GetBool, so "1" and "0" work too. A missing value
                // parses the default's text. An unparsable stored value gives defaultval.
                return ValueExists(keypath, valuename) ? GetBool(keypath, valuename)
                    : bool.Parse(GetString(keypath, valuename, defaultval.ToString().ToLowerInvariant()));
            }
            catch (FormatException)
            {
                return defaultval;
            }
        }

        public static bool ValueExists(string keypath, string valuename)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            return set != null && set.ValueExists(inner, valuename);
        }

        public static bool KeyExists(string keypath)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            return set != null && set.KeyExists(inner);
        }

        public static string[] GetSubKeyNames(string keypath)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            // An unknown set gives an empty array, never null.
            return set == null ? new string[0] : set.GetSubKeyNames(inner);
        }

        public static string[] GetValueNames(string keypath)
        {
            string inner;
            IConfigSet set = GetSet(keypath, out inner);
            return set == null ? new string[0] : set.GetValueNames(inner);
        }

        public static void ReloadConfigSet(string name)
        {
            CfgMgr.ReloadConfigSet(name);
        }
    }
}
