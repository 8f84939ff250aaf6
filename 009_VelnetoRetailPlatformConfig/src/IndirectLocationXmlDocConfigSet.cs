using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Velneto.RetailPlatform.Config
{
    /// <summary>
    /// Represents a Xml Configset that calculates the location for
    /// the configset from the basic location and contents of the
    /// "LocationOverride" attribute of the configset that is read first.
    /// </summary>
    internal class IndirectLocationXmlDocConfigSet : XmlDocConfigSet
    {
        private HashSet<string> m_visited;

        /// <summary>
        /// Loads the basic file first, then, if its root has "LocationOverride", switches to that
        /// folder with the same file name and loads again.
        /// </summary>
        protected override void LoadConfigSet(string filename)
        {
            base.LoadConfigSet(filename);

            XmlNode valueNode = m_store.SelectSingleNode("/Configuration");
            if (valueNode != null)
            {
                XmlAttribute attrib = valueNode.Attributes["LocationOverride"];
                if (attrib != null)
                {
                    string n = attrib.Value;

                    string leaf = Path.GetFileName(m_def.Location);

                    string cs = Path.Combine(n, leaf);

                    string restoreFile = CreateFilename(cs);
                    if (File.Exists(restoreFile))
                    {
                        bool first = m_visited == null;
                        if (first)
                            m_visited = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { Path.GetFullPath(filename) };
                        try
                        {
                            if (m_visited.Add(Path.GetFullPath(restoreFile)))
                            {
                                m_filename = restoreFile;
                                // This is a recursive call, so an override file that has its own override
                                // is followed as well; one pointing back to a file already loaded stops there.
                                LoadConfigSet(m_filename);	// try again with new name
                            }
                        }
                        finally
                        {
                            if (first)
                                m_visited = null;
                        }
                    }
                    else
                    {
                        // A missing override file is only logged; the basic file's contents stay
                        // loaded.
                        m_EventLogger.LogEvent(Logging.EventSeverity.Error, Logging.EventCategory.ControlFlow, "Invalid ConfigSet location override.\n" +
                                                            "Original file: " + filename + "\nOverride file:" + restoreFile);
                    }
                }
            }
            return;
        }
    }
}
