/*
 * Edits the order retention settings: whether completed orders are viewable, how many days to keep
 * completed orders, completed photo gifting orders, and active orders kept for resubmit.
 * KioskViewActivated copies each controller value into its control and into an in_ or _ snapshot
 * field, and sets control visibility and enabled state from controller and enabler flags. Three
 * image buttons open a numeric keypad bounded by controller limits and write the accepted number
 * into the matching text field. PromptForVerify compares the controls with the snapshots, and
 * HandleAction parses the text fields back into the controller and calls SaveAllData.
 * PromptForVerify relies on KioskViewActivated having run first, since the snapshot strings are
 * assigned only there.
 */
using System;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.GUIComponents;
using Velneto.PM.Views.Keyboards;
using Velneto.PM.EnablerManagement;

namespace Velneto.PM.Views.SetupOrderManagement
{
    public partial class FormOmSetupMainXL : SetupKioskFormBaseXL, IKioskViewTransition, IKioskActionSettings
    {
        /// <summary>
        /// Values as shown at activation; PromptForVerify compares the live controls against these
        /// to detect edits.
        /// </summary>
        bool in_viewDoneOrders;
        string in_currKeepDoneOrders;
        /// <summary>
        /// Keypad bounds read from the controller; the photo gifting button reuses these same
        /// bounds.
        /// </summary>
        int in_minKeepDoneOrders;
        int in_maxKeepDoneOrders;
        bool in_viewDonePhotoGiftingOrders;
        string in_currKeepDonePhotoGiftingOrders;
        string in_currKeepActiveOrders;
        /// <summary>
        /// Keypad bounds for the active-orders field, kept apart from the completed-order bounds.
        /// </summary>
        private int _minKeepActiveOrders;
        private int _maxKeepActiveOrders;
        private LoggingHelper _logger;
        /// <summary>
        /// Cast with "as", so this yields null when the controller does not implement the
        /// interface; only HandleAction checks for that.
        /// </summary>
        FormOmSetupMain.IController MyController
        {
            get { return this.Controller as FormOmSetupMain.IController; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormOmSetupMainXL(ViewSettings viewSettings)
            : base(viewSettings)
        {
            InitializeComponent();
            _logger = new LoggingHelper("FormOmSetupMainXL");
        }

        public void KioskViewActivated()
        {
            // Called before any controller property is read below.
            MyController.EnteringForm();

            // Only disables the completed-order controls; their values are still loaded below and
            // still saved by HandleAction.
            if (!MyController.CompletedQueueEnabled)
            {
                _enableViewDoneOrders_ToggleBtn.Enabled = false;
                transparentLabel3.Enabled = false;
                _keepDoneOrdersDays_ImageButton.Enabled = false;
                _keepDoneOrdersDays_TextField.Enabled = false;
            }

            // Chained assignment keeps control and snapshot identical, e.g.
            // DaysKeepCompletedOrders 30 puts "30" in both, so an untouched form reports no
            // change.
            this.in_viewDoneOrders = this._enableViewDoneOrders_ToggleBtn.Checked = MyController.ViewCompletedOrders;
            this.in_currKeepDoneOrders = this._keepDoneOrdersDays_TextField.Text = MyController.DaysKeepCompletedOrders.ToString();
            this.in_currKeepDonePhotoGiftingOrders = this._keepDonePhotoGiftingOrdersDays_TextField.Text = MyController.DaysKeepCompletedPhotoGiftingOrders.ToString();

            this.in_minKeepDoneOrders = MyController.MinDaysKeepCompletedOrders;
            this.in_maxKeepDoneOrders = MyController.MaxDaysKeepCompletedOrders;

            // Affects visibility only; the hidden photo gifting field still holds the loaded value
            // and is still parsed and saved.
            bool isPhotoGiftingEnabled = EnablerManager.IsDeviceEnabled("AnyOffsiteOrderRetentionSetup");
            this._keepDonePhotoGiftingOrdersDays_ImageButton.Visible = isPhotoGiftingEnabled;
            this._keepDonePhotoGiftingOrdersDays_TextField.Visible = isPhotoGiftingEnabled;
            this.queueListHeadingPhotoGiftingLabel.Visible = isPhotoGiftingEnabled;
            this.transparentLabel7.Visible = isPhotoGiftingEnabled;
            this.transparentLabel8.Visible = isPhotoGiftingEnabled;

            bool daysKeepActiveOrdersForResubmitVisible = MyController.IsDaysKeepActiveOrderForResubmitVisible;
            this.activeOrdersDays_imageButton.Visible = daysKeepActiveOrdersForResubmitVisible;
            this.activeOrdersDays_label.Visible = daysKeepActiveOrdersForResubmitVisible;
            this.activeOrdersDays_textField.Visible = daysKeepActiveOrdersForResubmitVisible;
            this.activeOrdersDivider_imageBox.Visible = daysKeepActiveOrdersForResubmitVisible;
            this.activeOrdersHeading_label.Visible = daysKeepActiveOrdersForResubmitVisible;
            this.activeOrdersNote_label.Visible = daysKeepActiveOrdersForResubmitVisible;
            // Loaded even when the active-orders controls are hidden, so HandleAction always has
            // an integer to parse.
            this.in_currKeepActiveOrders = this.activeOrdersDays_textField.Text = MyController.DaysKeepActiveOrderForResubmit.ToString();
            this._minKeepActiveOrders = MyController.MinDaysKeepActiveOrderForResubmit;
            this._maxKeepActiveOrders = MyController.MaxDaysKeepActiveOrderForResubmit;            
        }

        #region Form view and input handlers

        /// <summary>
        /// Called right before this view is to be displayed.
        /// </summary>
        public override ViewChange InitializeKioskFormView()
        {
            return this.MyController.ShouldShowForm();
        }

        private void _keepDoneOrdersDays_ImageButton_Click(object sender, EventArgs e)
        {
            // A fresh keypad per click, limited to the completed-order min and max.
            FormKeypadG4XL keypad = new FormKeypadG4XL();

            keypad.PasswordMode = false;
            keypad.MinValue = this.in_minKeepDoneOrders;
            keypad.MaxValue = this.in_maxKeepDoneOrders;
            keypad.InstructionalText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            keypad.BadValueText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            keypad.CancelConfirmationMessage = null;

            keypad.ShowDialog();
            // On cancel the text field keeps its previous value.
            if (!keypad.WasCanceled)
            {
                try
                {
                    // For best performance, only update textField if the value was changed.
                    string value = "" + keypad.EnteredValue;
                    // Returns early when the keypad yields the text already shown, e.g. entering
                    // 30 over "30", skipping the assignment and repaint.
                    if (this._keepDoneOrdersDays_TextField.Text.Equals(value))
                        return;

                    this._keepDoneOrdersDays_TextField.Text = value;
                    this._keepDoneOrdersDays_TextField.Update();
                }
                catch (System.Exception ex)
                {
                    // Errors are logged and swallowed, so the field keeps its old text and the
                    // form stays open.
                    _logger.LogErr("keepDoneOrdersDays_ImageButton_Click: " + ex.ToString());
                }
            }
        }

        private void _keepDonePhotoGiftingOrdersDays_ImageButton_Click(object sender, EventArgs e)
        {
            FormKeypadG4XL keypad = new FormKeypadG4XL();

            keypad.PasswordMode = false;
            // Bounded by the completed-order limits, not by limits of its own.
            keypad.MinValue = this.in_minKeepDoneOrders;
            keypad.MaxValue = this.in_maxKeepDoneOrders;
            keypad.InstructionalText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            keypad.BadValueText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            keypad.CancelConfirmationMessage = null;

            keypad.ShowDialog();
            if (!keypad.WasCanceled)
            {
                try
                {
                    // For best performance, only update textField if the value was changed.
                    string value = "" + keypad.EnteredValue;
                    if (this._keepDonePhotoGiftingOrdersDays_TextField.Text.Equals(value))
                        return;

                    this._keepDonePhotoGiftingOrdersDays_TextField.Text = value;
                    this._keepDonePhotoGiftingOrdersDays_TextField.Update();
                }
                catch (System.Exception ex)
                {
                    _logger.LogErr("keepDonePhotoGiftingOrdersDays_ImageButton_Click: " + ex.ToString());
                }
            }
        }

        private void activeOrdersDays_imageButton_Click(object sender, EventArgs e)
        {
            FormKeypadG4XL keypad = new FormKeypadG4XL();

            keypad.PasswordMode = false;
            // Uses the active-order limits captured at activation.
            keypad.MinValue = this._minKeepActiveOrders;
            keypad.MaxValue = this._maxKeepActiveOrders;
            // Shares the completed-order message keys with the other two keypads.
            keypad.InstructionalText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            keypad.BadValueText = "FormOmsetupMain.KeepDoneOrdersOutOfRange";
            keypad.CancelConfirmationMessage = null;

            keypad.ShowDialog();
            if (!keypad.WasCanceled)
            {
                try
                {
                    // For best performance, only update textField if the value was changed.
                    string value = "" + keypad.EnteredValue;
                    if (this.activeOrdersDays_textField.Text.Equals(value))
                        return;

                    this.activeOrdersDays_textField.Text = value;
                    this.activeOrdersDays_textField.Update();
                }
                catch (System.Exception ex)
                {
                    _logger.LogErr("activeOrdersDays_imageButton_Click: " + ex.ToString());
                }
            }
        }
        #endregion

        #region IKioskActionSettings Members

        public bool ActionVisible
        {
            get { return true; }
        }

        public string ActionTextKey
        {
            get { return "Navigate.Save"; }
        }

        public string ActionGraphicKey
        {
            get { return "Navigate.Action.Done"; }
        }

        /// <summary>
        /// Returns false only when all four values match their snapshots; changing the days from
        /// "30" to "45" or flipping the toggle makes it true. Comparison is exact string equality.
        /// </summary>
        protected override bool PromptForVerify()
        {
            bool needVerify = true;

            // Show the confirm dialog, only when there is a change from the saved value.
            if (this.in_currKeepDoneOrders.Equals(this._keepDoneOrdersDays_TextField.Text)
                 && (this.in_viewDoneOrders == this._enableViewDoneOrders_ToggleBtn.Checked)
                 && this.in_currKeepDonePhotoGiftingOrders.Equals(this._keepDonePhotoGiftingOrdersDays_TextField.Text)
                 && this.in_currKeepActiveOrders.Equals(this.activeOrdersDays_textField.Text)) 
            {
                needVerify = false;
            }
            return needVerify;
        }

        public override void HandleAction()
        {
            if (this.MyController != null)
            {
                this.MyController.ViewCompletedOrders = this._enableViewDoneOrders_ToggleBtn.Checked;
                // Int32.Parse throws a FormatException if a field holds non-numeric text.
                this.MyController.DaysKeepCompletedOrders = Int32.Parse(this._keepDoneOrdersDays_TextField.Text);
                this.MyController.DaysKeepCompletedPhotoGiftingOrders = Int32.Parse(this._keepDonePhotoGiftingOrdersDays_TextField.Text);
                this.MyController.DaysKeepActiveOrderForResubmit = Int32.Parse(this.activeOrdersDays_textField.Text);

                // Runs only after all four values are assigned, so a single save stores them
                // together.
                this.MyController.SaveAllData();
            }

            // Runs even when the controller is null, in which case nothing is saved.
            base.HandleAction();
        }
        #endregion
    }
}
