using System;
using System.Collections.Generic;
using System.Xml;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.EnablerManagement
{
    public static class EnablerConstants
    {
        /// <summary>The config set of the enabler manager: its settings and what is enabled.</summary>
        public const string enablerManagerCS = "EnablerManager";
    }

    /// <summary>
    /// Enablers gate the kiosk's devices and features. Their definitions come from
    /// EnablerManager.xml (the EnablerManager config set's DefinitionFile value): each Enabler
    /// element has a Name, a Type (Device or Application), optional comma-separated Categories,
    /// and Set children (Key, Value attributes; the text is the setting) that are written through
    /// Cfg when it is enabled. What is enabled is kept in the EnablerManager config set under
    /// Enabled\name (with its install source), with a SoftwareManifest\name entry unless
    /// DontAddToManfiest is set, so it survives a restart.
    /// </summary>
    public static class EnablerManager
    {
        private const string EnabledKey = EnablerConstants.enablerManagerCS + @"\Enabled";
        private const string ManifestKey = EnablerConstants.enablerManagerCS + @"\SoftwareManifest";
        private static readonly LoggingHelper s_log = new LoggingHelper("EnablerManager");

        public static bool DontAddToManfiest { get; set; }
        public static string InstallSourceType { get; set; }
        public static string InstallSourceName { get; set; }

        private static XmlElement FindDefinition(string name)
        {
            string file = PathAccessor.Qualify(Cfg.GetString(EnablerConstants.enablerManagerCS, "DefinitionFile", @"{config}\EnablerManager.xml"));
            if (!System.IO.File.Exists(file))
            {
                s_log.LogErr("Enabler definitions not found: {0}", file);
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            if (name == null)
                return doc.DocumentElement;
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Enabler"))
            {
                if (e.GetAttribute("Name") == name)
                    return e;
            }
            return null;
        }

        /// <summary>The names of all defined enablers, or null when there are none.</summary>
        public static string[] GetListOfEnablers()
        {
            XmlElement root = FindDefinition(null);
            List<string> names = new List<string>();
            if (root != null)
            {
                foreach (XmlElement e in root.SelectNodes("Enabler"))
                    names.Add(e.GetAttribute("Name"));
            }
            return names.Count == 0 ? null : names.ToArray();
        }

        /// <summary>The names of the enabled enablers, or null when none is enabled.</summary>
        public static string[] GetEnabledList()
        {
            string[] names = Cfg.GetSubKeyNames(EnabledKey);
            return names == null || names.Length == 0 ? null : names;
        }

        public static bool IsDeviceEnabled(string name)
        {
            return Cfg.KeyExists(EnabledKey + "\\" + name);
        }

        public static bool IsApplicationEnabled(string name)
        {
            return IsDeviceEnabled(name);
        }

        public static bool IsEnablerInCategory(string enabler, string category)
        {
            XmlElement def = enabler == null ? null : FindDefinition(enabler);
            return def != null && Array.IndexOf(def.GetAttribute("Categories").Split(','), category) >= 0;
        }

        /// <summary>
        /// Applies the enabler's settings and records it as enabled. Returns null on success, else
        /// a document whose EnablerErrors element holds Warning and FatalError elements.
        /// </summary>
        public static XmlDocument EnableThis(string name)
        {
            XmlDocument errors = null;
            XmlElement def = FindDefinition(name);
            if (def == null)
                return AddError(ref errors, name, "FatalError", "Unknown enabler " + name);

            foreach (XmlElement set in def.SelectNodes("Set"))
            {
                if (!Cfg.SetString(set.GetAttribute("Key"), set.GetAttribute("Value"), set.InnerText))
                    AddError(ref errors, name, "Warning", "Could not set " + set.GetAttribute("Key") + "\\" + set.GetAttribute("Value"));
            }
            string key = EnabledKey + "\\" + name;
            string now = DateTime.Now.ToString("s");
            if (!Cfg.SetString(key, "EnabledOn", now))
                return AddError(ref errors, name, "FatalError", "Could not record enabler " + name);
            Cfg.SetString(key, "InstallSourceType", InstallSourceType ?? string.Empty);
            Cfg.SetString(key, "InstallSourceName", InstallSourceName ?? string.Empty);
            if (!DontAddToManfiest)
            {
                Cfg.SetString(ManifestKey + "\\" + name, "Type", def.GetAttribute("Type"));
                Cfg.SetString(ManifestKey + "\\" + name, "InstalledOn", now);
            }
            s_log.LogInfo("Enabled {0}", name);
            return errors;
        }

        /// <summary>Removes the enabler's record and manifest entry; config gets the errors, if any.</summary>
        public static void Uninstall(string name, ref XmlDocument config)
        {
            IConfigSet set = Cfg.CfgMgr.GetConfigSet(EnablerConstants.enablerManagerCS);
            if (set == null || !IsDeviceEnabled(name) || !set.DeleteKey(@"Enabled\" + name))
            {
                AddError(ref config, name, "Warning", "Enabler " + name + " is not enabled");
                return;
            }
            if (set.KeyExists(@"SoftwareManifest\" + name))
                set.DeleteKey(@"SoftwareManifest\" + name);
            s_log.LogInfo("Uninstalled {0}", name);
        }

        private static XmlDocument AddError(ref XmlDocument errors, string name, string kind, string text)
        {
            if (errors == null)
            {
                errors = new XmlDocument();
                XmlElement root = errors.CreateElement("EnablerErrors");
                root.SetAttribute("Name", name);
                errors.AppendChild(root);
            }
            errors.DocumentElement.AppendChild(errors.CreateElement(kind)).InnerText = text;
            s_log.LogWarn("{0} {1}: {2}", kind, name, text);
            return errors;
        }
    }
}
