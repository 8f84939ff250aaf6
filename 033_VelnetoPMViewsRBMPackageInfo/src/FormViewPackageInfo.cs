using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.RBMSupport;
using Velneto.PM.Views.RBMPackageInfo;
using System.Timers;
using System.Threading;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.RBMPackageInfo
{
	public partial class FormViewPackageInfo : SetupKioskFormBase, IKioskActionSettings, IKioskViewTransition, IKioskViewTransition2, IKioskViewTransition3
	{
        #region Inner Classes
        public delegate void DatalessEventHandler();
        public delegate void ViewDetailsEventHandler(int modIndex);

        public interface IController
        {
            void EnteringForm();
            List<Package> getPackageList();
            Package GetPackageInfo(int index);
            int NumberOfPackages { get; }
            void HandleReActivated();
            int GetStartIndex(int startIndex);
            void ResetSessionStateInfo();
        }
        #endregion

        #region Fields
        //Window Timer
        static bool isFormReady = false;
        private static System.Timers.Timer timer;
        // Logging helper
        LoggingHelper mLog;

        /// <summary>
        /// This must equal the number of row controls in _packageInfoList. HideRow and ShowRow
        /// ignore rows at or beyond it.
        /// </summary>
        static int PageSize = 8;
        int currentTopIndex;

        // Name for this class (used for logging)
        string className = "FormViewPackageInfo";
        #endregion
		
        #region Constructor & Initialization
        public FormViewPackageInfo(Microsoft.ApplicationBlocks.UIProcess.ViewSettings viewSettings) : base(viewSettings)
		{
            InitializeComponent();
            mLog = new LoggingHelper(className);
            Init();
		}
		
		private void Init()
		{
            MessageTextKey = "FormViewPackageInfo.Message";
            ButtonPlatformVisible = false;
            packageInfoCtrl1.SetMyIndex(0);
            packageInfoCtrl2.SetMyIndex(1);
            packageInfoCtrl3.SetMyIndex(2);
            packageInfoCtrl4.SetMyIndex(3);
            packageInfoCtrl5.SetMyIndex(4);
            packageInfoCtrl6.SetMyIndex(5);
            packageInfoCtrl7.SetMyIndex(6);
            packageInfoCtrl8.SetMyIndex(7);
            // The array order matches the SetMyIndex values, so row i of a page is always drawn by
            // the control given index i.
            _packageInfoList = new packageInfoCtrl[8]{packageInfoCtrl1, packageInfoCtrl2, 
                packageInfoCtrl3, packageInfoCtrl4, packageInfoCtrl5, packageInfoCtrl6,
                packageInfoCtrl7, packageInfoCtrl8};
		}
		#endregion

        #region Events
        public void KioskViewRemoved()
        {
            timer.Enabled = false;
        }

        #region IKioskActionSettings Members

        // These control whether the action button is displayed at all
        public bool ActionVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Key to graphic (must be tagged as a 'graphic' type key in the 
        /// Media Managery) to display on the bottom left of the kiosk
        /// client. 
        /// can be "" or a valid, non-empty value to show the action button
        /// </summary>
        public string ActionGraphicKey
        {
            get { return "Navigate.Action.Done"; }
        }

        /// <summary>
        ///  Key to text (must be tagged as a 'text' type key in the Media Managery
        ///  and/or in the localization tool) to display as the name of the action
        /// 
        /// </summary>
        public string ActionTextKey
        {
            get { return "Navigate.Save"; }
        }

        #endregion

        /* **************************************************************************************
         *  This method is called when the form is activated
         *  It just creates the page entirely w/o clearing and redisplaying the page (because there is nothing before it)
         * **************************************************************************************/
        public void KioskViewActivated()
        {
            MyController.EnteringForm();
            
            ResetForm();
            // The controller picks the starting row. ResetForm has just set it to 0.
            currentTopIndex = MyController.GetStartIndex(currentTopIndex);
            DisplayPage();
            // A new 15-second timer is created on each activation. It is switched off when the
            // view is removed or left through an action, previous or start over.
            timer = new System.Timers.Timer(15000);
            timer.SynchronizingObject = this;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Enabled = true;
        }

        public void KioskViewReActivated()
        {
            MyController.HandleReActivated();
        }

        public void KioskViewSuspended()
        {
        }

        //Control WHEN the timer hits
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (isFormReady)
            {
                // The flag is cleared before refreshing. DisplayPage sets it back to true once the
                // rows are drawn.
                isFormReady = false; //otherwise multiple timer events could fire in consecutive order.
                // The controller is re-entered before redrawing, so the refresh shows the current
                // package list rather than a stale one.
                MyController.EnteringForm();
                DisplayPage();
            }
            else
            {
                mLog.LogWarn("Timer tick hit before form was set as 'ready'. Waiting for next tick.");
            }
        }

        public override void HandleAction()
        {
            // Session state is reset before the base navigation runs. The timer is then stopped so
            // that no tick redraws a form that is being left.
            MyController.ResetSessionStateInfo();
            //Shut down the timer
            timer.Enabled = false;
            base.HandleAction();
        }

        /**
         * This method is called when the save button is pressed
         **/
        public override void HandlePrevious()
        {
            // The done button routes here. Session state is reset, then the timer is stopped
            // before the form navigates back.
            MyController.ResetSessionStateInfo();
            //Shut down the timer
            timer.Enabled = false;
            base.HandlePrevious();
        }

        public override bool HandleStartOver()
        {
            // This follows the same order as HandlePrevious: reset state, stop the timer, then
            // defer to the base.
            MyController.ResetSessionStateInfo();
            //Shut down the timer
            timer.Enabled = false;
            return base.HandleStartOver();
        }
        public override bool PreviousVisible
        {
            get
            {
                return false;
            }
        }

        public override bool StartOverVisible
        {
            get
            {
                return false;
            }
        }

        #endregion
			
		#region Graphics Helper Functions


		/// <summary>
		/// Hides all of the rows on the page
		/// </summary>
		private void ClearPage()
		{
			if (this.InvokeRequired)
			{
				// The same marshalling applies here, so this can be called from another thread.
				this.Invoke(new DatalessEventHandler(this.ClearPage));
				return;
			}


			for (int i = 0; i < PageSize; i++)
			{
				this.HideRow(i);
			}
		}

		/// <summary>
		/// Puts all of the graphics on the screen
		/// </summary>
		private void DisplayPage()
		{
			if (this.InvokeRequired)
			{
				// A call from another thread is marshalled onto the UI thread before any control is
				// touched. Invoke blocks the calling thread until the page is drawn.
				this.Invoke(new DatalessEventHandler(this.DisplayPage));
				return;
			}

			for(int i=0; i < PageSize ; i++)
			{
				int packageIndex = i + this.currentTopIndex;
                // Rows past the end of the list are hidden, so the last page can show fewer than
                // eight rows.
                if (packageIndex >= MyController.NumberOfPackages)
                {
                    HideRow(i);
                }
                else
                {
                    ShowRow(i, packageIndex);
                }
			}
            SetArrowStates();
            isFormReady = true;
		}

        private void HideRow(int row)
        {
            if (row >= PageSize) { return; }
            this._packageInfoList[row].Visible = false;
            this._packageInfoList[row].Visible = false;
        }

        private void ShowRow(int row, int index)
        {
            if (row >= PageSize) { return; }

            Package myPack = MyController.GetPackageInfo(index);
            _packageInfoList[row].Update(myPack.getName(),
                myPack.getStatus());
            this._packageInfoList[row].Visible = true;
        }

        private void SetArrowStates()
        {
            PagePrevButton.Enabled = (currentTopIndex > 0);
            // Next is enabled only when at least one package lies past the current page. For
            // example, with a top index of 8 and 17 packages, 16 < 17 enables it.
            PageNextButton.Enabled = (currentTopIndex + PageSize < MyController.NumberOfPackages);
            bool needScrolling = PagePrevButton.Enabled || PageNextButton.Enabled;
            // The slider range 1 to total pages is set only when there is more than one page. With
            // a single page, the slider is just disabled and keeps its earlier range.
            if (needScrolling)
            {
                _trackBar.Minimum = 1;
                _trackBar.Maximum = DetermineTotalPages();
                _trackBar.Value = DetermineCurrentPage();
            
                _trackBar.Enabled = true;
            }
            else
            {
                _trackBar.Enabled = false;
            }
        }
		#endregion

        #region Button Events
		private void PagePrevButton_Click(object sender, System.EventArgs e)
		{
            mLog.LogInfo("FormViewPackageInfo: PagePrevButton clicked");
			// The Prev button is enabled only when the top index is above 0, so this step follows
			// the state set by SetArrowStates.
			this.currentTopIndex -= PageSize;
			// Update the buttons
			DisplayPage();
		}
		
		private void PageNextButton_Click(object sender, System.EventArgs e)
		{
            mLog.LogInfo("FormViewPackageInfo: PageNextButton clicked");
			this.currentTopIndex += PageSize;
			// Update the buttons
			DisplayPage();
		}

        private void ResetForm()
        {
            this.saveButton.Focus();
            currentTopIndex = 0;
        }

        private void startOverButton_Click(object sender, System.EventArgs e)
        {
            HandleStartOver();
        }

        private void saveButton_Click(object sender, System.EventArgs e)
        {
            HandlePrevious();
        }
        #endregion

        #region Property Helpers
        private IController MyController
        {
            get
            {
                return Controller as IController;
            }
        }
 
        private void trackBar_Click(object sender, System.EventArgs e)
        {
               _trackBar.KnobLocked = false;
        }

        private void trackBar_ValueModified(object sender, System.EventArgs e)
        {
            // The slider page is turned into a top index first, and the page is redrawn from that
            // index.
            DetermineStartIndexFromPage(_trackBar.Value);
            DisplayPage();
        }

        public int DetermineTotalPages()
        {
            // Decimal division is rounded up so that a partial last page counts. For example, 17
            // packages gives 17/8 = 2.125, which rounds up to 3 pages.
            return (int)decimal.Ceiling((decimal)MyController.NumberOfPackages /(decimal)PageSize);            
        }

        public int DetermineCurrentPage()
        {
            // Integer division gives the 1-based page. For example, a top index of 16 gives 16/8+1
            // = 3. A top index that is not a multiple of 8 still rounds down to the page that
            // holds it.
            return (currentTopIndex / PageSize + 1);
        }

        public void DetermineStartIndexFromPage(int page)
        {
            // This converts a 1-based slider page to the top row index. For example, page 3 with
            // PageSize 8 gives 8*3-8 = 16. The result is then clamped to the range 0 to
            // NumberOfPackages-1.
            currentTopIndex = PageSize*page - PageSize;
            if (currentTopIndex < 0)
            {
                currentTopIndex = 0;
            }
            else if (currentTopIndex > MyController.NumberOfPackages - 1)
            {
                currentTopIndex = MyController.NumberOfPackages - 1;
            }
        }
        #endregion

        private void FormColumnHeader_Load(object sender, System.EventArgs e)
        {
        
        }

    }
}
