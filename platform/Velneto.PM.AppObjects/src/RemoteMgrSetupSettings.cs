using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// The remote-management server and store settings (RemoteMgrSettingsValues\RemoteMgrSettingsValues:
    /// "RM Server Name", "RM Port Num", "RM Banner Name", "RM Store ID"), the keys that the
    /// auto-licence job reads. Setters keep the values until SaveAllSettings writes them.
    /// </summary>
    public class RemoteMgrSetupSettings
    {
        private const string Key = @"RemoteMgrSettingsValues\RemoteMgrSettingsValues\";
        private const string LimitsKey = @"RemoteMgrSettingsValues\Limits\";

        private string m_serverName = Cfg.GetString(Key, "RM Server Name", "");
        private string m_portNum = Cfg.GetString(Key, "RM Port Num", "");
        private string m_bannerName = Cfg.GetString(Key, "RM Banner Name", "");
        private string m_storeID = Cfg.GetString(Key, "RM Store ID", "");

        public string getServerName() { return m_serverName; }
        public string getPortNum() { return m_portNum; }
        public string getBannerName() { return m_bannerName; }
        public string getStoreID() { return m_storeID; }
        public void setServerName(string value) { m_serverName = value ?? ""; }
        public void setPortNum(string value) { m_portNum = value ?? ""; }
        public void setBannerName(string value) { m_bannerName = value ?? ""; }
        public void setStoreID(string value) { m_storeID = value ?? ""; }

        public int getHostNameMaxLgth() { return Cfg.GetInt(LimitsKey, "HostNameMaxLength", 64); }
        public int getHostPortMaxLgth() { return Cfg.GetInt(LimitsKey, "HostPortMaxLength", 5); }
        public int getLocationInfoMaxLgth() { return Cfg.GetInt(LimitsKey, "LocationInfoMaxLength", 64); }
        public int getBannerNameMaxLgth() { return Cfg.GetInt(LimitsKey, "BannerNameMaxLength", 32); }
        public int getStoreIDMaxLgth() { return Cfg.GetInt(LimitsKey, "StoreIDMaxLength", 16); }

        public void SaveAllSettings()
        {
            Cfg.SetString(Key, "RM Server Name", m_serverName);
            Cfg.SetString(Key, "RM Port Num", m_portNum);
            Cfg.SetString(Key, "RM Banner Name", m_bannerName);
            Cfg.SetString(Key, "RM Store ID", m_storeID);
        }
    }
}
