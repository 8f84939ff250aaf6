using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.Views.SetupOrderManagement
{
    /// <summary>
    /// The controller FormOmSetupMain uses in DebugMode when none is attached: fixed sample
    /// values, nothing stored. Built with a null navigator, so it cannot navigate.
    /// </summary>
    public class DummyController : KioskFormController, FormOmSetupMain.IController
    {
        public DummyController(Navigator navigator) : base(navigator)
        {
            // Sample values inside the 1–30 day ranges that the Min and Max properties give.
            // ViewCompletedPhotoGiftingOrders stays false.
            ViewCompletedOrders = true;
            DaysKeepCompletedOrders = 7;
            DaysKeepCompletedPhotoGiftingOrders = 7;
            DaysKeepActiveOrderForResubmit = 7;
        }

        /// <summary>
        /// Nothing to load: the values are set in the constructor and kept for the object's life.
        /// </summary>
        public void EnteringForm()
        {
        }

        public ViewChange ShouldShowForm()
        {
            return ViewChange.STAY_HERE;
        }

        public bool CompletedQueueEnabled { get { return true; } }
        public bool ViewCompletedOrders { get; set; }
        public int DaysKeepCompletedOrders { get; set; }
        public bool ViewCompletedPhotoGiftingOrders { get; set; }
        public int DaysKeepCompletedPhotoGiftingOrders { get; set; }
        public int MaxDaysKeepCompletedOrders { get { return 30; } }
        public int MinDaysKeepCompletedOrders { get { return 1; } }
        public bool IsDaysKeepActiveOrderForResubmitVisible { get { return true; } }
        public int DaysKeepActiveOrderForResubmit { get; set; }
        public int MinDaysKeepActiveOrderForResubmit { get { return 1; } }
        public int MaxDaysKeepActiveOrderForResubmit { get { return 30; } }

        /// <summary>
        /// Reports success without storing anything.
        /// </summary>
        public bool SaveAllData()
        {
            return true;
        }
    }
}
