//-----------------------------------------------------------------------
// Job Scheduler plugin for the automatic licensing
//-----------------------------------------------------------------------

using System;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.JobScheduler;
using static Velneto.PM.AppObjects.RetailerSettings;
using Velneto.RetailPlatform.RBMSupport;

namespace Velneto.PM.RBMAutoLicense
{
    /// <summary>
    /// Runs as a scheduled job that tries to license this machine with an RBM server in two rounds:
    /// a pre-license check, then a license request. Start loads the server, port, K number and
    /// country code, drives a connection thread for each round and polls a shared result field that
    /// the status callback fills. After a successful pre-license it audits the master list before
    /// the license round. On license success or an already-licensed answer it posts the status and
    /// freezes its own scheduled job by its stored GUID. Exceptions inside Start are swallowed, so
    /// the scheduler never sees them.
    /// </summary>
    public class RBMAutoLicense : ISchedulable
    {
        //XML keys
        const string rmSettingsValuesKey = "RemoteMgrSettingsValues\\RemoteMgrSettingsValues\\";
        /// <summary>
        /// Value names read under rmSettingsValuesKey by GetRBMData, each with an empty-string
        /// default.
        /// </summary>
        const string serverNameValueString = "RM Server Name";
        const string portNumValueString = "RM Port Num";
        const string bannerNameValueString = "RM Banner Name";
        const string storeIDValueString = "RM Store ID";

        private string[] args;
        public string[] Arguments
        {
            get { return args; }
            set { args = value; }
        }


        private LoggingHelper _logger;
        private string _rmServerName;
        private string _rmPortNum;
        private string _rmBanner = "";
        private string _rmStoreID = "";
        private string _kNumber;
        private string _rmCountryCode;

        /// <summary>
        /// Shared by Start's wait loops and Callback_ConnectionStatus. -1 means no answer yet, 0
        /// means success and 3 means already licensed; any other code ends Start without posting
        /// anything.
        /// </summary>
        private int _connectionResult = -1; // -1 for inprogress, server didn't seem to cooperate at all
        private const int licenseSuccess = 0;
        private const int errorAlreadyLicensed = 3;

        public RBMAutoLicense()
        {
            _logger = new LoggingHelper("RBMAutoLicense");
        }

        public void Start()
        {
            try
            {
                _logger.LogInfo("Starting scheduled Auto License attempt.");
                // Cleared so that a code left from an earlier run cannot end the first wait loop
                // at once.
                _connectionResult = -1; // reset our test result
                CatapultConnectionThread connection;

                // get our settings from the config service
                GetRBMData();
                // The handler is attached before Start on the thread, so a status raised as soon
                // as it runs still reaches the callback.
                connection = RBMHelper.GetConfiguredConnectionThread();

                // now connect
                connection.ConnectionStatus += new ConnectionHandler(Callback_ConnectionStatus);
                connection.setHostName(_rmServerName);
                connection.setHostPort(_rmPortNum);
                connection.setKNumber(_kNumber);
                connection.setCountryCode(_rmCountryCode);
                connection.setCommand(CatapultConnectionThread.CMD_PRELICENSE); // ask to bring this one in
                connection.Start();

                // wait for our callback
                while (_connectionResult == -1)
                {
                    // Blocks until the callback stores a code other than -1. There is no timeout,
                    // so if no status event ever arrives, this loop never exits.
                    Thread.Sleep(500);
                }
                // done with the connection
                connection.cancel();
                // Removing a fresh delegate instance works because delegate removal matches on
                // target and method, not on the instance.
                connection.ConnectionStatus -= new ConnectionHandler(Callback_ConnectionStatus);

                // Only a pre-license result of 0 leads to the audit and the license round. A
                // result of 3 takes the already-licensed branch, and any other code falls through
                // with nothing posted.
                if (_connectionResult == licenseSuccess)
                {
                    // verify that the ccd and machine type exist in the masterlist
                    bool inMasterList = RBMHelper.AuditPreLicenseResult();

                    if (inMasterList == true)
                    {
                        // get ready to license
                        _connectionResult = -1;
                        // The second round repeats the first with CMD_LICENSE. The result was
                        // reset to -1 on the line before, so the wait below is for the new answer.
                        connection = RBMHelper.GetConfiguredConnectionThread();

                        // now connect
                        connection.ConnectionStatus += new ConnectionHandler(Callback_ConnectionStatus);
                        connection.setHostName(_rmServerName);
                        connection.setHostPort(_rmPortNum);
                        connection.setKNumber(_kNumber);
                        connection.setCountryCode(_rmCountryCode);
                        connection.setCommand(CatapultConnectionThread.CMD_LICENSE); // ask to license this one
                        connection.Start();

                        // wait for our callback
                        while (_connectionResult == -1)
                        {
                            Thread.Sleep(500);
                        }
                        // done with the connection
                        connection.cancel();
                        connection.ConnectionStatus -= new ConnectionHandler(Callback_ConnectionStatus);

                        // A nonzero license result posts and logs nothing and leaves the job
                        // scheduled, so it is tried again on a later run.
                        if (_connectionResult == licenseSuccess)
                        {
                            RBMHelper.SetConfigInfoOnLicense(_logger);
                            _connectionResult = -1; // for next time
                            string theMachineInfo = RBMHelper.FormatKnumber(_kNumber) + "-" + _rmCountryCode;
                            _logger.LogInfo("Success for " + theMachineInfo);
                            LogSuccess("Auto_Lic_Success", theMachineInfo); // retailer preferred way
                        }
                    }
                    else
                    {
                        DoomedToFail();
                    }
                }
                else if (_connectionResult == errorAlreadyLicensed)
                {
                    // An already-licensed machine is handled like a success: LogSuccess also
                    // freezes the job, so it stops retrying.
                    _connectionResult = -1; // for next time
                    string theMachineInfo = RBMHelper.FormatKnumber(_kNumber) + "-" + _rmCountryCode;
                    _logger.LogInfo("Something manually licensed " + theMachineInfo);
                    LogSuccess("Manually_Overridden", theMachineInfo); // retailer preferred way
                }
            }
            catch (Exception)
            {
                // just don't bubble up
            }
        }

        /// <summary>
        /// Stop only logs. It does not cancel a connection or a Start that is still waiting.
        /// </summary>
        public void Stop()
        {
            _logger.LogInfo("Stopping");
        }

        /// <summary>
        /// Runs on whichever thread raises ConnectionStatus. Storing resultCode is what releases
        /// Start's polling loop.
        /// </summary>
        private void Callback_ConnectionStatus(object controller, ConnectionEventArgs info)
        {
            _connectionResult = info.resultCode;
        }

        /// <summary>
        /// Posts with the success flag set and logs the outcome. Whether or not the post worked, it
        /// then takes the stored job GUID, clears it and freezes that job.
        /// </summary>
        private void LogSuccess(string theMsg, string machineInfo)
        {
            bool didPost = RBMHelper.PostAutoLicenseStatus(theMsg, "", true);
            if (!didPost)
            {
                _logger.LogInfo("HTTP post of successful license failed");
            }
            else
            {
                _logger.LogInfo("HTTP post succeeded");
            }

            // retrieve our persisted GUID, clear it and then remove us from the scheduler
            string myGuid = RBMHelper.AutoLicenseJobID;
            RBMHelper.AutoLicenseJobID = "";
            _logger.LogInfo("Removing myself, guid= " + myGuid);
            // An empty GUID skips the freeze. A string that is not a valid GUID makes the Guid
            // constructor throw, and that exception is swallowed by Start's catch.
            if (myGuid.Length > 0)
            {
                Guid jobGuid = new Guid(myGuid);
                JobScheduler.JobScheduler.Instance.FreezeJob(jobGuid);
            }
        }

        /// <summary>
        /// Reached when the master-list audit fails. It posts with the flag false, logs an error if
        /// the post failed and a warning if it worked, and leaves the job scheduled.
        /// </summary>
        private void DoomedToFail()
        {
            string machineInfo = RBMHelper.FormatKnumber(_kNumber) + "-" + _rmCountryCode;

            bool didPost = RBMHelper.PostAutoLicenseStatus("Auto_Lic_BadDeviceType", "", false);
            if (!didPost)
            {
                _logger.LogErr("Machine type on RBM server doesn't match our type for " + machineInfo);
            }
            else
            {
                _logger.LogWarn("Machine type on RBM server doesn't match our type for " + machineInfo);
            }
        }

        /// <summary>
        /// Refills the connection fields before each attempt, and config values that are missing
        /// become empty strings.
        /// </summary>
        private void GetRBMData()
        {
            // try our config location
            _rmServerName = Cfg.GetString(rmSettingsValuesKey, serverNameValueString, "");
            _rmPortNum = Cfg.GetString(rmSettingsValuesKey, portNumValueString, "");
            _rmBanner = Cfg.GetString(rmSettingsValuesKey, bannerNameValueString, "");
            _rmStoreID = Cfg.GetString(rmSettingsValuesKey, storeIDValueString, "");

            RetailerSettingsDefinition retailerSettingsDefinition;
            retailerSettingsDefinition = new RetailerSettingsDefinition("Knumber", KNUMBER_PATH);
            _kNumber = retailerSettingsDefinition.CurrentValue;

            // Takes the first available setting named CountryCode. If none exists, _rmCountryCode
            // keeps its previous value, which is null on the first run.
            foreach (RetailerSettingsDefinition rsd in Available)
            {
                if (rsd.KeyName == "CountryCode")
                {
                    _rmCountryCode = rsd.KeyValue;
                    break;
                }
            }
        }

    }
}
