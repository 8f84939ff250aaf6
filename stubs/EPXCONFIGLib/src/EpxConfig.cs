// Stand-in for the EPXCONFIGLib COM library (the kiosk's configuration server), which cannot
// be had here: only the members that the code calls.
using System.Data.SqlClient;

namespace EPXCONFIGLib
{
    public interface IEpxConfig
    {
    }

    public interface IEpxConfigGoByeBye
    {
        void CloseAllDatabaseConnectionsImmediately();
    }

    public class EpxConfigClass : IEpxConfig, IEpxConfigGoByeBye
    {
        /// <summary>Closes the pooled database connections of this process.</summary>
        public void CloseAllDatabaseConnectionsImmediately()
        {
            SqlConnection.ClearAllPools();
        }
    }
}
