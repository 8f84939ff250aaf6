using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Velneto.RetailPlatform.Config;

namespace Velneto.RetailPlatform.RBMSupport
{
    /// <summary>Remote management (RBM) support of the kiosk's components.</summary>
    public partial class RBMHelper
    {
        /// <summary>
        /// The folder that remote management collects alert files from: setting RBMSettings\AlertFolder,
        /// else RBM\Alerts under SystemBase.
        /// </summary>
        public static string AlertFolder
        {
            get { return PathAccessor.Qualify(Cfg.GetString("RBMSettings", "AlertFolder", @"RBM\Alerts")); }
        }

        /// <summary>
        /// Writes the component's current alert (it replaces the component's previous one) as
        /// &lt;AlertFolder&gt;/&lt;rbmName&gt;.alert.xml: the alert code, the time and the name/value pairs.
        /// </summary>
        public static void WriteComponentAlertMsgFile(string rbmName, string alertCode, List<string> names, List<string> values)
        {
            Directory.CreateDirectory(AlertFolder);
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ComponentAlert");
            root.SetAttribute("Component", rbmName);
            root.SetAttribute("Code", alertCode);
            root.SetAttribute("Time", DateTime.Now.ToString("s"));
            for (int i = 0; i < names.Count; i++)
            {
                XmlElement value = doc.CreateElement("Value");
                value.SetAttribute("Name", names[i]);
                value.InnerText = values[i];
                root.AppendChild(value);
            }
            doc.AppendChild(root);
            doc.Save(Path.Combine(AlertFolder, rbmName + ".alert.xml"));
        }

        /// <summary>An alert with its display text and message text.</summary>
        public static void WriteComponentAlertMsgFile(string rbmName, string alertCode, string displayText, string messageText)
        {
            WriteComponentAlertMsgFile(rbmName, alertCode, new List<string> { "display_text", "message_text" }, new List<string> { displayText, messageText });
        }
    }
}
