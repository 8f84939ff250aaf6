/*
 * Reads named string settings, checking the registry first and then an XML configuration file. The
 * private constructor loads the XML once; if loading fails for any reason, the document stays
 * empty. The indexer calls GetRegistryValueByKey, which knows a registry location for only one
 * key, and otherwise falls back to an XPath lookup under the configuration root element. A setting
 * missing from both places comes back as an empty string, never null.
 */
using System;
using System.Reflection;
using System.Xml;
using System.IO;
using Microsoft.Win32;
namespace PKUpload
{
	/// <summary>
	/// Wrapper class for reading configuration values
	/// </summary>
	public class ConfigReader
	{
		#region Constants
		private const String DEFAULT_CONFIG = @"PKUpload.config";
		private const String ROOT_NODE = @"configuration";
		#endregion//Constants
	
		#region Private Member Variables
		private XmlDocument _configuration;
		#endregion//Private Member Variables
	
		#region Private Constructor
		// private constructor
		private ConfigReader(String configFilename)
		{
			this._configuration = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities that the file
			// refers to.
			this._configuration.XmlResolver = null;
			// A relative name that does not exist under the current directory is looked up next to
			// the assembly. CodeBase is a file URI, so its local path is taken.
			if (!File.Exists(configFilename))
			{
				String filename = Path.GetFileName(configFilename);
				String directory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
				configFilename = directory + Path.DirectorySeparatorChar + filename;
			}
			try
			{
				// A missing or malformed file is ignored here, so every later lookup finds no
				// nodes and returns an empty string.
				this._configuration.Load(configFilename);
			}
			catch {}
		}
		#endregion//Private Constructor

		#region Public Methods
		public static ConfigReader GetConfigReader()
		{
			return new ConfigReader(DEFAULT_CONFIG);
		}

		public static ConfigReader GetConfigReader(String configFilename)
		{
			return new ConfigReader(configFilename);
		}

		public String this[String configEntry]
		{
			get 
			{
				// A registry value only wins when it is non-empty; an empty registry string counts
				// as absent.
				String regVal = GetRegistryValueByKey(configEntry);
				if (regVal.Length > 0)
				{
					return regVal;
				}
				return GetConfigValueByKey(configEntry);
			}
		}
		#endregion//Public Methods

		#region Private Methods

		private String GetConfigValueByKey(String key)
		{
			// A key such as "Logging/LogToFile" becomes the XPath
			// "configuration/Logging/LogToFile", so a key is read as an XPath step path.
			String xPath = ROOT_NODE + @"/" + key;
			return this.GetConfigValueByXPath(xPath);
		}


		private String GetConfigValueByXPath(String xPath)
		{
			String value = String.Empty;
			XmlNodeList nodeList = this._configuration.SelectNodes(xPath);
			if (nodeList.Count > 0)
			{
				// Only the first match is used, and InnerText joins all text beneath that node.
				value = nodeList[0].InnerText;
			}
			return value;
		}
		
		private String GetRegistryValueByKey(String key)
		{
			String value = "";

			try
			{
				String subkey = "";
				String registryKey = "";
				// Only this key has a registry mapping; for every other key the subkey stays empty
				// and the registry is not touched.
				if (key == @"Upload/ServerEndpoint")
				{
					subkey = @"Software\Velneto\Progeny\ImageUpload";
					registryKey = @"URL";
				}

				if (subkey.Length > 0)
				{
					// A missing subkey or value makes these lines throw, and the catch below turns
					// that into an empty result.
					RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(subkey);
					value = RegKey.GetValue(registryKey).ToString();
				}
			}
			catch (Exception ex)
			{
				String error = ex.Message;
			}
			return value;
		}
		#endregion//Private Methods
	}
}
