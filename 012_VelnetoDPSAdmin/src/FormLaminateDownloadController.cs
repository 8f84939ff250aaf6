/*
 * Drives the laminate pattern download screen. It lazily creates a LaminatePatternControl and uses
 * it through two interfaces. It builds the localized pattern list, counts connected printers,
 * starts an install of the chosen pattern, and turns the control's status callbacks into localized
 * StatusUpdate text and UIEvent commands. The expected order is: AgentNames or ConnectedPrinters
 * creates the control, Connect records the pattern, Install starts the download, and a Done or
 * Cancel status ends loading with ENABLE. Continue disposes the control and navigates away. Cancel
 * navigates straight away only when nothing is loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.PM.GUIComponents;
using Velneto.PM.AppObjects;
using Velneto.DPS.AppObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.RemoteAssistance;
using Velneto.RetailPlatform.LaminatePatternDownloader;


namespace Velneto.DPS.Admin
{

    public class FormLaminateDownloadController : SetupKioskFormController, FormLaminateDownload.IController
    {
        /// <summary>
        /// The list is built on the first AgentNames read and reused afterwards, even after
        /// Continue discards the control.
        /// </summary>
        private ArrayList _patterns;
        private Velneto.RetailPlatform.Logging.LoggingHelper _logger = new RetailPlatform.Logging.LoggingHelper("FormLaminateDownloaderController ");

        /// <summary>
        /// The same object is held three ways: concrete, control interface and IDisposable. A null
        /// m_Lpc means InitLPD has not run.
        /// </summary>
        private LaminatePatternControl m_Lpc = null;
        private ILaminatePatternControl i_Lpc = null;
        private IDisposable i_Dlpc = null;
        /// <summary>
        /// This is true from Install until a Done or Cancel status. Cancel uses it to decide
        /// whether to navigate immediately.
        /// </summary>
        private bool m_Loading = false;
        private IMediaSupport m_Ims = null;
        /// <summary>
        /// This holds the raw laminate name set by Connect, which Install passes to
        /// SetLaminateName. It is null if Install runs before Connect.
        /// </summary>
        private string m_Pattern;
        private LaminatePatternStatus_D m_Devent = null;

        public FormLaminateDownloadController(Navigator navigator)
            : base(navigator)
        {
            ;
        }


        public event FormLaminateDownloadStatusUpdateHandler_D StatusUpdate;

        public event UIEvent_D UIEvent;

        /// <summary>
        /// Each call creates a new control and subscribes LaminatePatternStatus to its status
        /// event.
        /// </summary>
        private void InitLPD()
        {
            this.m_Lpc = new LaminatePatternControl();
            this.i_Lpc = this.m_Lpc;
            this.i_Dlpc = this.m_Lpc;

            m_Ims = MediaSupport.Instance;
            i_Lpc.Printer = default(PrinterType);

            m_Devent = new LaminatePatternStatus_D(this.LaminatePatternStatus);
            i_Lpc.LaminatePatternStatus_E += m_Devent;

        }

        public ArrayList AgentNames
        {
            get
            {
                // need to get and display names of all the PNP laminates in the pattern folder
                if (this.m_Lpc == null)
                {
                    InitLPD();
                }


                // The list is built only once; later reads return the cached list.
                if (_patterns == null)
                {
                    // get what language we are currently using
                    string currentLanguage = Cfg.GetString(@"Localization\Language", "Current Language",
                                                                "English - US");
                    // set the current language for placing in parentheless text
                    m_Ims.CurrentLanguage = currentLanguage;

                    //We now need to determine the current default laminate name for placing "(default)" in this
                    // list.
                    string defaultLaminateName = this.i_Lpc.DefaultPattern;
                    string defaultLamText = m_Ims.GetTextString("FormLaminateDownload.DefaultPattern");

                    _patterns = new ArrayList();
                    List<string> names = this.i_Lpc.GetLaminateNames();
                    string name = "";
                    Representative agent = null;
                    foreach (string laminateName in names)
                    {
                        // The laminate name itself serves as the text key for its display name.
                        name = m_Ims.GetTextString(laminateName);
                        // For example, with names A and B and default B, the entries read as A's
                        // text and B's text followed by " - " and the default marker text.
                        if (string.Equals(laminateName, defaultLaminateName))
                        {
                            name = name + " - " + defaultLamText;
                        }
                        // The first argument is the raw name, which Connect later reads back as
                        // ExpertNumber.
                        agent = new Representative(laminateName, name);
                        _patterns.Add(agent);
                    }

                    return _patterns;
                }
                else
                {

                    return _patterns;
                }
            }
        } //end getter

        public void Install()
        {
            _logger.LogInfo("Start Install");
            m_Loading = true;
            // Download progress comes back asynchronously through LaminatePatternStatus.
            this.i_Lpc.SetLaminateName(m_Pattern);
            // This TEXTPIPEON stays active until a Done or Cancel status raises TEXTPIPEOFF.
            RaiseUIEvent("TEXTPIPEON");
        }

        public int ConnectedPrinters()
        {
            //Initialize i_Lpc, i_Dlpc, m_Devent is not already done so.
            if (this.m_Lpc == null)
            {
                InitLPD();
            }

            // we are now connected and pausing while we get the printer count to give feedbacke
            // to the user.
            int printers = this.i_Lpc.ConnectedPrinters();
            // Subscribers receive OFF, a blank status, then ON before the instructions, and a
            // final OFF after them.
            this.RaiseUIEvent("TEXTPIPEOFF");
            RaiseStatus(" ");
            this.RaiseUIEvent("TEXTPIPEON");
            this.RaiseStatus(m_Ims.GetTextString("FormLaminateDownload.ConnectAndOn70XX"));
            // For example, 0 printers gives the no-printers text. 2 printers gives the found text
            // with "2" substituted, followed by the select-pattern prompt.
            if (printers == 0)
            {
                this.RaiseStatus(m_Ims.GetTextString("FormLaminateDownload.No70XXPrinters"));
            }
            else
            {
                this.RaiseStatus(m_Ims.GetTextStringSubst("FormLaminateDownload.Found70xxPrinters",
                                                    new string[] { printers.ToString() }));
                this.RaiseStatus(m_Ims.GetTextString("FormLaminateDownload.select70XXPattern"));
            }
            this.RaiseUIEvent("TEXTPIPEOFF");
            return printers;
        }

        public void Connect(Representative agentname)
        {
            // ExpertNumber carries the raw laminate name that AgentNames stored.
            m_Pattern = agentname.ExpertNumber;
            this.RaiseStatus(agentname.Name);
        }

        public void Continue()
        {
            _logger.LogInfo("Continue");
            // After this, the next AgentNames or ConnectedPrinters call creates a fresh control,
            // but _patterns stays cached.
            this.i_Dlpc.Dispose();
            this.m_Lpc = null;
            Navigate("continue");
        }

        public void Cancel()
        {
            _logger.LogInfo("Cancel");
            // Navigation happens only when no download is running. The cancel request and the
            // Canceling status are sent in both cases.
            if (!m_Loading)
            {

                Navigate("continue");
            }
            this.i_Lpc.Cancel();
            this.RaiseStatus(m_Ims.GetTextString("FormLaminateDownload.Canceling"));

        }


        /// <summary>
        /// Per-printer statuses prefix the type and substitute the printer name. Done and Cancel
        /// use plain text, clear m_Loading and raise TEXTPIPEOFF then ENABLE.
        /// </summary>
        public void LaminatePatternStatus(string printer, DownloadStatus dls, string pattern, string type)
        {
            _logger.LogInfo("LaminatePatternStatus " + dls);
            string statusMessage = "";

            switch (dls)
            {
                case DownloadStatus.Status:
                    statusMessage = type + " " + m_Ims.GetTextStringSubst("FormLaminateDownload.Downloading",
                        new string[] { printer });
                    this.RaiseStatus(statusMessage);
                    break;
                case DownloadStatus.Complete:
                    statusMessage = type + " " + m_Ims.GetTextStringSubst("FormLaminateDownload.Complete",
                        new string[] { printer });
                    this.RaiseStatus(statusMessage);
                    break;
                case DownloadStatus.Error:
                    statusMessage = type + " " + m_Ims.GetTextStringSubst("FormLaminateDownload.Error",
                        new string[] { printer });
                    this.RaiseStatus(statusMessage);
                    break;
                case DownloadStatus.Retry:
                    statusMessage = type + " " + m_Ims.GetTextStringSubst("FormLaminateDownload.Retry",
                        new string[] { printer });
                    this.RaiseStatus(statusMessage);
                    break;
                case DownloadStatus.Failed:
                    statusMessage = type + " " + m_Ims.GetTextStringSubst("FormLaminateDownload.Failed",
                        new string[] { printer });
                    this.RaiseStatus(statusMessage);
                    break;
                case DownloadStatus.Done:
                    statusMessage = m_Ims.GetTextString("FormLaminateDownload.AllDone");
                    this.RaiseStatus(statusMessage);
                    m_Loading = false;
                    this.RaiseUIEvent("TEXTPIPEOFF");
                    this.RaiseUIEvent("ENABLE");
                    break;
                case DownloadStatus.WaitingForSFPS:
                    statusMessage = m_Ims.GetTextString("FormLaminateDownload.SatinDownloadPleaseWait");
                    this.RaiseStatus(statusMessage);
                    break;
                case DownloadStatus.Cancel:
                    statusMessage = m_Ims.GetTextString("FormLaminateDownload.Cancelled");
                    this.RaiseStatus(statusMessage);
                    m_Loading = false;
                    this.RaiseUIEvent("TEXTPIPEOFF");
                    this.RaiseUIEvent("ENABLE");
                    break;
                default:
                    {
                        // Unlisted statuses only write to the console; no status is raised.
                        System.Console.WriteLine("Default case");
                        break;
                    }

            }
        }

        private void RaiseUIEvent(string UiEvent)
        {
            // With no subscribers, the command is dropped silently.
            if (this.UIEvent != null)
            {
                this.UIEvent(UiEvent);
            }
        }

        private void RaiseStatus(string status)
        {
            if (this.StatusUpdate != null)
            {
                this.StatusUpdate(status);
            }
        }
    }
}
