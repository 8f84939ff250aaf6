/*
 * SaveSettings and LoadSettings walk the requested groups in order. For each group, SetsOf turns
 * it into config-set names and Location maps each set to its path. Copy then moves the file or
 * folder between that path and the group's folder. Problems don't stop the walk: each one is
 * logged and appended, through AddError, to an error document passed by ref and created only on
 * the first error. The temporary-location methods work on their own folder and share only Copy
 * with the save and load paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.SaveLoadSettings
{
    /// <summary>
    /// Saves settings groups to a folder and loads them back. A group is a set of config sets:
    /// each value of SaveLoadSettingsPrivate\SaveGroups is one group (its name) with the comma
    /// list of its config-set names. Saving copies each set's file (or folder) from its location
    /// in the config-set container into &lt;dir&gt;\&lt;group&gt;; loading copies it back and reloads
    /// the set. Save and load return null when all went well, else an XML document listing the
    /// errors (&lt;SaveLoadErrors&gt;&lt;Error Group=.. ConfigSet=..&gt;text&lt;/Error&gt;...).
    /// </summary>
    public class SaveLoadSettingsMgr
    {
        /// <summary>
        /// Root key of this class's settings: the SaveGroups and Locations values sit under it.
        /// </summary>
        private const string PrivateKey = "SaveLoadSettingsPrivate";

        /// <summary>
        /// Shared instance handed out by Instance.
        /// </summary>
        private static readonly SaveLoadSettingsMgr s_instance = new SaveLoadSettingsMgr();
        private readonly LoggingHelper m_log = new LoggingHelper("SaveLoadSettingsMgr");

        public static SaveLoadSettingsMgr Instance
        {
            get { return s_instance; }
        }

        /// <summary>The folder that loads are staged in: SaveLoadSettingsPrivate\Locations/TemporaryLocation.</summary>
        public string TemporaryLocation
        {
            get { return PathAccessor.Qualify(Cfg.GetString(PrivateKey + @"\Locations", "TemporaryLocation", @"{system-base}\Temp\SettingsTemp")); }
        }

        public string[] GetAvailableSettingsGroupsToSave()
        {
            // Each value name under SaveGroups is a group name; its value is the comma list that
            // SetsOf reads.
            return Cfg.GetValueNames(PrivateKey + @"\SaveGroups");
        }

        /// <summary>The groups saved in dir (its sub-folders); only those this kiosk knows when knownGroupsOnly.</summary>
        public string[] GetAvailableSettingsGroupsToLoad(string dir, bool knownGroupsOnly)
        {
            List<string> groups = new List<string>();
            // A missing folder gives an empty list, not an error.
            if (!Directory.Exists(dir))
                return groups.ToArray();
            List<string> known = new List<string>(GetAvailableSettingsGroupsToSave());
            foreach (string folder in Directory.GetDirectories(dir))
            {
                string group = Path.GetFileName(folder);
                // The match is case-sensitive, so a folder "receipt" is dropped when the known
                // group is "Receipt".
                if (!knownGroupsOnly || known.Contains(group))
                    groups.Add(group);
            }
            return groups.ToArray();
        }

        public XmlDocument SaveSettings(string dir, string[] groups)
        {
            XmlDocument errors = null;
            foreach (string group in groups)
            {
                string groupDir = Path.Combine(dir, group);
                try
                {
                    // Clearing the group folder first means it holds only what this save copies,
                    // with nothing left from an earlier save.
                    if (Directory.Exists(groupDir))
                        Directory.Delete(groupDir, true);
                    Directory.CreateDirectory(groupDir);
                }
                catch (Exception ex)
                {
                    AddError(ref errors, group, "", ex.Message);
                    // A group whose folder can't be prepared is skipped; later groups are still
                    // saved.
                    continue;
                }
                // An unknown group has already been recorded as an error by SetsOf and yields no
                // sets, so nothing more happens for it.
                foreach (string set in SetsOf(group, ref errors))
                {
                    string location = Location(set);
                    if (location == null || (!File.Exists(location) && !Directory.Exists(location)))
                    {
                        AddError(ref errors, group, set, "Config set has no file: " + location);
                        continue;
                    }
                    try
                    {
                        // The set keeps its own file name: a set at C:\Cfg\printer.xml goes to
                        // <dir>\<group>\printer.xml.
                        Copy(location, Path.Combine(groupDir, Path.GetFileName(location)));
                    }
                    catch (Exception ex)
                    {
                        AddError(ref errors, group, set, ex.Message);
                    }
                }
            }
            // Null when AddError was never called.
            return errors;
        }

        /// <summary>
        /// Loads the groups from dir. A personality disc carries only the groups it changes, so a
        /// group missing from it is skipped; on other media a missing group is an error.
        /// </summary>
        public XmlDocument LoadSettings(string dir, string[] groups, bool isPersonality)
        {
            XmlDocument errors = null;
            foreach (string group in groups)
            {
                string groupDir = Path.Combine(dir, group);
                if (!Directory.Exists(groupDir))
                {
                    if (isPersonality)
                        m_log.LogInfo("Personality media has no group {0}", group);
                    else
                        AddError(ref errors, group, "", "Group not found in " + dir);
                    continue;
                }
                foreach (string set in SetsOf(group, ref errors))
                {
                    string location = Location(set);
                    // The saved copy is looked for under the file name of the set's current
                    // location, the same name SaveSettings used.
                    string saved = location == null ? null : Path.Combine(groupDir, Path.GetFileName(location));
                    if (saved == null || (!File.Exists(saved) && !Directory.Exists(saved)))
                    {
                        AddError(ref errors, group, set, "Saved config set not found: " + saved);
                        continue;
                    }
                    try
                    {
                        // The copy comes before the reload so the reload reads the loaded file; a
                        // failure in either is recorded against this set only.
                        Copy(saved, location);
                        Cfg.ReloadConfigSet(set);
                        m_log.LogInfo("Loaded config set {0} of group {1}", set, group);
                    }
                    catch (Exception ex)
                    {
                        AddError(ref errors, group, set, ex.Message);
                    }
                }
            }
            return errors;
        }

        public void EmptyOutTempLocation()
        {
            // Read once, since TemporaryLocation reads the setting on every access.
            string temp = TemporaryLocation;
            if (Directory.Exists(temp))
                Directory.Delete(temp, true);
            // Either way an empty folder exists afterwards.
            Directory.CreateDirectory(temp);
        }

        /// <summary>Copies the group's folder from src into the temporary location.</summary>
        public void CopyToTempLocation(string src, string group)
        {
            // Copy treats a source that isn't a file as a folder, so it throws when src\group is
            // neither a file nor a folder.
            Copy(Path.Combine(src, group), Path.Combine(TemporaryLocation, group));
        }

        private string[] SetsOf(string group, ref XmlDocument errors)
        {
            List<string> sets = new List<string>();
            // A missing value reads as "", which splits into one blank item that is skipped,
            // giving no sets.
            foreach (string set in Cfg.GetString(PrivateKey + @"\SaveGroups", group, "").Split(','))
            {
                if (set.Trim().Length > 0)
                    sets.Add(set.Trim());
            }
            // Any group with no listed sets counts as unknown.
            if (sets.Count == 0)
                AddError(ref errors, group, "", "Unknown settings group");
            return sets.ToArray();
        }

        private static string Location(string set)
        {
            string location = Cfg.CfgMgr.GetCfgSetLocation(set);
            // An empty location becomes null, which both callers record as an error for the set.
            return string.IsNullOrEmpty(location) ? null : PathAccessor.Qualify(location);
        }

        private static void Copy(string from, string to)
        {
            // A file is copied over the target, after its folder is created.
            if (File.Exists(from))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(from, to, true);
                return;
            }
            // A folder is merged recursively into the target: same-named files are overwritten and
            // other files already there stay.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string sub in Directory.GetDirectories(from))
                Copy(sub, Path.Combine(to, Path.GetFileName(sub)));
        }

        private void AddError(ref XmlDocument errors, string group, string set, string text)
        {
            m_log.LogErr("Settings group {0} {1}: {2}", group, set, text);
            // The document and its SaveLoadErrors root are created on the first error, so callers
            // can test the result for null.
            if (errors == null)
            {
                errors = new XmlDocument();
                errors.AppendChild(errors.CreateElement("SaveLoadErrors"));
            }
            XmlElement error = errors.CreateElement("Error");
            error.SetAttribute("Group", group);
            error.SetAttribute("ConfigSet", set);
            error.InnerText = text;
            errors.DocumentElement.AppendChild(error);
        }
    }
}
