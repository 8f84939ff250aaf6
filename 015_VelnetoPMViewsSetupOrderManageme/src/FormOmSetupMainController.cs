using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.EnablerManagement;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Config;
using Velneto.PM.GUIComponents;
using Velneto.PM.AppObjects;

namespace Velneto.PM.Views.SetupOrderManagement
{
    /// <summary>
    /// Holds a working copy of the order management settings for the technician setup form. Edits
    /// change only these fields until SaveAllData writes them back to OrderManagementSettings.
    /// </summary>
    public class FormOmSetupMainController : SetupKioskFormController, FormOmSetupMain.IController
    {
        private LoggingHelper _logger;

        private bool _completedQueueEnabled;
        private bool _viewDoneOrders;
        private int _currDaysKeepDoneOrders;
        private int _maxDaysKeepDoneOrders;
        private int _minDaysKeepDoneOrders;
        private bool _viewDonePhotoGiftingOrders;
        private int _currDaysKeepDonePhotoGiftingOrders;
        private bool _enableResubmitPluginForAbandonOrders;
        private int _currDaysKeepActiveOrderForResubmit;

        /// <summary>
        /// Constructor
        /// </summary>
        public FormOmSetupMainController(Navigator navigator) : base(navigator)
        {
            _logger = new LoggingHelper("FormOmSetupMainController");

            // look at the config file to decide if we want to even show the Done Queue options
            // and not let the tech set the value and not actually be used.
            if (Cfg.GetBool("OrderManSettingsValues\\EnableCompletedOrderQueue",
               "Enabled",
               true) == false)
            {
                _logger.LogInfo("Disabled Completed Orders queue from OrderManSettingsValues\\EnableCompletedOrderQueue\\Enabled setting");
                _completedQueueEnabled = false;
                // With the queue disabled, done orders start hidden, so a save persists false
                // unless the form sets ViewCompletedOrders.
                _viewDoneOrders = false;
                _currDaysKeepDoneOrders = 0;
            }
            else
            {
                _completedQueueEnabled = true;
                _viewDoneOrders = OrderManagementSettings.ViewDoneOrders;
                _currDaysKeepDoneOrders = OrderManagementSettings.CurrentKeepDoneOrders;
            }

            _currDaysKeepDoneOrders = OrderManagementSettings.CurrentKeepDoneOrders;
            // The min and max are captured once here. They bound what the form lets the technician
            // pick for DaysKeepCompletedOrders.
            _maxDaysKeepDoneOrders = OrderManagementSettings.MaxKeepDoneOrders;
            _minDaysKeepDoneOrders = OrderManagementSettings.MinKeepDoneOrders;

            _viewDonePhotoGiftingOrders = OrderManagementSettings.ViewDonePhotoGiftingOrders;
            _currDaysKeepDonePhotoGiftingOrders = OrderManagementSettings.CurrentKeepDonePhotoGiftingOrders;
            // Nothing in this controller sets this flag, so it is only what was loaded here.
            _enableResubmitPluginForAbandonOrders = OrderManagementSettings.ResubmitPluginAbandonEnabled;
            _currDaysKeepActiveOrderForResubmit = OrderManagementSettings.ResubmitPluginAbandonDaysToKeep;
        }

        /// <summary>
        /// Executes before the form shows.
        /// </summary>
        public virtual void EnteringForm()
        {
        }

        /// <summary>
        /// Implements the IController interface.
        /// Executes before the form shows and determines whether the form should navigate to
        /// another form.
        /// </summary>
        public virtual ViewChange ShouldShowForm()
        {
            // This form never redirects elsewhere before it is shown.
            return ViewChange.STAY_HERE;
        }

        /// <summary>
        /// Implements the IController interface.
        /// Gets a value indicating whether the Completed Orders Queue will be shown.
        /// </summary>
        public virtual bool CompletedQueueEnabled
        {
            get { return _completedQueueEnabled; }
        }

        /// <summary>
        /// Implements the IController interface.
        /// Gets or sets a value indicating whether to show Done orders.
        /// </summary>
        public virtual bool ViewCompletedOrders
        {
            get { return _viewDoneOrders; }
            set { _viewDoneOrders = value; }
        }

        /// <summary>
        /// Implements the IController interface.
        /// Gets Max Number of Days of Completed Orders to show.
        /// </summary>
        public virtual int MaxDaysKeepCompletedOrders
        {
            get { return _maxDaysKeepDoneOrders; }
        }


        /// <summary>
        /// Implements the IController interface.
        /// Gets or sets a value indicating whether to show Done photo gifting orders.
        /// </summary>
        public virtual bool ViewCompletedPhotoGiftingOrders
        {
            get { return _viewDonePhotoGiftingOrders; }
            set { _viewDonePhotoGiftingOrders = value; }
        }

        /// <summary>
        /// Implements the IController interface.
        /// Gets Min Number of Days of Completed Orders to show.
        /// </summary>
        public virtual int MinDaysKeepCompletedOrders
        {
            get { return _minDaysKeepDoneOrders; }
        }

        /// <summary>
        /// Implements the IController interface.
        /// Gets/sets the number of days of Completed Orders to show.
        /// </summary>
        public virtual int DaysKeepCompletedOrders
        {
            get { return _currDaysKeepDoneOrders; }
            set { _currDaysKeepDoneOrders = value; }
        }

        /// <summary>
        /// Implements the IController interface.
        /// Gets/sets the number of days of Completed Photo Gifting Orders to show.
        /// </summary>
        public virtual int DaysKeepCompletedPhotoGiftingOrders
        {
            get { return _currDaysKeepDonePhotoGiftingOrders; }
            set { _currDaysKeepDonePhotoGiftingOrders = value; }
        }

        /// <summary>
        /// Implements the IController interface.
        /// Determines if Days Keep Active Order for Resubmit Plugin value is displayed.
        /// </summary>
        public virtual bool IsDaysKeepActiveOrderForResubmitVisible
        {
            // This is checked on every read rather than cached, so it follows the current state of
            // the DataPrivacy device.
            get { return EnablerManager.IsDeviceEnabled("DataPrivacy"); }
        }

        /// <summary>
        /// Impements the IController interface.
        /// Gets/sets the number of days of Active Order to show.
        /// </summary>
        public virtual int DaysKeepActiveOrderForResubmit
        {
            get { return _currDaysKeepActiveOrderForResubmit; }
            set { _currDaysKeepActiveOrderForResubmit = value; }
        }

        /// <summary>
        /// Impements the IController interface.
        /// Gets min number of days of Active Orders to show.
        /// </summary>
        public virtual int MinDaysKeepActiveOrderForResubmit
        {
            // Unlike the completed order bounds, this is read from the settings on each access
            // rather than captured in the constructor.
            get { return OrderManagementSettings.ResubmitPluginAbandonDaysToKeepMin; }
        }

        /// <summary>
        /// Impements the IController interface.
        /// Gets max number of days of Active Orders to show.
        /// </summary>
        public virtual int MaxDaysKeepActiveOrderForResubmit
        {
            // This is read on each access, like the minimum above.
            get { return OrderManagementSettings.ResubmitPluginAbandonDaysToKeepMax; }
        }

        /// <summary>
        /// Saves the contents of all the pages for this form.
        /// </summary>
        public virtual bool SaveAllData()
        {
            // Every field is written back, including those the technician did not touch, so values
            // loaded in the constructor are persisted as loaded.
            OrderManagementSettings.ViewDoneOrders = _viewDoneOrders;
            OrderManagementSettings.CurrentKeepDoneOrders = _currDaysKeepDoneOrders;
            OrderManagementSettings.ViewDonePhotoGiftingOrders = _viewDonePhotoGiftingOrders;
            OrderManagementSettings.CurrentKeepDonePhotoGiftingOrders = _currDaysKeepDonePhotoGiftingOrders;
            // This has no setter in this controller, so it writes back the value read in the
            // constructor.
            OrderManagementSettings.ResubmitPluginAbandonEnabled = _enableResubmitPluginForAbandonOrders;
            // No range check against MinDaysKeepActiveOrderForResubmit or
            // MaxDaysKeepActiveOrderForResubmit happens here, so any limit must already be
            // enforced by the form.
            OrderManagementSettings.ResubmitPluginAbandonDaysToKeep = _currDaysKeepActiveOrderForResubmit;

            // This always reports success. No failure from the settings writes is caught or turned
            // into false here.
            return true;
        }

    }
}
