/*
 * Handles the install-software launch button: after an optional confirmation, it detects install
 * media while a wait dialog is on screen and acts on the first media type found. Software media
 * leads to a version prompt and, if accepted, to starting the installer from the media and
 * shutting this software down; border and module media navigate to their own screens; anything
 * else, including no media at all, shows a no-disk alert. Confirmation dialogs go through
 * YesNoIsYes, and flags in SetupPrivate\Constants decide which prompts appear. Exceptions inside
 * LaunchUIP are logged rather than passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.DPS.CommonForms;

using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Controller for installing software from any supported media type.
    /// 
    /// Currently, supports software media, border media, and module media
    /// </summary>
    public class FormInstallSoftwareButtonController:
                                        ControllerBase,
                                        ILaunchUIP,
                                        ILaunchNameAssignable
    {
        LoggingHelper m_log = null;

        public FormInstallSoftwareButtonController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormInstallSoftwareButtonController");
        }

        #region ILaunchUIP Members

        public virtual bool CanLaunchUIP()
        {
            return true; // can always launch this
        }

        public virtual void LaunchUIP()
        {
            try
            {
                // Check for config override to show/not-show load-install-media dialog
                if (Cfg.GetBool("SetupPrivate\\Constants", "Install_ShowLoadMediaDialog"))
                {
                    // YesNoIsYes returns true only for the second button, labelled confirm here,
                    // so choosing cancel ends the launch.
                    if (! YesNoIsYes("Common.Cancel,FormInstallSoftware.Confirm", "FormInstallSoftware.Message", null))
                    {
                        // cancelled earlier load-install-media dialog
                        m_log.LogInfo( "User cancelled load-install-media dialog" );
                        return;
                    }
                }

                // The media scan below runs synchronously, so Update forces the dialog to paint
                // before the scan starts.
                PleaseWaitDialog wait = new PleaseWaitDialog();
                wait.SetLabelText("Common.PleaseWait");
                wait.Visible = true;
                wait.Update();

                // Detect what install media is present
                string driveLetter;
                // Returns the detected media types and, through the out parameter, the drive they
                // were found on; only the first list entry is acted on.
                List<InstallMediaType> mediaTypes = InstallMediaTypeHelper.InstallMediaTypesAndDriveLetter(out driveLetter);

                // remove wait dialog
                wait.Visible = false;
                wait.Dispose();
                wait = null;

                // Starts true and is cleared only by the three known media cases, so an empty list
                // or any other media type falls through to the no-disk alert.
                bool foundUnknownCDOrDVD = true;
                if (mediaTypes.Count > 0)
                {
                    // Software, border or module media found
                    InstallMediaType foundMedia = mediaTypes[0];
                    switch (foundMedia)
                    {
                        case InstallMediaType.InstallMedia_Software:
                            foundUnknownCDOrDVD = false;
                            m_log.LogInfo( "Install Software detected sofware media" );

                            // Check with user and install 
                            InstallSoftware(driveLetter);
                            break;

                        case InstallMediaType.InstallMedia_Border:
                            foundUnknownCDOrDVD = false;
                            m_log.LogInfo( "Install Software detected border media" );

                            this.Navigate("installBordersMultihead");
                            break;

                        case InstallMediaType.InstallMedia_Module:
                            foundUnknownCDOrDVD = false;
                            m_log.LogInfo( "Install Software detected module media" );

                            this.Navigate("installManageModules");
                            break;
                    }
                }

                if (foundUnknownCDOrDVD)
                {
                    // Just a CD or DVD. Ask user what to do.
                    KioskMessageBox msgBox = new KioskMessageBox();
                    msgBox.TextColor = Color.FromArgb(72, 72, 72);
                    msgBox.LabelDatabaseKeys = "Common.OK";
                    msgBox.ButtonDatabaseKeys = "Dialog.Button.OK";
                    msgBox.BackgroundDatabaseKey = "Dialog.Background.Alert";
                    msgBox.MessageDatabaseKey = "FormInstallSoftware.NoDisk";
                    
                    msgBox.ShowDialog();
                    m_log.LogInfo("No valid install media found");
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("LaunchUIP() error: " + e.ToString());
            }
        }

        #endregion

        #region ILaunchNameAssignable Members

        /// <summary>
        /// Stored by the LaunchName setter; the property has no getter.
        /// </summary>
        string _launchName = null;

        public string LaunchName
        {
            set { _launchName = value; }
        }

        #endregion

        private void InstallSoftware(string drive)
        {
            bool shouldInstall = true;

            // Look at platform version file in order to show in dialog
            string fullPath = Path.Combine(drive + Cfg.GetString("SetupPrivate\\Constants", "Install_ProgramFileName"));
            string version = GetVersionFromMedia(drive);

            // Check if user wants to be asked about platform version
            if (Cfg.GetBool("SetupPrivate\\Constants", "Install_ShowVersionConfirmDialog"))
            {
                // This dialog has N-O button on right
                shouldInstall = YesNoIsYes("Dialog.Button.No,Dialog.Button.Yes", "FormInstallSoftware.FoundVersion.Confirm", version);
            }

            if (shouldInstall)
            {
                m_log.LogInfo("InstallSoftware: [{0}] [{1}] ...", fullPath, version);

                // Launch the installer
                Process installer = new System.Diagnostics.Process();
                installer.StartInfo.FileName = fullPath;
                // The installer is started before ShutdownHelper.InstallSW is called, so it is
                // already launched when this software shuts down.
                installer.Start();

                // Shutdown this software
                ShutdownHelper.InstallSW();
            }
        }

        private string GetVersionFromMedia(string drive)
        {
            // Returned unchanged when the version file is missing or reading fails; otherwise only
            // the first line is used, and that is null for an empty file.
            string version = "???";
            try
            {
                string versionFilePath = Path.Combine(drive, Cfg.GetString("SetupPrivate\\Constants", "Install_VersionFileName"));
                if (File.Exists(versionFilePath))
                {
                    // read the stream
                    FileStream fstream = File.OpenRead(versionFilePath);
                    StreamReader sreader = new StreamReader(fstream);
                    sreader.BaseStream.Seek(0, SeekOrigin.Begin);
                    string line = sreader.ReadLine();

                    version = line;
                }
            }
            catch (Exception e)
            {
                m_log.LogErr(e.ToString());
            }
            return version;
        }

        private bool YesNoIsYes(string lblDbKeys, string tag, string substData)
        {
            string msgText;
            // A null substData loads the plain text for the tag; otherwise the value is
            // substituted into the tagged text.
            if (substData == null)
            {
                msgText = MediaSupport.Instance.GetTextString(tag);
            }
            else
            {
                msgText = MediaSupport.Instance.GetTextStringSubst(tag, new string[] { substData });
            }

			KioskMessageBox dlg = new KioskMessageBox();
			dlg.TextColor = Color.White;
			dlg.LabelDatabaseKeys = lblDbKeys;
			dlg.ButtonDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
			dlg.BackgroundDatabaseKey = "Dialog.Background.Question";
            dlg.MessageText = msgText;
			dlg.ShowDialog();
            // Buttons are ordered No then Yes, so index 1 is Yes and any other index counts as No.
            return (dlg.ButtonPressed == 1);
        }
    }
}
