using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using Microsoft.ApplicationBlocks.UIProcess;

using Velneto.DPS.AppObjects;
using Velneto.DPS.CommonForms;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.AppObjects;
using Velneto.PM.CMSSupport;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Summary description for FormServiceDiagnosticController.
    /// </summary>
    public class FormServiceDiagnosticController : KioskFormController,
        FormDPSGenericSelection.IController
    { 

        LoggingHelper _logger;

        ServiceDiagHelper _helper;
        ArrayList         _list;

        public FormServiceDiagnosticController(Navigator navigator)
            : base(navigator)
        {
            _logger = new LoggingHelper("FormServiceDiagnosticController");
        }
        
        /// <summary>
        /// Reloads the button list on every form entry, so changes in ServiceDiagHelper show up
        /// without a restart.
        /// </summary>
        protected virtual void Init()
        {
            _helper = new ServiceDiagHelper();
            _list = _helper.ButtonList;
        }

        private ProcessWindowStyle GetWinStyle(string sStyle)
        {

            // query list is
            // Style for starting process: select from dropdown - NORMAL, MIN, MAX, HIDDEN

            ProcessWindowStyle retStyle;

            switch(sStyle)
            {
                case "MAX":
                    retStyle = ProcessWindowStyle.Maximized;
                    break;
                case "MIN":
                    retStyle = ProcessWindowStyle.Minimized;
                    break;
                case "NORMAL":
                    retStyle = ProcessWindowStyle.Normal;
                    break;
                case "HIDDEN":
                    retStyle = ProcessWindowStyle.Hidden;
                    break;
                // Unknown or missing style strings fall back to a normal window.
                default:
                    retStyle = ProcessWindowStyle.Normal;
                    break;
            }
            return retStyle;
        }

        #region IController Members

        public virtual void EnteringForm()
        {
            _logger.LogDebug("EnteringForm: FormServiceDiagnosticController");
            Init();
        }

        /// <summary>
        /// ButtonCount: number of buttons for this screen
        /// </summary>
        public int ButtonCount
        {
            get 
            {
                // Throws if it is read before EnteringForm has called Init, because _list is still
                // null.
                return _list.Count;
            }
        }

        /// <summary>
        /// Button label as a database key, named by "index", which is 
        /// the zero-based index into the list of buttons.
        /// </summary>
        /// <param name="index">zero-based index into button list</param>
        /// <returns>database key for button label, or empty string on error (ex: out of range)</returns>
        public string LabelDatabaseKey(int index)
        {
            string data = "";

            if ((_list != null) &&
                (index >= 0) &&
                (index < _list.Count))
            {
                ServiceDiagInfo info = (ServiceDiagInfo)_list[index];

                data = info.LabelName; 
            }
            else
            {
                _logger.LogWarn("LabelDatabaseKey: out of range, index={0}", index);
            }
            return data;
        }

        /// <summary>
        /// Button title as a database key, named by "index", which is 
        /// the zero-based index into the list of buttons.
        /// </summary>
        /// <param name="index">zero-based index into button list</param>
        /// <returns>database key for button title, or empty string on error (ex: out of range)</returns>
        public string ButtonDatabaseKey(int index)
        {
            string data = "";

            if ((_list != null) &&
                (index >= 0) &&
                (index < _list.Count))
            {
                ServiceDiagInfo info = (ServiceDiagInfo)_list[index];

                data = info.ButtonName;
            }
            else
            {
                _logger.LogWarn("LabelDatabaseKey: out of range, index={0}", index);
            }
            return data;
        }

        /// <summary>
        /// Notify that a button was selected, naming by "index", which
        /// is the zero-based index into the list of buttons.
        /// </summary>
        /// <param name="index">zero-base index into button list</param>
        public void ButtonSelected(int index)
        {
            if ((_list != null) &&
                (index >= 0) &&
                (index < _list.Count))
            {
                ServiceDiagInfo info = (ServiceDiagInfo)_list[index];

                // The outer catch keeps any failure in navigation or dialogs from escaping the
                // button handler.
                try
                {
                    if (info.IsKioskForm)
                    {
                        // We are navigating a form; path comes from config
                        Navigate(info.NavigateValue);
                    }
                    else
                    {
                        // We are firing up an external process as the target.
                        _logger.LogInfo("ButtonSelected: Process.Start({0}) ...", info.CommandName);

                        if (info.ConfirmNeeded)
                        {
                            KioskMessageBox dialog = new KioskMessageBox();
                            dialog.TextColor = Color.FromArgb(72, 72, 72);
                            dialog.LabelDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
                            dialog.ButtonDatabaseKeys = "Dialog.Button.No,Dialog.Button.Yes";
                            dialog.BackgroundDatabaseKey = "Dialog.Background.Question";
                            dialog.MessageDatabaseKey = info.ConfirmDialogText;
                            dialog.ShowDialog();
                            // Button 0 is No in the No,Yes order; declining skips the launch and
                            // everything after it, including the reboot prompt.
                            if (dialog.ButtonPressed == 0)
                            {
                                return;
                            }
                        }

                        if (info.MaintModeNeeded)
                        {
                            // Maintenance mode is switched on before launch and switched off after
                            // launch or launch failure, since the inner catch swallows launch
                            // exceptions.
                            PrinterSetupSettings.Instance.SetParameters( info.MaintModePrinterName, 0, "" );
                            PrinterSetupSettings.Instance.PrinterMaintenanceMode = true;
                        }

                        try
                        {
                            Process p = new Process();
                            p.StartInfo.FileName = info.CommandName;
                            p.StartInfo.WorkingDirectory = info.WorkingDir;
                            p.StartInfo.WindowStyle = GetWinStyle(info.WindowStyle);
                            p.Start();

                            if (info.WindowWaitForExit)
                            {
                                // Without WaitForExit, maintenance mode is cleared and any reboot
                                // happens while the tool may still be running.
                                p.WaitForExit();
                            }

                        } catch (Exception launchEx) {
                            _logger.LogErr("ButtonSelected: Failed process launch: {0}", launchEx.ToString());
                            KioskMessageBox dialog = new KioskMessageBox();
                            dialog.TextColor = Color.White;
                            dialog.LabelDatabaseKeys = "Common.OK";
                            dialog.ButtonDatabaseKeys = "Dialog.Button.OK";
                            dialog.BackgroundDatabaseKey = "Dialog.Background.Alert";
                            dialog.MessageDatabaseKey = "Setup.ServiceDiag.FailedToLaunch";
                            // TopMost keeps the failure message above any window the failed launch
                            // might have left open.
                            dialog.TopMost = true;
                            dialog.ShowDialog();
                        }

                        if (info.MaintModeNeeded)
                        {
                            PrinterSetupSettings.Instance.PrinterMaintenanceMode = false;
                        }

                        if (info.RebootNeeded)
                        {
                            // tell the user that a restart is needed.
                            KioskMessageBox dialog = new KioskMessageBox();
                            dialog.LabelDatabaseKeys = "Common.OK";
                            dialog.ButtonDatabaseKeys = "Dialog.Button.OK";
                            dialog.MessageDatabaseKey = info.RebootDialogText;
                            dialog.BackgroundDatabaseKey = "Dialog.Background.Alert";
                            dialog.ShowDialog();
                            // Restart follows even when the launch failed, because the launch
                            // exception is already handled above.
                            ShutdownHelper.Restart();
                        }
                    }
                }
                catch (Exception outerEx)
                {
                    _logger.LogErr("ButtonSelected: Failure: {0}", outerEx.ToString());
                }
            }
            else
            {
                _logger.LogWarn("ButtonSelected: out of range, index={0}", index);
            }
        }
        #endregion
    }
}
