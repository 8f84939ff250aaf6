/*
 * Backs a picture DVD setup screen by exposing its settings as properties and methods that
 * delegate elsewhere: the DVD format to a SetupPictureDVD instance created in the constructor, the
 * movie and archive flags to PictureDVDHelper, and the feature's on/off state to EnablerManager
 * under the enabler name PictureDVD. Save and cancel only navigate back, while SaveAndRestart
 * requests a restart first.
 */
using System;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Config;
using Velneto.PM.AppObjects;
using Velneto.PM.EnablerManagement;
using Velneto.DPS.AppObjects;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormPictureDVDSetupController.
    /// </summary>
    public class FormPictureDVDSetupController : KioskFormController, FormPictureDVDSetup.IController
    {
        LoggingHelper m_log = null;
        /// <summary>
        /// Created in the constructor; DvdFormat reads and writes through it.
        /// </summary>
        SetupPictureDVD m_setupPictureDVD = null;

        string PICTURE_DVD_ENABLER_NAME = "PictureDVD";

        public FormPictureDVDSetupController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormPictureDVDSetupController");
            // Construction failure is logged and passed on to the caller.
            try
            {
                m_setupPictureDVD = new SetupPictureDVD();

            }
            catch (Exception e)
            {
                m_log.LogErr("FormPictureDVDSetupController: {0}", e.ToString());
                throw;
            }
            Initialize();
        }

        #region Navigator Event Handlers

        public void CancelButtonClicked()
        {
            // nothing to do, just navigate back. 
            HandlePrevious();
        }

        public void SaveButtonClick()
        {
            HandlePrevious();
        }

        public void SaveAndRestart()
        {
            // HandlePrevious runs only after the restart request returns.
            ShutdownHelper.Restart();
            HandlePrevious();
        }

        public string DvdFormat
        {
            get { return m_setupPictureDVD.DVDFormat; }
            set { m_setupPictureDVD.DVDFormat = value; }
        }


        public bool IsPictureDVDFeatureCurrentlyEnabled
        {
            get { return EnablerManager.IsDeviceEnabled(PICTURE_DVD_ENABLER_NAME); }
        }

        /// <summary>
        /// Returns false when enabling or uninstalling throws, after logging the exception with the
        /// requested state; otherwise returns true.
        /// </summary>
        public bool EnablePictureDVDFeature(bool enableIt)
        {
            bool result = true;
            try
            {
                if (enableIt)
                {
                    // we are turning DVD on
                    EnablerManager.EnableThis(PICTURE_DVD_ENABLER_NAME);
                }
                else
                {
                    // we are turning DVD off, so uninstall the Enabler.
                    System.Xml.XmlDocument config = null;
                    // Turning the feature off uninstalls the enabler instead of disabling it,
                    // passing a null config document by reference.
                    EnablerManager.Uninstall(PICTURE_DVD_ENABLER_NAME, ref config);
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("EnablePictureDVDFeature(enableIt={0}): {1}", enableIt, e.ToString());
                result = false;
            }
            return result;
        }

        public bool MovieDVDEnabled
        {
            get { return PictureDVDHelper.PictureDVDMovieEnabled; }
            set { PictureDVDHelper.PictureDVDMovieEnabled = value; }
        }

        public bool ArchiveDVDEnabled
        {
            get { return PictureDVDHelper.PictureDVDArchiveEnabled; }
            set { PictureDVDHelper.PictureDVDArchiveEnabled = value; }
        }

        #endregion navigator methods

        private void Initialize()
        {
        }

    }
}
