using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Controller that generates the activity report and shows it in the file viewer.
    /// </summary>
    public class FormViewActivityLogController : KioskFormController, FormGenericFileViewer.IController
    {
        #region private data

        private Velneto.RetailPlatform.Logging.LoggingHelper		m_log;
        private Velneto.PM.ActivityReport.ActivityReport			m_activityReport; // Activity Report object
        #endregion

        #region FormViewActivityLogController
        /// <summary>
        /// constructor Sets properties and objects with default Values
        /// </summary>
        /// <param name="navigator"></param>
        public FormViewActivityLogController(Navigator navigator) : base(navigator)
        {
            m_log = new Velneto.RetailPlatform.Logging.LoggingHelper("DPSFormViewActivityLog");
            m_activityReport = new Velneto.PM.ActivityReport.ActivityReport();
        }
        #endregion

        #region GenerateLogFile
        /// <summary>
        /// This function will uses the Activity Reporter to generate a Log File.
        /// </summary>
        /// <returns> Returns Log File if success else blank.</returns>
        public string GenerateLogFile()
        {
            string zLogFile = "";
            if (null == m_activityReport)
                return "";

            try
            {
                // Check if the diagnostics directory exists, and create it if not
                string zDir = Velneto.RetailPlatform.Config.PathAccessor.GetPath("diags-root");
                // Created on demand because CreateActivityReport needs the folder to exist.
                if (!System.IO.Directory.Exists(zDir))
                {
                    System.IO.Directory.CreateDirectory(zDir);
                }

                // Create the log file.
                zLogFile = zDir + "\\" + Velneto.PM.ActivityReport.ActivityReport.DefaultReportFileName;
                if (!m_activityReport.CreateActivityReport(zLogFile))
                {
                    zLogFile = "";
                    m_log.LogErr("Activity Reporter failed to generate the activity report.");
                }
            }
            catch (Exception e)
            {
                // An empty string tells GenerateText to show nothing; the cause is only in the
                // log.
                zLogFile = "";
                m_log.LogErr("An error occurred while generating the activity log. {0}", e.ToString());
            }
            return zLogFile;
        }
        #endregion

        #region FormViewActivityLog_Load
        /// <summary>
        /// load the activity log info into the list box
        /// </summary>
        public virtual void GenerateText(ListBox listBox)
        {
            // populate listbox with contents of log file
            try
            {
                // Cleared first so a failed regeneration leaves an empty list rather than stale
                // lines.
                listBox.Items.Clear();
                // The report is regenerated every time the list is filled, so each activation
                // reflects current activity.
                string zActivityReport = GenerateLogFile();
                if (zActivityReport.Length > 0)
                {
                    using (StreamReader r = new StreamReader(zActivityReport))
                    {
                        string zLine;
                        while ((zLine = r.ReadLine()) != null)
                        {
                            listBox.Items.Add(zLine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_log.LogErr("An error occurred while displaying the activity log. {0}", e.ToString());
            }
        }
        #endregion

        #region public ---------- Interface Implementation ----------

        public void ActionButton1Clicked()
        {
            this.Navigate("copyLog");
        }

        //
        //IController methods
        //
        public new void DoneBtnClicked()
        {
            this.HandlePrevious();
        }
        #endregion
    }
}
