/*
 * Drives a kiosk setup form for remote management: it loads the stored server, port, banner and
 * store values plus the retailer's K number and country code, and runs network commands (test
 * connection, pre-license, license, deactivate) against that server. Every command goes through
 * ShowConnectionDialog, which checks the input, starts a background connection thread and blocks
 * on a modal status dialog. Callback_ConnectionStatus receives the thread's events on the UI
 * thread, stores the result code and closes the dialog for final outcomes. Prelicense and
 * RegisterKiosk act on the returned code and persist settings on success. LoadSourceData, run by
 * EnteringForm, must fill the fields before any command uses them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Timers;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RBMSupport;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.PM.AppObjects;
using Velneto.PM.CommonForms;
using Velneto.PM.EnablerManagement;
using RetailerSettingsDefinition = Velneto.PM.AppObjects.RetailerSettings.RetailerSettingsDefinition;

namespace Velneto.DPS.Admin.RBMSetup
{
    /// <summary>
    /// Form controller whose public members are called by the remote management setup form through
    /// its IController interface.
    /// </summary>
    public class ControllerFormRemoteManagementSetup : KioskFormController, FormRemoteManagementSetup.IController
    {
        private LoggingHelper _logger = new LoggingHelper("ControllerFormRemoteManagementSetup");
        /// <summary>
        /// Command of the connection in progress; the status callback reads it to decide whether a
        /// zero result closes the dialog or leaves it open for the user.
        /// </summary>
        private String _currentCmd = "";

        public ControllerFormRemoteManagementSetup(Navigator navigator)
            : base(navigator)
        {
        }

        /// <summary>
        /// Non-null only while ShowConnectionDialog is showing a status dialog; the callback
        /// ignores events when it is null.
        /// </summary>
        private FormNetworkTestConnectionDialog _statusDialog;
        private RemoteMgrSetupSettings _helperClass = new RemoteMgrSetupSettings();

        /// <summary>
        /// Working copies of the persisted settings, filled by LoadSourceData and written back by
        /// SaveAllData; banner and store ID are also replaced by pre-license replies.
        /// </summary>
        private string _rmPortNum = "";
        private string _rmBannerName = "";
        private string _rmStoreID = "";
        private string _countryCode = "";
        private string _knumber = "";
        private string _contactServer = "";
        private string _storeInfo = "";
        /// <summary>
        /// Last connection result: 0 is success, 8 means local input checks failed, 10 means the
        /// user cancelled, and other values come from the connection thread.
        /// </summary>
        private int _connectionResult = 0;
        /// <summary>
        /// Set true only when a pre-license returns 0 and the device audit passes; any later
        /// pre-license or successful license clears it.
        /// </summary>
        private bool _licenseButtonEnabled = false;
        private int _rmHostNameMaxLgth = 0;
        private int _rmHostPortMaxLgth = 0;
        private int _rmLocationInfoMaxLgth = 0;
               
        /// <summary>
        /// Reloads settings on every entry so edits made elsewhere are picked up, then clears any
        /// result left from an earlier visit.
        /// </summary>
        public virtual void EnteringForm()
        {
            LoadSourceData();
            _connectionResult = 0;
        }

        public virtual ViewChange ShouldShowForm()
        {
            return ViewChange.NORMAL;
        }

        public void NavigateOnAction()
        {
            this.Navigate("previous");
        }

        public void CancelButtonClicked()
        {
            HandlePrevious();
        }

        // Country Code property
        public String CountryCode
        {
            get { return _countryCode; }
            set { _countryCode = value; }
        }

        // KNumber
        public String KNumber
        {
            get { return _knumber; }
        }

        /// <summary>
        /// When a key appears more than once the last match wins; if a key is absent the field
        /// keeps its previous value.
        /// </summary>
        public void GetSystemData()
        {
            foreach (RetailerSettingsDefinition setting in RetailerSettings.Available)
            {
                if (setting.KeyName == "Knumber") _knumber = setting.KeyValue;
                if (setting.KeyName == "CountryCode") _countryCode = setting.KeyValue;
            }
        }

        // Contact Server
        public String ContactServer
        {
            get
            {
                return _contactServer;
            }
            set
            {
                _contactServer = value;
            }
        }

        // Store Info
        public String StoreInformation
        {
            get
            {
                // Joins banner and store ID on two lines, e.g. banner "Main" and store "12" give
                // "Main", a newline, then "12".
                _storeInfo = _rmBannerName + System.Environment.NewLine + _rmStoreID;
                return _storeInfo;
            }
            set
            {
                // The single value is copied into both banner name and store ID, and all settings
                // are saved at once.
                _rmBannerName = _rmStoreID = value;
                SaveAllData();
            }
        }

        // License button status
        public bool IsEnabled_LicenseButton
        {
            get { return _licenseButtonEnabled; }
        }

        // Save All Data
        public bool SaveAllData()
        {
            _helperClass.setServerName(_contactServer);
            _helperClass.setPortNum(_rmPortNum);
            _helperClass.setBannerName(_rmBannerName);
            _helperClass.setStoreID(_rmStoreID);
            _helperClass.SaveAllSettings();
            return true;
        }

        // Load Source Data
        public bool LoadSourceData()
        {
            // An exception is logged and the fields not yet read keep their earlier values; the
            // method still returns true.
            try
            {
                GetSystemData();

                _contactServer = _helperClass.getServerName();
                _rmPortNum = _helperClass.getPortNum();
                _rmBannerName = _helperClass.getBannerName();
                _rmStoreID = _helperClass.getStoreID();
                _rmHostNameMaxLgth = _helperClass.getHostNameMaxLgth();
                _rmHostPortMaxLgth = _helperClass.getHostPortMaxLgth();
                _rmLocationInfoMaxLgth = _helperClass.getLocationInfoMaxLgth();
            }
            catch (Exception e)
            {
                _logger.LogErr("Error in LoadSourceData:{0}", e.ToString());
            }

            return true;
        }

        public void TestConnection()
        {
            _logger.LogInfo(" Test Connection button pressed.");
            ShowConnectionDialog(CatapultConnectionThread.CMD_TEST_CONNECTION, "Setup.PATS.TestConnection2");
        }

        /// <summary>
        /// Sends a pre-license request and acts on its code: 0 enables the license button, 3 offers
        /// a license refresh, and 5 offers to continue to auto licensing. It returns true only when
        /// a refresh succeeds.
        /// </summary>
        public bool Prelicense()
        {
            bool result = false;
            _licenseButtonEnabled = false;
            _logger.LogInfo(" Verify Store Info button pressed.");
            int ret = 0;
            KioskMessageBox ksms = null;
            //
            // This method will send a pre-license request to the server
            // 
            try
            {
                ret = ShowConnectionDialog(CatapultConnectionThread.CMD_PRELICENSE, "REMOTE_MANAGEMENT_VERIFY_INFO_MSG");
                // Any other code, such as 8 for missing input or 10 for cancel, falls through and
                // leaves the result false with the license button disabled.
                if (ret == 5 || ret == 3 || ret == 0)
                {
                    // audit the pre-license result
                    if (ret == 3 || ret == 0)
                    {
                        // Codes 3 and 0 must pass the device audit first; a failed audit shows a
                        // warning and returns false before any choice is offered.
                        bool audit_result = RBMHelper.AuditPreLicenseResult();
                        if (audit_result == false)
                        {
                            _logger.LogInfo(" Failed the audit of the device name in pre-license XML");
                            WarningDialog("REMOTE_MANAGEMENT_WRONG_DEVICE_TYPE");
                            return result;
                        }
                    }
                    
                    // claiming the kiosk
                    if (ret == 5)
                    {
                        _logger.LogInfo(" No server entry, showing auto license choice.");
                        ksms = new KioskMessageBox();
                        ksms.TextColor = System.Drawing.Color.White;
                        ksms.LabelDatabaseKeys = "Common.Yes,Common.No";
                        ksms.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                        ksms.MessageDatabaseKey = "REMOTE_MANAGEMENT_FORCE_DIALOG_MSG";
                        ksms.BackgroundDatabaseKey = "Dialog.Background.Question";
                        ksms.ShowDialog();
                        // Button 0 is the first of the two buttons; settings are saved before
                        // navigating so the auto license screen sees the current values. The
                        // result stays false on this path.
                        if (ksms.ButtonPressed == 0)
                        {
                            _logger.LogInfo(" Auto License button clicked");
                            SaveAllData();
                            Navigator.Navigate("autoLicense");
                        }
                    }
                    // refresh scenario
                    else if (ret == 3) 
                    {
                        _logger.LogInfo(" Kiosk already licensed, showing refresh license choice.");
                        // Combines K number and country code for the message, e.g. "K1" and "ABC"
                        // give "K1 ABC".
                        string kNumber = _knumber + " " + _countryCode;
                        ksms = new KioskMessageBox();
                        ksms.MessageText = MediaSupport.Instance.GetTextStringSubst("REMOTE_MANAGEMENT_REFRESH_LICENSE_MSG", new string[] { kNumber, _rmBannerName, _rmStoreID });
                        ksms.TextColor = System.Drawing.Color.White;
                        ksms.LabelDatabaseKeys = "FormRemoteManagementSetup.RefreshLicense,Common.Cancel";
                        ksms.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                        ksms.BackgroundDatabaseKey = "Dialog.Background.Question";
                        ksms.ShowDialog();
                        if (ksms.ButtonPressed == 0)
                        {
                            _logger.LogInfo(" Refresh License button clicked");
                            // call to deactivate & wait for result
                            try
                            {
                                // When deactivation succeeds, ShowConnectionDialog also runs a
                                // license command, so ret here is the result of that second step.
                                ret = ShowConnectionDialog(CatapultConnectionThread.CMD_DEACTIVATE, "REMOTE_MANAGEMENT_DEACTIVATE_LICENSE_INFO_MSG");
                                if (ret == 0)
                                {
                                    _logger.LogInfo(" Apex re-licensed.");
                                    _licenseButtonEnabled = false;
                                    // The success steps mirror RegisterKiosk: apply the licensed
                                    // configuration, suggest a health check, save, then enable the
                                    // RBM feature.
                                    RBMHelper.SetConfigInfoOnLicense(_logger);
                                    WarningDialog("RBM.Config.Suggest.DeviceHealthCheck");
                                    SaveAllData();
                                    EnablerManager.EnableThis("RBMWanted");
                                    result = true;
                                }
                                else
                                {
                                    _logger.LogErr(" Kiosk re-license failed. Error = " + ret.ToString());
                                }
                            }
                            catch (Exception e)
                            {
                                _logger.LogErr("Exception during Refresh License: " + e.Message.ToString());
                            }
                        }
                    }
                    else if (ret == 0)
                    {
                        // Only enables licensing; the caller must run RegisterKiosk to complete
                        // it, so this path still returns false.
                        _licenseButtonEnabled = true;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogErr("Exception during Verify Store Info: " + e.Message.ToString());
            }
            return result;
        }

        /// <summary>
        /// Sends the license request; on code 0 it applies configuration, enables the RBM feature
        /// and saves settings, returning true. Any other code is logged and returns false.
        /// </summary>
        public bool RegisterKiosk()
        {
            bool result = false;
            _logger.LogInfo(" License button pressed");
            //
            // This method will send a registration request to the server
            // 
            try
            {
                int ret = ShowConnectionDialog(CatapultConnectionThread.CMD_LICENSE, "REMOTE_MANAGEMENT_LICENSE_MSG");
                if (ret == 0)
                {
                    _logger.LogInfo(" Device registered successfully.");
                    _licenseButtonEnabled = false;
                    RBMHelper.SetConfigInfoOnLicense(_logger);
                    WarningDialog("RBM.Config.Suggest.DeviceHealthCheck");
                    EnablerManager.EnableThis("RBMWanted");
                    SaveAllData();
                    result = true;
                }
                else
                {
                    _logger.LogErr(" Kiosk registration failed. Error= " + ret.ToString());
                }
            }
            catch (Exception e)
            {
                _logger.LogErr("Exception while licensing kiosk: " + e.Message.ToString());
            }
            return result;
        }

        /// <summary>
        /// Runs one command with a blocking status dialog and returns the result code. The callback
        /// fills that code while the dialog is open; cancel and the deactivate-then-license chain
        /// adjust it afterwards.
        /// </summary>
        private int ShowConnectionDialog(String cmd, String lbl)
        {
            _connectionResult = 0;
            _currentCmd = cmd;

            // make sure all required areas are filled in
            if ((cmd.Equals(CatapultConnectionThread.CMD_LICENSE) || cmd.Equals(CatapultConnectionThread.CMD_PRELICENSE)) &&
                 (_knumber == null || _knumber.Length == 0 || (_knumber.Length == 1 && _knumber.Equals("K")) || _countryCode.Length != 3))
            {
                _logger.LogInfo("FormRemoteManagementSetup : Knumber and/or Country code not defined.");
                WarningDialog("REMOTE_MANAGEMENT_NO_INPUT_DATA_MSG");
                return 8;
            }
            // warn the requirement is not met if not all requires input fields are filled.
            if (!RetailerSettings.RequiredFieldsFilledIn())
            {
                _logger.LogInfo("FormRemoteManagementSetup : Not all required settings filled in.");
                WarningDialog("RBM_DATA_INCONSISTANCY_ALERT");
            }

            // Test connection gets a special dialog.
            bool testConnection = false;
            if (cmd.Equals(CatapultConnectionThread.CMD_TEST_CONNECTION))
            {
                testConnection = true;
            }

            // Create the dialog.
            _statusDialog = new FormNetworkTestConnectionDialog(lbl, testConnection);

            // Set the labels.
            if (cmd.Equals(CatapultConnectionThread.CMD_TEST_CONNECTION))
            {
                _statusDialog.SetFulfillServerLabel("FormSetupLabsLabManager.ServerName");
                _statusDialog.SetFulfillServerData(_contactServer + ":" + _rmPortNum);
            }
            else
            {
                _statusDialog.SetFulfillServerData("Common.PleaseWait");
            }
            // Only test connection and pre-license get a cancel button, set to answer with Cancel,
            // which is recorded as result 10; license and deactivate cannot be cancelled here.
            if (cmd.Equals(CatapultConnectionThread.CMD_TEST_CONNECTION) || cmd.Equals(CatapultConnectionThread.CMD_PRELICENSE))
            {
                _statusDialog.SetDialogButtonIcon("Dialog.Button.Cancel");
                _statusDialog.SetRespondWithCancelIfIconIs("Dialog.Button.Cancel");
                _statusDialog.ShowDialogButton(true);
            }
            else
            {
                _statusDialog.ShowDialogButton(false);
            }
            _statusDialog.Update();

            // Create connection test object.
            CatapultConnectionThread conn = RBMHelper.GetConfiguredConnectionThread();
            conn.ConnectionStatus += new ConnectionHandler(Callback_ConnectionStatus);
            conn.setHostName(_contactServer);
            conn.setHostPort(_rmPortNum);
            conn.setCountryCode(_countryCode);
            conn.setKNumber(_knumber);
            conn.setCommand(cmd);

            // should really start before showing otherwise there is a small race condition
            // that could cause the event to be missed.
            conn.Start();
            // Blocks until the callback closes the dialog or the user dismisses it.
            DialogResult dresult = _statusDialog.ShowDialog();
            // A cancel overrides whatever code the callback stored.
            if (dresult == DialogResult.Cancel)
            {
                _connectionResult = 10;
            }

            _statusDialog.Dispose();
            _statusDialog = null;

            // For Deactivation, on success send a subsequent Licensing
            if (cmd.Equals(CatapultConnectionThread.CMD_DEACTIVATE) && (_connectionResult == 0))
            {
                _statusDialog = new FormNetworkTestConnectionDialog("REMOTE_MANAGEMENT_UNLICENSE_OK", testConnection);
                _statusDialog.SetFulfillServerData("Common.PleaseWait");
                _statusDialog.ShowDialogButton(false);
                _statusDialog.Update();

                // before starting new thread, dispose the old one
                conn.cancel();  // make sure old one is stopped then unhook event
                conn.ConnectionStatus -= new ConnectionHandler(Callback_ConnectionStatus);

                // start a new one for licensing
                conn = RBMHelper.GetConfiguredConnectionThread();
                conn.ConnectionStatus += new ConnectionHandler(Callback_ConnectionStatus);
                conn.setHostName(_contactServer);
                conn.setHostPort(_rmPortNum);
                conn.setCountryCode(_countryCode);
                conn.setKNumber(_knumber);
                conn.setCommand(CatapultConnectionThread.CMD_LICENSE);

                // should really start before showing otherwise there is a small race condition
                // that could cause the event to be missed.
                conn.Start();
                dresult = _statusDialog.ShowDialog();
                _statusDialog.Dispose();
                _statusDialog = null;
            }

            // Unhooks the handler from whichever thread ran last, so a closed dialog gets no more
            // results.
            conn.ConnectionStatus -= new ConnectionHandler(Callback_ConnectionStatus);

            // Save the save bannername and storeid value from the prelicense feedback
            if (cmd.Equals(CatapultConnectionThread.CMD_PRELICENSE))
            {
                // Banner and store ID from the server reply replace the working fields for codes 0
                // and 3; they are only persisted when SaveAllData runs later.
                if (_connectionResult == 0 || _connectionResult == 3)
                {
                    _rmBannerName = conn.getRetailerBannerName();
                    _rmStoreID = conn.getRetailerStoreID();
                }
            }
            // Code 11 closes the dialog at once in the callback, so its message is shown here in a
            // separate warning.
            if (_connectionResult == 11)
            {
                WarningDialog(RBMHelper.GetDBTagFromError(_connectionResult));
            }

            return _connectionResult;
        }

        /// <summary>
        /// Connection events may arrive on the worker thread; Invoke runs this same method again on
        /// the UI thread and waits for it before returning.
        /// </summary>
        private void Callback_ConnectionStatus(Object controller, ConnectionEventArgs info)
        {
            if (UIPManager.InvokeControl.InvokeRequired)
            {
                ConnectionHandler d = new ConnectionHandler(Callback_ConnectionStatus);
                UIPManager.InvokeControl.Invoke(d, new object[] { controller, info });
            }
            else
            {
                // Events arriving when no dialog is open are dropped and leave the result
                // unchanged.
                if (_statusDialog != null)
                {
                    _connectionResult = info.resultCode;
                    // Codes 5, 11 and 3 close the dialog for any command, and 0 closes it for
                    // deactivate and license. Any other code leaves it open with an OK button and
                    // a status line. For example, a test connection returning 0 shows success, and
                    // a pre-license returning 0 also shows "Common.Found".
                    if (_connectionResult == 5 ||
                        _connectionResult == 11 ||
                        _connectionResult == 3)
                    {
                        _statusDialog.DialogResult = DialogResult.OK;
                        _statusDialog.Close();
                    }
                    else if (_currentCmd.Equals(CatapultConnectionThread.CMD_DEACTIVATE) && _connectionResult == 0)
                    {
                        _statusDialog.DialogResult = DialogResult.OK;
                        _statusDialog.Close();
                    }
                    else if (_currentCmd.Equals(CatapultConnectionThread.CMD_LICENSE) && _connectionResult == 0)
                    {
                        _statusDialog.DialogResult = DialogResult.OK;
                        _statusDialog.Close();
                    }
                    else
                    {
                        _statusDialog.SetDialogButtonLabel("Common.OK");
                        _statusDialog.SetDialogButtonIcon("Dialog.Button.Continue");
                        _statusDialog.ShowDialogButton(true);

                        bool success = (_connectionResult == 0);
                        if (success)
                        {
                            if (_currentCmd.Equals(CatapultConnectionThread.CMD_PRELICENSE))
                            {
                                _statusDialog.SetFulfillServerData("Common.Found");
                            }
                        }
                        else
                        {
                            _statusDialog.SetFulfillServerData(RBMHelper.GetDBTagFromError(_connectionResult));
                        }
                        _statusDialog.SetFulfillServerStatus(success);

                        _statusDialog.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal alert whose text is looked up by the given database key, and blocks until
        /// it is dismissed.
        /// </summary>
        private void WarningDialog(String tag)
        {
            KioskMessageBox ksms = null;
            ksms = new KioskMessageBox();
            ksms.TextColor = System.Drawing.Color.White;
            ksms.LabelDatabaseKeys = "Common.OK";
            ksms.ButtonDatabaseKeys = "Common.SmallDone";
            ksms.MessageDatabaseKey = tag;
            ksms.BackgroundDatabaseKey = "Dialog.Background.Alert";
            ksms.AllowLabelToExpand = true;
            ksms.ShowDialog();
        }
    }
}
