// Stand-in for the EPXCONFIGLib COM library (the kiosk's configuration server), which cannot
// be had here: only the members that the code calls. Its store is the EpxConfig key of the
// settings; values come back typed (int, bool or string) as the server keeps them.
using System.Data.SqlClient;
using Velneto.RetailPlatform.Config;

namespace EPXCONFIGLib
{
    public interface IEpxConfig
    {
    }

    public interface IEpxConfigGoByeBye
    {
        void CloseAllDatabaseConnectionsImmediately();
    }

    public interface EpxConfig
    {
        /// <summary>The component's configuration root (its init string).</summary>
        string Root { set; }
        object GetValue(string name);
    }

    public class EpxConfigClass : IEpxConfig, IEpxConfigGoByeBye, EpxConfig
    {
        public string Root { get; set; }

        /// <summary>The value of that name, null when the store has none.</summary>
        public object GetValue(string name)
        {
            string text = Cfg.GetString("EpxConfig", name);
            int number;
            bool flag;
            if (int.TryParse(text, out number))
                return number;
            if (bool.TryParse(text, out flag))
                return flag;
            return text;
        }

        /// <summary>Closes the pooled database connections of this process.</summary>
        public void CloseAllDatabaseConnectionsImmediately()
        {
            SqlConnection.ClearAllPools();
        }
    }
}
