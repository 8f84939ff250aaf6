using System.Collections.Generic;
using System.Xml;

namespace Velneto.RetailPlatform.RBMSupport
{
    /// <summary>The content packages that the remote-management rules file announces.</summary>
    public interface IRBMRulesXML
    {
        List<XmlNode> GetContentNodes(string rulesXmlPath);
    }

    /// <summary>Reads the rules file: each content element (with its parameter children) is one package.</summary>
    public class RBMRulesXML : IRBMRulesXML
    {
        public List<XmlNode> GetContentNodes(string rulesXmlPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(rulesXmlPath);
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XmlNode node in doc.SelectNodes("//content"))
                nodes.Add(node);
            return nodes;
        }
    }
}
