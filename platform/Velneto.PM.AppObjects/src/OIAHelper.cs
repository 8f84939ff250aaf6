using System.Collections;
using System.Collections.Generic;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// An online order source (orders placed on a web site and fetched by the kiosk). Each sub-key
    /// of the OnlineOrderSources config set is one source with the values Url, Registered,
    /// CanTestBeforeRegistration and MultipleOnlineSources; a source with several online source
    /// providers lists them as sub-keys of its OnlineSources key, each with its own Url.
    /// </summary>
    public class OIAHelper
    {
        public const string SourcesKey = "OnlineOrderSources";

        private readonly LoggingHelper m_log = new LoggingHelper("OIAHelper");
        private readonly string m_key;

        public OIAHelper(string sourceName)
        {
            m_key = SourcesKey + "\\" + sourceName;
        }

        /// <summary>The names of the configured order sources.</summary>
        public static ArrayList SourceNames
        {
            get { return new ArrayList(Cfg.GetSubKeyNames(SourcesKey)); }
        }

        public bool CanHaveMultipleOnlineSources
        {
            get { return Cfg.GetBool(m_key, "MultipleOnlineSources", false); }
        }

        public IEnumerable<string> OnlineSources
        {
            get { return Cfg.GetSubKeyNames(m_key + "\\OnlineSources"); }
        }

        public bool IsRegistered
        {
            get { return Cfg.GetBool(m_key, "Registered", false); }
        }

        public bool CanTestConnectionBeforeRegistration
        {
            get { return Cfg.GetBool(m_key, "CanTestBeforeRegistration", false); }
        }

        /// <summary>Whether the source's server answers at its Url.</summary>
        public bool TestConnection()
        {
            return Test(m_key);
        }

        /// <summary>Whether the online source provider's server answers at its Url.</summary>
        public bool OspTestConnection(string osp)
        {
            return Test(m_key + "\\OnlineSources\\" + osp);
        }

        private bool Test(string key)
        {
            string url = Cfg.GetString(key, "Url", "");
            if (url.Length == 0)
            {
                m_log.LogWarn("No Url for {0}", key);
                return false;
            }
            bool ok = HostHealthCheck.UrlResponds(url);
            m_log.LogInfo("Connection test {0}: {1}", url, ok);
            return ok;
        }
    }
}
