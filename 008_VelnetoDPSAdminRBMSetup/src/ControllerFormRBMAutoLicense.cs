/*
 * Drives a kiosk setup form that lets the user edit a store name and store ID, save them, and turn
 * on auto licensing. EnteringForm loads both values from a RemoteMgrSetupSettings helper into
 * fields, and the StoreName and StoreID properties let the UI change them. AutoLicense and
 * SaveButtonClicked both write the fields back through saveAllSettings. AutoLicense then posts a
 * start status that carries the store address. Only when that post succeeds does it create or
 * update a recurring scheduler job, keep the job's Guid string in RBMHelper.AutoLicenseJobID, and
 * set the RBMWanted enabler. isAutoLicenseMode reads that same stored ID.
 */
using System;
using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;
using Velneto.DPS.CommonForms;
using Velneto.PM.JobScheduler;
using Velneto.RetailPlatform.RBMSupport; 
using Velneto.PM.EnablerManagement;

namespace Velneto.DPS.Admin.RBMSetup
{
    /// <summary>
    /// Controller for the remote management auto license form.
    /// </summary>
    public class ControllerFormRBMAutoLicense : KioskFormController, FormRBMAutoLicense.IAutoLicenseController
    {
        private LoggingHelper _logger;
        /// <summary>
        /// Reads the persisted banner name and store ID, and writes edited values back to them.
        /// </summary>
        private RemoteMgrSetupSettings _helperClass;
        private string _storeName;
        private string _storeID;

        /// <summary>
        /// Constructor
        /// </summary>
        public ControllerFormRBMAutoLicense(Navigator navigator) : base(navigator)
        {
            _logger = new LoggingHelper("ControllerFormRBMAutoLicense");
            _helperClass = new RemoteMgrSetupSettings();
        }


        /// <summary>
        /// Determines if the form should be displayed
        /// </summary>
        public virtual ViewChange ShouldShowForm()
        {
            // The form is always shown; there is no condition that skips it.
            return ViewChange.Proceed;
        }

        /// <summary>
        /// Called when we are entering the form
        /// </summary>
        public virtual void EnteringForm()
        {
            _logger.LogDebug("entering ControllerFormRBMAutoLicense");
            // Copies the persisted values into fields so the UI can show and edit them until a
            // save writes them back.
            _storeName = _helperClass.getBannerName();
            _storeID = _helperClass.getStoreID();
        }

 
        public virtual string StoreName
        {
            set {_storeName = value;}
            get {return _storeName;}
        }

        public virtual string StoreID
        {
            set { _storeID = value; }
            get { return _storeID; }
        }



        #region IAutoLicenseController members
        /// <summary>
        /// called from ui when auto license button is clicked
        /// </summary>
        public virtual bool AutoLicense()
        {
            // Stays false unless the status post succeeds and every scheduling step after it
            // finishes without throwing.
            bool returnValue = false;

            _logger.LogInfo("Auto License button clicked");
            PleaseWaitDialog pleaseWaitDialog = new PleaseWaitDialog();

            try
            {
                startPleaseWaitDialog(pleaseWaitDialog);
                // Settings are saved before the post, so they persist even when the post fails or
                // returns false.
                saveAllSettings();


                // A false result skips scheduling and makes AutoLicense return false without
                // logging an error.
                if (HttpPost())
                {
                    _logger.LogInfo("Auto License setup successful.");
                      
                        // Schedule autolicense attempt                    
                    JobScheduler scheduler = JobScheduler.Instance;

                    Guid jobID;
                    DateTime now = DateTime.Now;
                    // The schedule starts now, never ends, and repeats in hour units by
                    // RBMHelper.AutoLicenseHourInterval; the same schedule is used whether the job
                    // is new or already exists.
                    Schedule jobSchedule = new Schedule(now, DateTime.MaxValue, now, ScheduleUnit.Hours , RBMHelper.AutoLicenseHourInterval);
                    string existingJobID = RBMHelper.AutoLicenseJobID;

                    // The empty-string check short-circuits so that new Guid is never given an
                    // empty string, which would throw FormatException. A stored ID that is not a
                    // valid Guid throws here, and the catch block turns that into a false result.
                    if ((0 == existingJobID.Length)||(!scheduler.JobScheduled(new Guid(existingJobID))))
                    {
                        // A new job is created when there is no stored ID or the scheduler no
                        // longer knows the stored one. Its Guid is persisted so later calls and
                        // isAutoLicenseMode can find it.
                        jobID = scheduler.ScheduleClassJob(RBMHelper.AutoLicenseJobDLL(), RBMHelper.AutoLicenseJobClass(), null, "Any", jobSchedule, false);
                        RBMHelper.AutoLicenseJobID = jobID.ToString();
                    }
                    else
                    {
                        // Reuses the stored ID so repeated clicks update one job rather than
                        // adding duplicates.
                        jobID = new Guid(existingJobID);
                        scheduler.ModifyScheduledJob(jobID, jobSchedule, false);  // Update scheduled job to use new interval, if applicable
                    }

                    scheduler.ThawJob(jobID);       // In case it was frozen when auto licensing was disabled

                    // Set RBMWanted enabler.
                    EnablerManager.EnableThis("RBMWanted");
  
                    // Reached only after the job is scheduled or modified, thawed, and the enabler
                    // is set.
                    returnValue = true;
                }

                // Closes the dialog on the normal path, whether the post succeeded or not. The
                // catch block closes it when an exception is thrown.
                stopPleaseWaitDialog(pleaseWaitDialog);
            }
            catch (Exception e)
            {
                // Only the message is logged. The method then returns the false value it started
                // with.
                _logger.LogErr("Exception while autolicensing kiosk: " + e.Message);
                stopPleaseWaitDialog(pleaseWaitDialog);
            }
            return returnValue;
        }

        /// <summary>
        /// Called from UI when Cancel is clicked
        /// </summary>
        public virtual void CancelButtonClicked()
        {
            // Leaves the form without saving, so edits to StoreName and StoreID are dropped.
            base.HandlePrevious();

        }

        /// <summary>
        /// Called when from UI when Save is clicked
        /// </summary>
        public virtual void SaveButtonClicked()
        {
            saveAllSettings();
            // Settings are saved before navigating back, so the previous form sees the stored
            // values.
            base.HandlePrevious();
        }
        #endregion

        public bool isAutoLicenseMode()
        {
            string existingJobID = RBMHelper.AutoLicenseJobID;
            // Auto-license mode means any non-empty stored job ID. It does not check whether that
            // job is still scheduled.
            return !(0 == existingJobID.Length);
        }


            /// <summary>
            /// Http Post the data
            /// </summary>
            private bool HttpPost()
            {
                // Report auto license start to the RBM.

                 string RetailerAddress = getRetailerAddress();
                _logger.LogInfo("Posting autolicense attempt: " + RetailerAddress);

                // Returns the helper's success flag, which decides whether AutoLicense schedules
                // the job.
                return RBMHelper.PostAutoLicenseStatus("Auto_Lic_Start", RetailerAddress , false);

            }



        private string getKNumber()
        {
            RetailerSettings.RetailerSettingsDefinition kNumberSetting = new RetailerSettings.RetailerSettingsDefinition("Knumber",
                RetailerSettings.KNUMBER_PATH);
            return kNumberSetting.CurrentValue;
        }

        private string getCountryCode()
        {
            string RetailerCountryCodeSetting = "";

            // The first entry keyed CountryCode wins, and an empty string is returned when there
            // is none.
            foreach (RetailerSettings.RetailerSettingsDefinition retailerDef in RetailerSettings.Available)
            {
                if (retailerDef.KeyName == "CountryCode")
                {
                    RetailerCountryCodeSetting = retailerDef.KeyValue;
                    break;
                }
            }

            return RetailerCountryCodeSetting;
        }

        private string getRetailerAddress()
        {
            string RetailerAddress1 = "";
            string RetailerCity = "";
            string RetailerState = "";

 
            // The loop has no break, so when a key appears more than once the last entry's value
            // is used.
            foreach (RetailerSettings.RetailerSettingsDefinition retailerDef in RetailerSettings.Available)
            {
                if (retailerDef.KeyName == "StoreAddr1")
                {
                    RetailerAddress1 = retailerDef.KeyValue;
                }
                if (retailerDef.KeyName == "StoreCity")
                {
                    RetailerCity = retailerDef.KeyValue;
                }                
                if (retailerDef.KeyName == "StoreState")
                {
                    RetailerState = retailerDef.KeyValue;
                }
            }

            // The parts are joined with commas and no spaces. For example, A, B and C give
            // "A,B,C", and a missing city gives "A,,C".
            return  RetailerAddress1 + "," + RetailerCity + "," + RetailerState ;

        }


        /// <summary>
        /// save settings
        /// </summary>
        private void saveAllSettings()
        {
            this._helperClass.getPortNum();
            this._helperClass.getServerName();

            // Pushes the form's current name and ID into the helper before the single
            // SaveAllSettings call persists them.
            this._helperClass.setBannerName(_storeName);
            this._helperClass.setStoreID(_storeID);
            this._helperClass.SaveAllSettings();
        }



             #region PleaseWaitDialog
        private void startPleaseWaitDialog(PleaseWaitDialog pleaseWaitDialog)
        {
            if (pleaseWaitDialog != null)
            {
                pleaseWaitDialog.Visible = true;
                pleaseWaitDialog.BringToFront();
                // The label is set from a text key, and Update repaints the dialog right away so
                // it appears before the post runs on this thread.
                pleaseWaitDialog.SetLabelText("Dialog.PleaseWait");
                pleaseWaitDialog.Update();
            }
        }

        private void stopPleaseWaitDialog(PleaseWaitDialog pleaseWaitDialog)
        {
            if (pleaseWaitDialog != null)
            {
                pleaseWaitDialog.Visible = false;
                // The dialog is hidden and then disposed, so it must not be started again after
                // this call.
                pleaseWaitDialog.Dispose();
                pleaseWaitDialog = null;
            }
        }
        # endregion


    }


}
