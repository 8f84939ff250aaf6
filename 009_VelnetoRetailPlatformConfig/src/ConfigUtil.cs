using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// Key-path and file helpers shared by the config-set providers. Key paths use '\' as the
    /// separator on every platform. An encrypted file is an EncryptedConfiguration element whose
    /// text is the document protected for this machine with the p1 value as extra entropy.
    /// </summary>
    public static class ConfigUtil
    {
        private const string EncryptedRoot = "EncryptedConfiguration";

        public static string PathCombine(string keypath, string sub)
        {
            // "" and "Fonts" give "Fonts". "Display" and "Fonts" give "Display\Fonts".
            return string.IsNullOrEmpty(keypath) ? sub : keypath + "\\" + sub;
        }

        public static string MakePath(params string[] parts)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in parts)
            {
                // Null and empty parts are skipped: ("A", "", "B") gives "A\B".
                if (string.IsNullOrEmpty(part))
                    continue;
                if (sb.Length > 0)
                    sb.Append('\\');
                sb.Append(part);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Takes the first segment off path: element gets it, remainder the rest, or null after
        /// the last segment. A leading '\' is skipped.
        /// </summary>
        public static void BreakPath(string path, ref string element, ref string remainder)
        {
            // Only leading separators are trimmed. "\A\B" gives "A" and "B". "A" gives "A" and
            // null. Null or "" gives "" and null.
            string p = (path ?? string.Empty).TrimStart('\\');
            int i = p.IndexOf('\\');
            element = i < 0 ? p : p.Substring(0, i);
            remainder = i < 0 ? null : p.Substring(i + 1);
        }

        public static XmlNode FindKeyNode(XmlDocument doc, string keypath)
        {
            return FindKeyNode(doc, keypath, false);
        }

        public static XmlNode FindKeyNode(XmlDocument doc, string keypath, bool createNew)
        {
            // Null when the root isn't Configuration. An empty keypath returns that root itself.
            XmlNode node = doc.SelectSingleNode("/Configuration");
            string remainder = keypath;
            while (node != null && !string.IsNullOrEmpty(remainder))
            {
                string element = null;
                BreakPath(remainder, ref element, ref remainder);
                // A remainder made only of separators gives an empty element, which is skipped.
                if (element.Length == 0)
                    continue;
                XmlNode child = null;
                foreach (XmlNode n in node.SelectNodes("Key"))
                {
                    // Names compare case-sensitively here, unlike set names in ConfigSetManager.
                    // The first matching Key wins.
                    if (n.Attributes["Name"] != null && n.Attributes["Name"].Value == element)
                    {
                        child = n;
                        break;
                    }
                }
                // With createNew, each missing segment is appended as a Key, so the full path
                // exists afterwards. Without it, a missing segment ends in null.
                if (child == null && createNew)
                {
                    XmlElement key = doc.CreateElement("Key");
                    key.SetAttribute("Name", element);
                    child = node.AppendChild(key);
                }
                node = child;
            }
            return node;
        }

        public static XmlDocument CreateEmptyConfigDocument()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-16\"?><Configuration/>");
            return doc;
        }

        public static void SetAttributeValueOnKey(XmlDocument doc, string keypath, string attributeName, string value)
        {
            ((XmlElement)FindKeyNode(doc, keypath, true)).SetAttribute(attributeName, value);
        }

        /// <summary>A fresh random value for each encrypted save.</summary>
        public static string Generate()
        {
            // 16 random bytes give a 24-character Base64 string.
            byte[] bytes = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>Loads a config file, decrypting it when needed; null when it can't be read.</summary>
        public static XmlDocument LoadFromFile(string file, out DateTime lastWriteUtc, out bool encrypted, Action<EventSeverity, string> log)
        {
            // Set first so both out values hold defaults on every early return.
            lastWriteUtc = DateTime.MinValue;
            encrypted = false;
            try
            {
                if (!File.Exists(file))
                {
                    log(EventSeverity.Warning, "Config file not found: " + file);
                    return null;
                }
                lastWriteUtc = File.GetLastWriteTimeUtc(file);
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                if (doc.DocumentElement.Name == EncryptedRoot)
                {
                    // The entropy must be the same UTF-8 bytes of p1 that SaveToFile protected
                    // with, or Unprotect fails.
                    byte[] entropy = Encoding.UTF8.GetBytes(doc.DocumentElement.GetAttribute("p1"));
                    // With LocalMachine scope, the file decrypts only on the machine that wrote
                    // it.
                    byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(doc.DocumentElement.InnerText), entropy, DataProtectionScope.LocalMachine);
                    doc = new XmlDocument();
                    using (MemoryStream ms = new MemoryStream(plain))
                        doc.Load(ms);
                    encrypted = true;
                }
                return doc;
            }
            catch (Exception ex)
            {
                // Decryption and XML errors end here too, returning null rather than throwing.
                log(EventSeverity.Error, "Failed to load config file " + file + ": " + ex.Message);
                return null;
            }
        }

        public static bool SaveToFile(XmlDocument doc, string file, XmlWriterSettings settings, Action<EventSeverity, string> log)
        {
            bool encrypted;
            return SaveToFile(doc, file, settings, log, out encrypted);
        }

        /// <summary>
        /// Saves the document; the arguments "encrypt" and "p1=value" save it encrypted.
        /// </summary>
        public static bool SaveToFile(XmlDocument doc, string file, XmlWriterSettings settings, Action<EventSeverity, string> log, out bool encrypted, params string[] args)
        {
            encrypted = false;
            string p1 = null;
            foreach (string arg in args)
            {
                if (arg == "encrypt")
                    encrypted = true;
                else if (arg.StartsWith("p1="))
                    p1 = arg.Substring(3);
            }
            try
            {
                string dir = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                if (!encrypted)
                {
                    using (XmlWriter writer = XmlWriter.Create(file, settings))
                        doc.Save(writer);
                    return true;
                }
                byte[] plain;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (XmlWriter writer = XmlWriter.Create(ms, settings))
                        doc.Save(writer);
                    plain = ms.ToArray();
                }
                // Without a p1 argument, each save gets a new value. It is stored in the p1
                // attribute, where LoadFromFile reads it back.
                p1 = p1 ?? Generate();
                byte[] cipher = ProtectedData.Protect(plain, Encoding.UTF8.GetBytes(p1), DataProtectionScope.LocalMachine);
                XmlDocument outer = new XmlDocument();
                XmlElement root = outer.CreateElement(EncryptedRoot);
                root.SetAttribute("p1", p1);
                root.InnerText = Convert.ToBase64String(cipher);
                outer.AppendChild(root);
                // The caller's settings shape only the protected content, not this outer wrapper.
                outer.Save(file);
                return true;
            }
            catch (Exception ex)
            {
                // Reset so that a caller never takes a failed save for an encrypted file.
                encrypted = false;
                log(EventSeverity.Error, "Failed to save config file " + file + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>Copies a config file that failed to load aside, as file.error.timestamp.</summary>
        public static void SaveXmlDocumentToErrorFile(string file, Action<EventSeverity, string> log)
        {
            // Millisecond local-time stamps keep repeated failures from overwriting each other.
            string target = file + ".error." + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            try
            {
                File.Copy(file, target, true);
                log(EventSeverity.Warning, "Unreadable config file copied to " + target);
            }
            catch (Exception ex)
            {
                log(EventSeverity.Error, "Failed to copy " + file + " to " + target + ": " + ex.Message);
            }
        }
    }
}
