/*
 * Common view of a parsed or built JSON node: raw InnerText, parent link, children for containers,
 * path lookup through SelectNode, and XML or escaped JSON output, with PrettyPrint read from the
 * root.
 */
using System.Collections.Generic;

namespace Velneto.RetailPlatform.Json
{
    public interface IJsonNode
    {
        string InnerText
        {
            get;
            set;
        }

        IJsonNode Parent
        {
            get;
        }

        bool IsValueNode
        {
            get;
        }

        List<IJsonNode> Children
        {
            get;
        }

        bool PrettyPrint
        {
            get;
            set;
        }

        IJsonNode SelectNode(string path);

        string ToXml();

		string ToJsonEscapedString();
	}
}
