using System.Collections.Generic;

namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// A config set's definition, one entry of the config-set container file.
    /// </summary>
    public class ConfigSetDef
    {
        /// <summary>
        /// The sub-key name under ConfigSets, matched case-insensitively by ConfigSetManager.
        /// </summary>
        public string Name { get; set; }
        /// <summary>The provider's class name, for example XmlDocConfigSet.</summary>
        public string Type { get; set; }
        /// <summary>"Full" allows writes; anything else, such as "ReadOnly", does not.</summary>
        public string Access { get; set; }
        /// <summary>
        /// For an XmlStreamConfigSet, this is the path given to PathAccessor.Qualify.
        /// </summary>
        public string Location { get; set; }
        public string Options { get; set; }
        public string SafeCopyLocation { get; set; }
    }

    public interface IConfigSetDefinable
    {
        /// <summary>
        /// ConfigSetManager sets this right after the provider's constructor has run.
        /// </summary>
        ConfigSetDef Definition { get; set; }
    }

    public interface IConfigSetReader
    {
        string[] GetValueNames(string keypath);
        string GetValue(string keypath, string valuename);
        string GetValue(string keypath, string valuename, string defaultval);
    }

    public interface IConfigSetWriter
    {
        /// <summary>
        /// Cfg.SetString passes this result on, and returns false when the set isn't defined.
        /// </summary>
        bool SetValue(string keypath, string valuename, string val);
        bool DeleteValue(string keypath, string valuename);
        bool CreateSubKey(string keypath, string subkeyname);
        bool DeleteKey(string keypath);
    }

    /// <summary>
    /// ConfigSetManager casts every provider it creates to this interface, so a provider must
    /// implement all of it.
    /// </summary>
    public interface IConfigSet : IConfigSetReader, IConfigSetWriter, IConfigSetDefinable
    {
        string[] GetSubKeyNames(string keypath);
        bool KeyExists(string keypath);
        bool ValueExists(string keypath, string valuename);
    }

    public interface IConfigSetKeyAttributeReader
    {
        bool GetKeyAttributeValue(string keypath, string attributeName, out string attributeValue);
        Dictionary<string, string> GetKeyAttributes(string keypath);
        bool KeyAttributeExists(string keypath, string attributeName);
    }

    public enum ConfigSetCommandResult
    {
        CommandSucceeded,
        CommandFailure,
        UnexpectedExceptionThrown
    }

    public class ConfigSetCommand
    {
        public string CommandID { get; set; }
        public string FailureMessage { get; set; }
        public ConfigSetCommandResult Result { get; set; }
    }

    public interface IConfigSetCommandTarget
    {
        void ReceiveConfigSetCommand(ConfigSetCommand command);
    }
}
