using System;
using System.IO;
using System.Xml.XPath;

using Velneto.RetailPlatform.Logging;

namespace Velneto.RetailPlatform.Config
{
	/// <summary>
	/// XmlDocConfigSet configset provider that uses an XML document as its backing store.
	/// </summary>
	internal class SecureXmlDocConfigSet : XmlDocConfigSet
	{
        /// <summary>
        /// Marks the root as EncryptOnSave before writing. The encryption flag and timestamp are
        /// updated only when the save succeeds, so the reload check matches the written file.
        /// </summary>
        protected override bool Save()
		{
            if (!Definition.Access.Equals("Full"))
            {
                // save should not be called for readonly implementations
                return false;
            }

            // assume encryption until proven otherwise
			ConfigUtil.SetAttributeValueOnKey
				(m_store, "", "EncryptOnSave", "true");
			bool encryptionResult = false;
			
            bool retVal = ConfigUtil.SaveToFile
				(m_store, m_filename, m_xmlWriterSettings, m_LogDelegate, out encryptionResult, new string[]{"encrypt","p1="+ConfigUtil.Generate()});
			
            if (retVal)
			{
				IsEncrypted = encryptionResult;
				m_loadTimeStamp = File.GetLastWriteTimeUtc(m_filename);
			}
			return retVal;
		}
	}// end class SecureXmlDocConfigSet 
}//end namespace Velneto.RetailPlatform.Config
