/*
 * Shows a read-only list of content packages, one row per package with its name and status, taken
 * from a controller behind the nested IController interface. When the view is activated, it asks
 * the controller to build its package list. DisplayPage then clears the scroll box and fills it
 * row by row, moving to the UI thread first if needed. The Save button is relabelled Done and only
 * tells the controller to navigate; Cancel and the rule line are hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Media;
using System.Xml.Serialization;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.RBMSupport;
using Velneto.RetailPlatform.Logging;


namespace Velneto.DPS.Admin.RBMPackageInfo
{
    /// <summary>
    /// Holds one package's display name and status text. The name is also its identity for
    /// equality, so List.Contains finds entries by name alone.
    /// </summary>
    public class PackageData
    {
        private string name;
        private string status;

        public PackageData(string name, string status)
        {
            this.name = name;
            this.status = status;
        }
        public string getName()
        {
            return this.name;
        }
        public string getStatus()
        {
            return this.status;
        }
        public void setStatus(string newStatus)
        {
            this.status = newStatus;
        }
        /// <summary>
        /// Two PackageData values match when their names match, because obj.ToString() returns the
        /// other object's name. A plain string equal to the name also matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj.ToString() == this.getName())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public override string ToString()
        {
            return this.getName();
        }
    }

    public partial class FormViewPackageInfo : FormSetupBase, IKioskViewTransition, IKioskViewTransition2
    {
        #region ILogicalView constructor

        /// <summary>
        /// Turns the base form's Save button into a Done button and hides Cancel and the rule, so
        /// the view has a single way out.
        /// </summary>
        public FormViewPackageInfo(ViewSettings viewSettings)
            : base(viewSettings)
        {
            this.InitializeComponent();
            this.lblTitle.DatabaseKey = "FormViewPackageInfo.lblText";
            btnSave.Enabled = true;
            lblSave.TextDatabaseKey = "Common.Done";
            this.btnCancel.Visible = false;
            this.lblCancel.Visible = false;
            this.rule.Visible = false;
        }

        #endregion ILogicalView constructor


        #region ILogicalView membmers and properties


        /// <summary>
        /// Null when the assigned Controller does not implement IController, since the cast uses
        /// as.
        /// </summary>
        private IController MyController
        {
            get
            {
                return Controller as IController;
            }
        }


        /// <summary>
        /// EnteringForm builds the controller's list before DisplayPage reads it. DisplayPage calls
        /// getPackageList again, which rescans the disk, so the logged count comes from that second
        /// build.
        /// </summary>
        public void KioskViewActivated()
        {
            _log.LogInfo("Preparing the form to display");
            MyController.EnteringForm();
            DisplayPage();


            _log.LogInfo("Got " + MyController.NumberOfPackages + " packages");
           

        }

        

        public void KioskViewReActivated()
        {
            MyController.HandleReActivated();
        }

        public void KioskViewSuspended()
        {

        }

        #endregion ILogicalView membmers


         #region Control membmers and properties


        /// <summary>
        /// Done saves nothing; it only hands navigation to the controller.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
           MyController.NavigateOnAction();
        }

        #endregion Control membmers and properties

        #region interfaces

        /// <summary>
        /// NumberOfPackages must match the list returned by getPackageList, because DisplayPage
        /// indexes that list up to the count.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            List<PackageData> getPackageList();
            PackageData GetPackageInfo(int index);
            int NumberOfPackages { get; }
            void HandleReActivated();
            void NavigateOnAction();
        }



        #endregion interfaces


        #region Private 

        
        public delegate void DatalessEventHandler();

        private LoggingHelper _log = new LoggingHelper("FormViewPackageInfo");
        
        private void DisplayPage()
        {
           
            // Controls may only be touched on the thread that created them, so a call from another
            // thread re-runs this method through Invoke and returns.
            if (this.InvokeRequired)
            {
                _log.LogInfo("InvokeRequired - true");
                DatalessEventHandler datalessHandler = new DatalessEventHandler(DisplayPage);
                this.Invoke(datalessHandler);
                return;
            }
            try
            {
                // Clearing first stops repeated activations from stacking duplicate rows.
                smoothScrollBox_packageData.RemoveAllRows();

                List<PackageData> packages = MyController.getPackageList();

                for (int i = 0; i < MyController.NumberOfPackages; i++)
                {
                    ArrayList column = new ArrayList();
                    
                    PackageData info = packages[i];

                    TransparentLabel tName = new TransparentLabel();
                    tName.FontCategory = TextCategory.DbText;
                    tName.Size = new Size(MODULE_NAME_FIELD_WIDTH, SCROLL_BOX_ROW_HEIGHT);
                    // The package name goes into DatabaseKey, while the status below is set as
                    // plain Text.
                    tName.DatabaseKey = info.getName();
                    tName.TextAlign = ContentAlignment.MiddleLeft;
                    tName.TextColorKey = "Text.White";
                    tName.Visible = true;
                    
                    column.Add(tName);

                    // A rare sighting: Skipping a column
                    TransparentLabel skippedLabel1 = new TransparentLabel();
                    // This label and the next one have zero width. They fill the second and third
                    // slots of the row without taking space, so the blank date label takes the
                    // fourth slot and the status the fifth.
                    int width = 0; 
                    skippedLabel1.Size = new Size(width, SCROLL_BOX_ROW_HEIGHT);
                    skippedLabel1.Text = " ";
                    column.Add(skippedLabel1);
                    // End of skipping a column

                    TransparentLabel skippedLabel2 = new TransparentLabel();
                    int width2 = 0; 
                    skippedLabel2.Size = new Size(width2, SCROLL_BOX_ROW_HEIGHT);
                    skippedLabel2.Text = " ";
                    column.Add(skippedLabel2);
                    
                    TransparentLabel tdate = new TransparentLabel();
                    tdate.FontCategory = TextCategory.DbText;
                    tdate.Size = new Size(MODULE_INSTALLED_ON_FIELD_WIDTH, SCROLL_BOX_ROW_HEIGHT);
                    tdate.Text = " ";
                    tdate.TextAlign = ContentAlignment.MiddleCenter;
                    tdate.TextColorKey = "Text.White";
                    tdate.Visible = true;

                    column.Add(tdate);

                    TransparentLabel tStatus = new TransparentLabel();
                    tStatus.FontCategory = TextCategory.DbText;
                    tStatus.Size = new Size(MODULE_STATUS_FIELD_WIDTH, SCROLL_BOX_ROW_HEIGHT);
                    tStatus.Text = info.getStatus();
                    tStatus.TextAlign = ContentAlignment.MiddleCenter;
                    tStatus.TextColorKey = "Text.White";
                    tStatus.Visible = true;

                    column.Add(tStatus);
                    
                    // Row i receives the five labels in the order they were added.
                    smoothScrollBox_packageData.AddControls(column, i);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, and rows added before the failure stay in the
                // box.
                _log.LogErr("DisplayPage - exception during processing, message = " + e);
            }
        }

        #endregion Private

        #region Designer variables

        /// <summary>
        /// Sizes in pixels. The name width of 446 equals the width of the name header label in the
        /// designer.
        /// </summary>
        private int SCROLL_BOX_ROW_HEIGHT = 47;
        private int MODULE_NAME_FIELD_WIDTH = 446;
        private int MODULE_INSTALLED_ON_FIELD_WIDTH = 200;
        private int MODULE_STATUS_FIELD_WIDTH = 207;


       

        #endregion Designer variables


      

    }
}
