using System;
using System.Windows.Forms;
using System.Drawing;

using Velneto.RetailPlatform.Gui.WinForm;
using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.PM.SaveLoadSettings;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.MultiheadHelper;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormPictureDVDSetup.
    /// </summary>
    public partial class FormPictureDVDSetup : FormSetupBase, IKioskViewTransition
    {
        private bool m_haveChanges = false;

        private LoggingHelper _logger;

        /// <summary>
        /// IController takes care of the MVCish between this set of views, and the business objects which
        /// are responsible for saving the settings.
        /// </summary>
        public interface IController
        {
            /// <summary>
            /// Call this in response to the save button beign clicked, or in response to any change of state
            /// associated with the RestartRequiredPresent property to save the device config file and restart 
            /// the device.
            /// </summary>
            void SaveAndRestart();

            /// <summary>
            /// Call this in response to the Cancel button being clicked, or when the screens context has been lost.
            /// </summary>
            void CancelButtonClicked();

            /// <summary>
            /// Call this in response to the user pressing the save button, or the screens context is lost
            /// and there are no restart required edits, or changes are taking place.
            /// </summary>
            void SaveButtonClick();

            string DvdFormat { get; set; }

            /// <summary>
            /// Returns true if the feature is CURRENTLY enabled.
            /// </summary>
            bool IsPictureDVDFeatureCurrentlyEnabled { get; }

            /// <summary>
            /// Enables or disables the feature.
            /// </summary>
            /// <returns>true if device needs restart (changes were made)</returns>
            bool EnablePictureDVDFeature(bool enable);

            /// <summary>
            /// Gets a value indicating whether to Movie DVD should be outputted after a tray is complete.
            /// </summary>
            bool MovieDVDEnabled { get; set; }

            /// <summary>
            /// Gets a value indicating whether to Archive DVD should be outputted after a tray is complete.
            /// </summary>
            bool ArchiveDVDEnabled { get; set; }
        }

        #region Private Properties

        /// <summary>
        /// Returns null when the base Controller does not implement IController; every caller
        /// dereferences it directly, so this screen needs that controller.
        /// </summary>
        private IController MyController
        {
            get
            {
                IController ret = null;

                if (Controller is IController)
                {
                    ret = Controller as IController;
                }

                return ret;
            }
        }

        #endregion

        /// <summary>
        /// The title key is set again after InitializeComponent so it holds even if the designer
        /// value is regenerated.
        /// </summary>
        public FormPictureDVDSetup(ViewSettings viewSettings)
            : base(viewSettings)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            lblTitle.DatabaseKey = "Setup.PictureMovieDVD.lblTitle";

            _logger = new LoggingHelper("FormPictureDVDSetup");
        }

        # region Visible

        /// <summary>
        /// called when view is displayed
        /// </summary>
        public void KioskViewActivated()
        {
            // Reloads from the controller every time the view is shown, discarding unsaved clicks
            // from an earlier visit.
            imageToggleButton_EnablePMDVD.Checked = MyController.MovieDVDEnabled;
            imageToggleButton_EnableArchiveDVD.Checked = MyController.ArchiveDVDEnabled;
            // Any stored value other than "NTSC", including null or empty, shows PAL as the
            // selection.
            if (MyController.DvdFormat == "NTSC")
            {
                btnEnable_DvdFormatNTSC.Checked = true;
                btnEnable_DvdFormatPAL.Checked = false;
            }
            else
            {
                btnEnable_DvdFormatNTSC.Checked = false;
                btnEnable_DvdFormatPAL.Checked = true;
            }

            // not made any changes yet, so disable the save button
            m_haveChanges = false;
            btnSave.Enabled = false;
        }

        # endregion


        # region Event handler

        protected override void btnCancel_Click(object sender, System.EventArgs e)
        {
            MyController.CancelButtonClicked();
        }

        /// <summary>
        /// Values are pushed to the controller only after the restart question is answered Yes, so
        /// declining leaves the controller untouched.
        /// </summary>
        protected override void btnSave_Click(object sender, System.EventArgs e)
        {
            // User hit SAVE, but has not made any changes
            if (!m_haveChanges)
            {
                // just go back to previous screen
                HandlePrevious();

                // and don't continue saving
                return;
            }

            bool restartAppNeeded = false;
            // Picture DVD was just turned ON or OFF. This requires a restart of AppConfig, so we need to prompt the user
            if (imageToggleButton_EnablePMDVD.Checked || imageToggleButton_EnableArchiveDVD.Checked == true)
            {
                //Picture DVD was off, and is to be turned on
                if (MyController.IsPictureDVDFeatureCurrentlyEnabled == false)
                {
                    restartAppNeeded = true;
                }
            }
            else
            {
                //Picture DVD was on, and is to be turned off
                if (MyController.IsPictureDVDFeatureCurrentlyEnabled == true)
                {
                    restartAppNeeded = true;
                }
            }
            if (restartAppNeeded == true)
            {
                // The button keys list No before Yes, so 1 is taken to mean Yes; any other answer
                // abandons the save with nothing written and the screen left as it is.
                if (HandleQuestion("FormSystemConfig.RestartNeeded") != 1)
                {
                    return;
                }
            }

            // Exactly one format button is kept checked by the click handlers and on activation,
            // so anything other than NTSC is stored as PAL.
            if (btnEnable_DvdFormatNTSC.Checked)
            {
                MyController.DvdFormat = "NTSC";
            }
            else
            {
                MyController.DvdFormat = "PAL";
            }

            MyController.ArchiveDVDEnabled = imageToggleButton_EnableArchiveDVD.Checked;
            MyController.MovieDVDEnabled = imageToggleButton_EnablePMDVD.Checked;
            // The feature counts as on whenever either DVD output is on; only turning both off
            // disables it.
            MyController.EnablePictureDVDFeature(imageToggleButton_EnablePMDVD.Checked || imageToggleButton_EnableArchiveDVD.Checked);

            // Restart and plain save are exclusive: a restart-needed change saves through
            // SaveAndRestart instead of SaveButtonClick.
            if (restartAppNeeded == true)
            {
                MyController.SaveAndRestart();
            }
            else
            {
                // save data, but do not restart
                MyController.SaveButtonClick();
            }
        }

        /// <summary>
        /// Clicking the already-selected format still marks the screen changed, so Save enables
        /// even though the value is the same.
        /// </summary>
        private void btnEnable_DvdFormatNTSC_Click(object sender, EventArgs e)
        {
            SettingChanged();
            btnEnable_DvdFormatNTSC.Checked = true;
            btnEnable_DvdFormatPAL.Checked = false;
        }

        private void btnEnable_DvdFormatPAL_Click(object sender, EventArgs e)
        {
            SettingChanged();

            btnEnable_DvdFormatNTSC.Checked = false;
            btnEnable_DvdFormatPAL.Checked = true;
        }


        /// <summary>
        /// Any click counts as a change; the form does not compare against the loaded values.
        /// </summary>
        private void SettingChanged()
        {
            // these will be enabled no matter what we set them to - there will always be a change
            btnSave.Enabled = true;
            m_haveChanges = true;
        }

        #endregion

        private void imageToggleButton_EnablePMDVD_Click(object sender, EventArgs e)
        {
            SettingChanged();
        }
        /// <summary>
        /// Returns the index of the button pressed in the order of ButtonDatabaseKeys, so 0 is No
        /// and 1 is Yes.
        /// </summary>
        private int HandleQuestion(string strMsgKey)
        {
            KioskMessageBox questionMessage;

            questionMessage = new KioskMessageBox();
            questionMessage.TextColor = System.Drawing.Color.Black;
            questionMessage.LabelDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
            questionMessage.ButtonDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
            questionMessage.BackgroundDatabaseKey = "Dialog.Background.Question";
            questionMessage.MessageDatabaseKey = strMsgKey;

            questionMessage.ShowDialog();
            return questionMessage.ButtonPressed;
        }

        private void imageToggleButton_EnableArchiveDVD_Click(object sender, EventArgs e)
        {
            SettingChanged();
        }
    }
}
