/*
 * Backs a setup form that chooses how music is installed. EnteringForm reads a disk-space
 * percentage from DiskSpaceUsageCheck, and the form reads it back through DiskSpacePercentage. The
 * two install buttons store Add or Replace under InstallMusicType in the shared State, then
 * navigate on with continue. Done returns through HandlePrevious.
 */
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;

using Velneto.PM.GUIComponents;
using Velneto.PM.AppObjects;


namespace Velneto.DPS.Admin
{
    public class FormInstallDVDMusicController : SetupKioskFormController, FormInstallDVDMusic.IController
    {
        private LoggingHelper _logger;

        protected int mDiskSpacePercentage;
        protected int mTotalSizeOfMusicOnCD;

        #region Constructors

        /// <summary>
        /// Controller constructor
        /// </summary>
        /// <param name="navigator"></param>
        public FormInstallDVDMusicController(Navigator navigator)
            : base(navigator)
        {
            _logger = new LoggingHelper("FormInstallDVDMusicController");
        }
        #endregion

        /// <summary>
        /// DiskSpacePercentage returns 0 until this has run, because the field is only filled by
        /// CalculateDiskSpaceAvailable.
        /// </summary>
        public virtual void EnteringForm() {
            CalculateDiskSpaceAvailable();
        }

        #region IController Members
        public void DoneButtonClick()
        {
            HandlePrevious();
        }

        /// <summary>
        /// Returns Normal unconditionally here; it is virtual so a subclass can decide whether the
        /// form is shown.
        /// </summary>
        public virtual ViewChange ShouldShowForm()
        {
            return ViewChange.Normal;
        }

        /// <summary>
        /// property
        /// </summary>
        public int DiskSpacePercentage
        {
            get { return mDiskSpacePercentage; }
        }

        public void InstallAllButtonClick()
        {
            // The mode is written to State before Navigate so the view reached through continue
            // can read it.
            State["InstallMusicType"] = "Add";
            Navigate("continue");
        }

        public void ReplaceAllButtonClick()
        {
            State["InstallMusicType"] = "Replace";
            Navigate("continue");
        }
        #endregion
        
        protected virtual void CalculateDiskSpaceAvailable()
        {
            DiskSpaceUsageCheck diskCheck = new DiskSpaceUsageCheck();
            mDiskSpacePercentage = diskCheck.DiskSpacePercentage;
        }
    }
}
