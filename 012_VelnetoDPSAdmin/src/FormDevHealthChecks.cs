/*
 * Shows a device health-check screen whose run is split between an activation reset, a one-shot
 * timer and controller events. KioskViewActivated clears the previous run and starts a 250 ms
 * timer so the screen paints before the checks start. The tick shows memory and disk figures, adds
 * a placeholder row, subscribes to the controller's device-init events and starts the checks. Each
 * finished device adds rows to the list, marshalled to the UI thread when needed. When setup
 * completes, the form either shows its Done button or, after a pause, writes the list to a text
 * file and continues the flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.ApplicationBlocks.UIProcess;


using Velneto.RetailPlatform.Network;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.PM.Views.MainScreen;
using Velneto.PM.Printing;
using Velneto.PM.EnablerManagement;
using Velneto.DPS.AppObjects;
using Velneto.PM.DiskDrives;

namespace Velneto.DPS.Admin
{
    public partial class FormDevHealthChecks : FormSetupBase, IKioskViewTransition
    {
        #region Private fields
        /// <summary>
        /// Milliseconds the final message stays on screen outside setup mode; Thread.Sleep blocks
        /// the UI thread for this long.
        /// </summary>
        private const int DISMISSAL_DELAY = 4000;

        private const double ONE_GIG = 1024 * 1024 * 1024;
        private const double ONE_MEG = 1024 * 1024;
        private const int DRIVE_FIXED = 3;
        private const string TAB = "        "; 		// 8 spaces


        // Current media manager
        private IMediaSupport _mm = MediaSupport.Instance;

        /// <summary>
        /// Kept from the constructor and handed to the controller's vs field on every activation.
        /// </summary>
        private ViewSettings m_viewSettings;

        #endregion

        #region Protected Members

        private System.ComponentModel.IContainer components;
        protected ImageBox sysCheckDisplay;
        protected TransparentLabel sysCheckHeading;
        protected TransparentLabel listViewHeading;
        protected ListView listView1;
        protected ColumnHeader deviceName;
        protected ColumnHeader status;
        protected ColumnHeader devInfo;
        private System.Windows.Forms.Timer mTimer;
        protected TransparentLabel computerNameLabel;
        protected TabularTransparentLabel memoryHeading;
        protected TabularTransparentLabel physicalMemoryLabel;
        protected TabularTransparentLabel virtualMemoryLabel;
        protected TabularTransparentLabel diskHeading;

        // stuff for tables
        protected int[] tableWidths = { 150, 150, 150 };
        /// <summary>
        /// One alignment per column: the name column is left-aligned and the two size columns are
        /// right-aligned.
        /// </summary>
        protected ContentAlignment[] tableAligns = { ContentAlignment.MiddleLeft, ContentAlignment.MiddleRight, ContentAlignment.MiddleRight };
        /// <summary>
        /// Blank placeholder values for the three columns until activation and the status methods
        /// set real text.
        /// </summary>
        protected string[] tableValues = { " ", " ", " " };
        /// <summary>
        /// The {system-base-root} token is resolved by PathAccessor.Qualify when saving;
        /// File.Create overwrites the report on each save.
        /// </summary>
        string _lastHCFileLocation = @"{system-base-root}\Temp\LastHealthCheck.txt";

        // Hold the dynamically created labels for the drives
        protected ArrayList diskLabels;
        protected TransparentLabel txtInstructionTitle;
        protected TransparentLabel txtInstructions;
        protected ImageBox imageBox1;
        protected ImageBox imageBox2;

        //Keeps track of the ordered list of device used in this health check
        private List<string> _deviceDisplayList;

        #endregion
        #region Constructors

        /// <summary>
        /// Builds only the designer layout; the table widths, alignments and hidden cancel controls
        /// are set by the settings constructor.
        /// </summary>
        public FormDevHealthChecks()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The form registers itself as UIPManager's invoke control before the controller builds
        /// the view.
        /// </summary>
        public override ViewChange InitializeKioskFormView()
        {
            UIPManager.InvokeControl = this;
            return MyController.InitializeKioskFormView();
        }

        /// <summary>
        /// Gives the heading and value labels the same three column widths and alignments so the
        /// memory and disk rows line up in one table.
        /// </summary>
        public FormDevHealthChecks(ViewSettings settings)
            : base(settings)
        {
            InitializeComponent();

            m_viewSettings = settings;

            btnCancel.Visible = false;
            lblCancel.Visible = false;
            memoryHeading.FieldWidths = tableWidths;
            physicalMemoryLabel.FieldWidths = tableWidths;
            virtualMemoryLabel.FieldWidths = tableWidths;
            diskHeading.FieldWidths = tableWidths;

            memoryHeading.FieldAlignments = tableAligns;
            physicalMemoryLabel.FieldAlignments = tableAligns;
            virtualMemoryLabel.FieldAlignments = tableAligns;
            diskHeading.FieldAlignments = tableAligns;

            memoryHeading.FieldValues = tableValues;
            physicalMemoryLabel.FieldValues = tableValues;
            virtualMemoryLabel.FieldValues = tableValues;
            diskHeading.FieldValues = tableValues;
        }


        #endregion
        #region Protected Functions
        protected override void Dispose(bool disposing)
        {
            if (disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region WindowsDesigner
        /// <summary>
        /// Each SetChildIndex(..., 0) call moves a control to the front, so later calls end up on
        /// top. imageBox2 has the same bounds as listView1, and listView1 is moved forward after
        /// it, so the list sits above that image.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysCheckDisplay = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.sysCheckHeading = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.listViewHeading = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.deviceName = new System.Windows.Forms.ColumnHeader();
            this.status = new System.Windows.Forms.ColumnHeader();
            this.devInfo = new System.Windows.Forms.ColumnHeader();
            this.computerNameLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.memoryHeading = new Velneto.RetailPlatform.Gui.WinForm.TabularTransparentLabel();
            this.physicalMemoryLabel = new Velneto.RetailPlatform.Gui.WinForm.TabularTransparentLabel();
            this.virtualMemoryLabel = new Velneto.RetailPlatform.Gui.WinForm.TabularTransparentLabel();
            this.diskHeading = new Velneto.RetailPlatform.Gui.WinForm.TabularTransparentLabel();
            this.txtInstructionTitle = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.txtInstructions = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageBox1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBox2 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "FormAdminMain.lblHealthCheck";
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TextDatabaseKey = "FormAdminMain.lblHealthCheck";
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.continueBtn_Click);
            // 
            // lblSave
            // 
            this.lblSave.DatabaseKey = "Common.Done";
            this.lblSave.Name = "lblSave";
            this.lblSave.TextDatabaseKey = "Common.Done";
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            // 
            // lblCancel
            // 
            this.lblCancel.Name = "lblCancel";
            // 
            // rule
            // 
            this.rule.Name = "rule";
            // 
            // sysCheckDisplay
            // 
            this.sysCheckDisplay.DatabaseKey = "FormDevHealthChecks.SysCheck";
            this.sysCheckDisplay.Location = new System.Drawing.Point(24, 106);
            this.sysCheckDisplay.Name = "sysCheckDisplay";
            this.sysCheckDisplay.Size = new System.Drawing.Size(614, 184);
            this.sysCheckDisplay.TabIndex = 2;
            this.sysCheckDisplay.TabStop = false;
            // 
            // sysCheckHeading
            // 
            this.sysCheckHeading.DatabaseKey = "FormHealthChecks.SysCheckLabel";
            this.sysCheckHeading.Font = new System.Drawing.Font("Arial", 10f);
            this.sysCheckHeading.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingLarge;
            this.sysCheckHeading.ForeColor = System.Drawing.Color.Black;
            this.sysCheckHeading.Location = new System.Drawing.Point(24, 73);
            this.sysCheckHeading.Name = "sysCheckHeading";
            this.sysCheckHeading.Size = new System.Drawing.Size(331, 24);
            this.sysCheckHeading.TabIndex = 3;
            this.sysCheckHeading.Text = "label";
            this.sysCheckHeading.TextAlignLocked = false;
            this.sysCheckHeading.TextColorKey = null;
            this.sysCheckHeading.TextDatabaseKey = "FormHealthChecks.SysCheckLabel";
            this.sysCheckHeading.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingLarge;
            this.sysCheckHeading.TextMargin = 0;
            this.sysCheckHeading.TextOpacity = 255;
            this.sysCheckHeading.TextTrimming = System.Drawing.StringTrimming.Word;
            this.sysCheckHeading.TextUseParentText = true;
            this.sysCheckHeading.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // listViewHeading
            // 
            this.listViewHeading.DatabaseKey = "FormHealthChecks.DevCheckLabel";
            this.listViewHeading.Font = new System.Drawing.Font("Arial", 13f, System.Drawing.FontStyle.Bold);
            this.listViewHeading.FontCategory = Velneto.RetailPlatform.Media.TextCategory.TableColumnHead;
            this.listViewHeading.ForeColor = System.Drawing.Color.Black;
            this.listViewHeading.Location = new System.Drawing.Point(24, 306);
            this.listViewHeading.Name = "listViewHeading";
            this.listViewHeading.Size = new System.Drawing.Size(331, 24);
            this.listViewHeading.TabIndex = 4;
            this.listViewHeading.Text = "label";
            this.listViewHeading.TextAlignLocked = false;
            this.listViewHeading.TextColorKey = null;
            this.listViewHeading.TextDatabaseKey = "FormHealthChecks.DevCheckLabel";
            this.listViewHeading.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.TableColumnHead;
            this.listViewHeading.TextMargin = 0;
            this.listViewHeading.TextOpacity = 255;
            this.listViewHeading.TextTrimming = System.Drawing.StringTrimming.Word;
            this.listViewHeading.TextUseParentText = true;
            this.listViewHeading.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.deviceName,
            this.status,
            this.devInfo});
            this.listView1.ForeColor = System.Drawing.Color.White;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(24, 350);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(800, 350);
            this.listView1.TabIndex = 5;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // deviceName
            // 
            this.deviceName.Text = "";
            this.deviceName.Width = 278;
            // 
            // status
            // 
            this.status.Text = "";
            this.status.Width = 152;
            // 
            // devInfo
            // 
            this.devInfo.Text = "";
            this.devInfo.Width = 370;
            // 
            // computerNameLabel
            // 
            this.computerNameLabel.DatabaseKey = "";
            this.computerNameLabel.Font = new System.Drawing.Font("Arial", 10f);
            this.computerNameLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.TableColumnHead;
            this.computerNameLabel.ForeColor = System.Drawing.Color.White;
            this.computerNameLabel.Location = new System.Drawing.Point(32, 111);
            this.computerNameLabel.Name = "computerNameLabel";
            this.computerNameLabel.Size = new System.Drawing.Size(480, 25);
            this.computerNameLabel.TabIndex = 27;
            this.computerNameLabel.Text = "label";
            this.computerNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.computerNameLabel.TextAlignLocked = true;
            this.computerNameLabel.TextColorKey = "FormHealthChecks.SysCheckText";
            this.computerNameLabel.TextDatabaseKey = "";
            this.computerNameLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.TableColumnHead;
            this.computerNameLabel.TextMargin = 0;
            this.computerNameLabel.TextOpacity = 255;
            this.computerNameLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.computerNameLabel.TextUseParentText = true;
            this.computerNameLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // memoryHeading
            // 
            this.memoryHeading.AllowTextWrap = true;
            this.memoryHeading.BackgroundBitmapKey = null;
            this.memoryHeading.DatabaseKey = null;
            this.memoryHeading.Font = new System.Drawing.Font("Arial", 10f,System.Drawing.FontStyle.Underline);
            this.memoryHeading.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.memoryHeading.ForeColor = System.Drawing.Color.White;
            this.memoryHeading.HighlightColorKey = "TabularTransparentLabel.Hilight";
            this.memoryHeading.Highlighted = false;
            this.memoryHeading.Location = new System.Drawing.Point(39, 141);
            this.memoryHeading.Name = "memoryHeading";
            this.memoryHeading.Size = new System.Drawing.Size(616, 18);
            this.memoryHeading.TabIndex = 28;
            this.memoryHeading.Text = "label";
            this.memoryHeading.TextAlignLocked = false;
            this.memoryHeading.TextColorKey = "FormHealthChecks.SysCheckText";
            this.memoryHeading.TextDatabaseKey = null;
            this.memoryHeading.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.memoryHeading.TextMargin = 0;
            this.memoryHeading.TextOpacity = 255;
            this.memoryHeading.TextTrimming = System.Drawing.StringTrimming.Word;
            this.memoryHeading.TextUseParentText = true;
            this.memoryHeading.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // physicalMemoryLabel
            // 
            this.physicalMemoryLabel.AllowTextWrap = true;
            this.physicalMemoryLabel.BackgroundBitmapKey = null;
            this.physicalMemoryLabel.DatabaseKey = null;
            this.physicalMemoryLabel.Font = new System.Drawing.Font("Arial", 10f);
            this.physicalMemoryLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.physicalMemoryLabel.ForeColor = System.Drawing.Color.White;
            this.physicalMemoryLabel.HighlightColorKey = "TabularTransparentLabel.Hilight";
            this.physicalMemoryLabel.Highlighted = false;
            this.physicalMemoryLabel.Location = new System.Drawing.Point(39, 158);
            this.physicalMemoryLabel.Name = "physicalMemoryLabel";
            this.physicalMemoryLabel.Size = new System.Drawing.Size(616, 18);
            this.physicalMemoryLabel.TabIndex = 29;
            this.physicalMemoryLabel.Text = "label";
            this.physicalMemoryLabel.TextAlignLocked = false;
            this.physicalMemoryLabel.TextColorKey = "FormHealthChecks.SysCheckText";
            this.physicalMemoryLabel.TextDatabaseKey = null;
            this.physicalMemoryLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.physicalMemoryLabel.TextMargin = 0;
            this.physicalMemoryLabel.TextOpacity = 255;
            this.physicalMemoryLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.physicalMemoryLabel.TextUseParentText = true;
            this.physicalMemoryLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // virtualMemoryLabel
            // 
            this.virtualMemoryLabel.AllowTextWrap = true;
            this.virtualMemoryLabel.BackgroundBitmapKey = null;
            this.virtualMemoryLabel.DatabaseKey = null;
            this.virtualMemoryLabel.Font = new System.Drawing.Font("Arial", 10f);
            this.virtualMemoryLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.virtualMemoryLabel.ForeColor = System.Drawing.Color.White;
            this.virtualMemoryLabel.HighlightColorKey = "TabularTransparentLabel.Hilight";
            this.virtualMemoryLabel.Highlighted = false;
            this.virtualMemoryLabel.Location = new System.Drawing.Point(39, 175);
            this.virtualMemoryLabel.Name = "virtualMemoryLabel";
            this.virtualMemoryLabel.Size = new System.Drawing.Size(616, 18);
            this.virtualMemoryLabel.TabIndex = 30;
            this.virtualMemoryLabel.Text = "label";
            this.virtualMemoryLabel.TextAlignLocked = false;
            this.virtualMemoryLabel.TextColorKey = "FormHealthChecks.SysCheckText";
            this.virtualMemoryLabel.TextDatabaseKey = null;
            this.virtualMemoryLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.virtualMemoryLabel.TextMargin = 0;
            this.virtualMemoryLabel.TextOpacity = 255;
            this.virtualMemoryLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.virtualMemoryLabel.TextUseParentText = true;
            this.virtualMemoryLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // diskHeading
            // 
            this.diskHeading.AllowTextWrap = true;
            this.diskHeading.BackgroundBitmapKey = null;
            this.diskHeading.DatabaseKey = null;
            this.diskHeading.Font = new System.Drawing.Font("Arial", 10f);
            this.diskHeading.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.diskHeading.ForeColor = System.Drawing.Color.White;
            this.diskHeading.HighlightColorKey = "TabularTransparentLabel.Hilight";
            this.diskHeading.Highlighted = false;
            this.diskHeading.Location = new System.Drawing.Point(39, 210);
            this.diskHeading.Name = "diskHeading";
            this.diskHeading.Size = new System.Drawing.Size(616, 18);
            this.diskHeading.TabIndex = 31;
            this.diskHeading.Text = "label";
            this.diskHeading.TextAlignLocked = false;
            this.diskHeading.TextColorKey = "FormHealthChecks.SysCheckText";
            this.diskHeading.TextDatabaseKey = null;
            this.diskHeading.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.diskHeading.TextMargin = 0;
            this.diskHeading.TextOpacity = 255;
            this.diskHeading.TextTrimming = System.Drawing.StringTrimming.Word;
            this.diskHeading.TextUseParentText = true;
            this.diskHeading.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // txtInstructionTitle
            // 
            this.txtInstructionTitle.DatabaseKey = "Common.Instructions";
            this.txtInstructionTitle.Font = new System.Drawing.Font("Arial", 10f);
            this.txtInstructionTitle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingLarge;
            this.txtInstructionTitle.ForeColor = System.Drawing.Color.Black;
            this.txtInstructionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtInstructionTitle.Location = new System.Drawing.Point(674, 76);
            this.txtInstructionTitle.Name = "txtInstructionTitle";
            this.txtInstructionTitle.Size = new System.Drawing.Size(331, 24);
            this.txtInstructionTitle.TabIndex = 200;
            this.txtInstructionTitle.Text = "label";
            this.txtInstructionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtInstructionTitle.TextAlignLocked = false;
            this.txtInstructionTitle.TextColorKey = null;
            this.txtInstructionTitle.TextDatabaseKey = "Common.Instructions";
            this.txtInstructionTitle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingLarge;
            this.txtInstructionTitle.TextMargin = 0;
            this.txtInstructionTitle.TextOpacity = 255;
            this.txtInstructionTitle.TextTrimming = System.Drawing.StringTrimming.Word;
            this.txtInstructionTitle.TextUseParentText = true;
            this.txtInstructionTitle.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // txtInstructions
            // 
            this.txtInstructions.DatabaseKey = "FormHealthChecks.Message";
            this.txtInstructions.Font = new System.Drawing.Font("Arial", 10f);
            this.txtInstructions.FontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.txtInstructions.ForeColor = System.Drawing.Color.Black;
            this.txtInstructions.Location = new System.Drawing.Point(686, 115);
            this.txtInstructions.Name = "txtInstructions";
            this.txtInstructions.Size = new System.Drawing.Size(306, 165);
            this.txtInstructions.TabIndex = 199;
            this.txtInstructions.Text = "label";
            this.txtInstructions.TextAlignLocked = false;
            this.txtInstructions.TextColorKey = "FormHealthChecks.SysCheckText";
            this.txtInstructions.TextDatabaseKey = "FormHealthChecks.Message";
            this.txtInstructions.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.HeadingMedium;
            this.txtInstructions.TextMargin = 0;
            this.txtInstructions.TextOpacity = 255;
            this.txtInstructions.TextTrimming = System.Drawing.StringTrimming.Word;
            this.txtInstructions.TextUseParentText = true;
            this.txtInstructions.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // imageBox1
            // 
            this.imageBox1.DatabaseKey = "FormDevHealthChecks.InstructionBox";
            this.imageBox1.Location = new System.Drawing.Point(673, 102);
            this.imageBox1.Name = "imageBox1";
            this.imageBox1.Size = new System.Drawing.Size(333, 188);
            this.imageBox1.TabIndex = 201;
            // 
            // imageBox2
            // 
            this.imageBox2.DatabaseKey = "";
            this.imageBox2.Location = new System.Drawing.Point(24, 350);
            this.imageBox2.Name = "imageBox2";
            this.imageBox2.Size = new System.Drawing.Size(800, 350);
            this.imageBox2.TabIndex = 202;
            // 
            // FormDevHealthChecks
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.txtInstructionTitle);
            this.Controls.Add(this.txtInstructions);
            this.Controls.Add(this.imageBox1);
            this.Controls.Add(this.diskHeading);
            this.Controls.Add(this.virtualMemoryLabel);
            this.Controls.Add(this.physicalMemoryLabel);
            this.Controls.Add(this.memoryHeading);
            this.Controls.Add(this.computerNameLabel);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.listViewHeading);
            this.Controls.Add(this.sysCheckHeading);
            this.Controls.Add(this.sysCheckDisplay);
            this.Controls.Add(this.imageBox2);
            this.MessageTextKey = "FormHealthChecks.Message";
            this.Name = "FormDevHealthChecks";
            this.Text = "FormHealthChecks";
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.imageBox2, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.sysCheckDisplay, 0);
            this.Controls.SetChildIndex(this.sysCheckHeading, 0);
            this.Controls.SetChildIndex(this.listViewHeading, 0);
            this.Controls.SetChildIndex(this.listView1, 0);
            this.Controls.SetChildIndex(this.computerNameLabel, 0);
            this.Controls.SetChildIndex(this.memoryHeading, 0);
            this.Controls.SetChildIndex(this.physicalMemoryLabel, 0);
            this.Controls.SetChildIndex(this.virtualMemoryLabel, 0);
            this.Controls.SetChildIndex(this.diskHeading, 0);
            this.Controls.SetChildIndex(this.imageBox1, 0);
            this.Controls.SetChildIndex(this.txtInstructions, 0);
            this.Controls.SetChildIndex(this.txtInstructionTitle, 0);
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Casts the base Controller and throws InvalidCastException if the form was given a
        /// different controller type.
        /// </summary>
        private FormDevHealthCheckController MyController
        {
            get { return (FormDevHealthCheckController)Controller; }
        }

		/// <summary>
		/// Runs each time the view is shown and resets everything a previous run left behind before
		/// the timer starts the next run.
		/// </summary>
		public void KioskViewActivated()
		{
            listView1.Items.Clear();

            // Snapshots the controller's device order, and each device row stores its index in
            // this list. List.IndexOf gives -1 for a name that is not in it.
            _deviceDisplayList = new List<string>(MyController.GetOrderedDeviceDisplayList());
            listView1.ListViewItemSorter = new ListViewDeviceComparer();
            btnSave.Visible = false;
            lblSave.Visible = false;
            // Restores the starting message, because DeviceSetupComplete replaces it at the end of
            // a run.
            txtInstructions.TextDatabaseKey = "FormHealthChecks.Message";
            
            MyController.vs = m_viewSettings;

			this.deviceName.Text = _mm.GetTextString("FormHealthChecks.DeviceColumnLabel");
			this.status.Text = _mm.GetTextString("FormHealthChecks.StatusColumnLabel");
			this.devInfo.Text = _mm.GetTextString("FormHealthChecks.InfoColumnLabel");
			this.listView1.Font = _mm.GetFontForCategory(TextCategory.HeadingMedium);
			this.computerNameLabel.Text = " ";
            // Removes the drive labels a previous run added; GetDiskStatus creates a new set each
            // run.
            if (diskLabels != null)
            {
                for (int i = 0; i < diskLabels.Count; i++)
                {
                    this.Controls.Remove((TransparentLabel)diskLabels[i]);
                }
                diskLabels = null;
            }
            this.computerNameLabel.Update();
            // Sets the column headings from localized text, replacing the blank placeholders the
            // constructor assigned.
            this.memoryHeading.FieldValues = new string[] {_mm.GetTextString("FormHealthChecks.Memory"), _mm.GetTextString("FormHealthChecks.Total"), _mm.GetTextString("FormHealthChecks.Available")}; 
            this.diskHeading.FieldValues = new string[] {_mm.GetTextString("FormHealthChecks.Drive"), _mm.GetTextString("FormHealthChecks.Capacity"), _mm.GetTextString("FormHealthChecks.Available")}; 
            this.Update();
            // A Windows Forms timer ticks on the UI thread. The short delay lets the reset screen
            // paint before the slow checks run inside the tick.
            this.mTimer = new System.Windows.Forms.Timer();
            mTimer.Interval = 250;			// milliseconds
            mTimer.Tick += new EventHandler(mTimer_Elapsed);
			mTimer.Enabled = true;
			
			this.PlayAudio();
		}

        public override bool PreviousVisible
        {
            get { return false; }
        }

        public override bool StartOverVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Acts as a one-shot: the timer is unhooked, disposed and nulled first, and the null check
        /// ignores any tick queued before that.
        /// </summary>
        private void mTimer_Elapsed(object sender, EventArgs e)
        {
            if ( mTimer == null)
                return;
            mTimer.Tick -= new EventHandler(mTimer_Elapsed);
            mTimer.Enabled = false;
            mTimer.Dispose();
            mTimer = null;
			
			// Subscribes before BeginHealthChecks so no device event can be raised before a
			// handler is attached. DeviceSetupComplete removes the subscription, so each run adds
			// exactly one.
			MyController.DeviceInitEvent += new DeviceInitEventHandler(MyController_DeviceInitEvent);

			
			this.sysCheckDisplay.Update();
			this.sysCheckHeading.Update();
			this.computerNameLabel.Text = MyController.ComputerName;
            this.computerNameLabel.Update();
            this.memoryHeading.Update();
          this.diskHeading.Update();
            GetMemoryStatus();
            GetDiskStatus();
            GetNetworkStatus();
			// Appends the placeholder row before the checks begin; DeviceSetupComplete later
			// removes the last row.
			DeviceInitProcessStarted();
            MyController.BeginHealthChecks();
        }

		/// <summary>
		/// Controller events may arrive on another thread. BeginInvoke queues the UI work without
		/// waiting for it, and event types other than these two are ignored.
		/// </summary>
		private void MyController_DeviceInitEvent(object sender, DeviceInitEventArgs e)
		{
			switch (e.EventType)
			{
                default : break;
				case DeviceInitEventArgs.DeviceInitEventType.DeviceInitDone:
                    if (InvokeRequired)
                        BeginInvoke(
                            new InputDeviceInitDoneDelegate(DeviceInitDone),
                            new object[] { e.DeviceNameText, 
                                            e.DeviceInitStatus,
                                            e.ErrorCode, 
                                            e.ShowDevice, 
                                            e.ShowHelp }
                        );
                    else
                        DeviceInitDone(e.DeviceNameText, 
                            e.DeviceInitStatus, 
                            e.ErrorCode, 
                            e.ShowDevice, 
                            e.ShowHelp );
					break;
				case DeviceInitEventArgs.DeviceInitEventType.SetupDone:
					if (InvokeRequired)
						BeginInvoke(new InputDeviceSetupCompleteDelegate(DeviceSetupComplete) );
					else DeviceSetupComplete();
					break;

			}
		}

		/// <summary>
		/// The placeholder row carries the "CHECKING" key and a fixed 99999 where device rows carry
		/// a list index.
		/// </summary>
		private void DeviceInitProcessStarted()
		{
			System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(new string[5] {_mm.GetTextString("Common.Checking"), "" , "", "CHECKING", "99999"} );
			listView1.BeginUpdate();
			this.listView1.Items.Add(lvi);
			listView1.EndUpdate();
			listView1.EnsureVisible(listView1.Items.Count-1);
			this.listView1.Refresh();
		}

        /// <summary>
        /// Adds an in-progress row. It uses the same five-column layout as DeviceInitDone: display
        /// text, status, info, raw device key and order index.
        /// </summary>
        private void DeviceInitStarted(string deviceName, string deviceStatus)
        {
            System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(new string[5] {_mm.GetTextString("Common.Checking"), "" , "", deviceName, _deviceDisplayList.IndexOf(deviceName).ToString()} );
            listView1.BeginUpdate();
            this.listView1.Items.Add(lvi);
            listView1.EndUpdate();
            listView1.EnsureVisible(listView1.Items.Count-1);
            this.listView1.Refresh();
        }

        /// <summary>
        /// Adds a visible device's row and then fills its info column. For example, if
        /// GetDeviceData returns three strings, the first goes into this row's info cell. The other
        /// two become extra rows inserted at lvi.Index+1 and +2, reusing the device key and index.
        /// </summary>
        private void DeviceInitDone(string deviceName, string deviceStatus, int errorCode, bool showDevice, bool showHelp)
        {
			if (showDevice)
			{
				System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(new string[5] {_mm.GetTextString(deviceName), _mm.GetTextString(deviceStatus), "", deviceName, _deviceDisplayList.IndexOf(deviceName).ToString()});
				listView1.BeginUpdate();
				this.listView1.Items.Add(lvi);
				listView1.EndUpdate();
				listView1.EnsureVisible(listView1.Items.Count-1);
				this.listView1.Refresh();
				try
				{
					string[] deviceInfo = MyController.GetDeviceData(deviceName);

					if (deviceInfo != null && deviceInfo.Length>0)
					{
						lvi.SubItems[2].Text = _mm.GetTextString(deviceInfo[0]);
						for (int i = 1; i < deviceInfo.Length; i++)
						{
							listView1.BeginUpdate();
							listView1.Items.Insert(lvi.Index + i, new System.Windows.Forms.ListViewItem(new string[5] {" ", " ", _mm.GetTextString(deviceInfo[i]), deviceName, lvi.SubItems[4].Text}));
							listView1.EndUpdate();
							listView1.EnsureVisible(listView1.Items.Count-1);
							this.listView1.Refresh();
						}
					}
				}
				catch (Exception ex)
				{
					MyController.LogMsg("Form: Problem with deviceInfo: " + ex.ToString());
				}

			}
			// Popup help if requested

			if (showHelp)
			{
				string helpTextKey = MyController.GetHelpTableName(deviceName);
				if (helpTextKey != null && helpTextKey.Length>0)
				{
					Velneto.PM.Views.OnlineHelp.PopUpHelp ph = new Velneto.PM.Views.OnlineHelp.PopUpHelp(helpTextKey, errorCode, new string[] {});
					ph.ShowDialog(this);
				}
				MyController.ShowingHelp = false;
			}
			this.Invalidate(true);
			this.Update();
        }

        /// <summary>
        /// Unsubscribes first so no late event adds rows after completion. RemoveAt(Count-1)
        /// assumes the placeholder is still the last row.
        /// </summary>
        private void DeviceSetupComplete()
        {
            MyController.DeviceInitEvent -= new DeviceInitEventHandler(MyController_DeviceInitEvent);
			listView1.BeginUpdate();
			this.listView1.Items.RemoveAt(listView1.Items.Count-1);
			listView1.EndUpdate();
			this.listView1.Refresh();

            // Runs before either branch, so it applies in both setup and non-setup modes.
            PosterLPHelper.SetAllPosterLPsNotReleasing();
			// In setup mode the user ends the screen with the Done button; otherwise the screen
			// ends itself after the delay.
			if (MyController.IsSetupMode())
			{
				txtInstructions.Text = _mm.GetTextString("FormHealthChecks.DoneMessage");
				txtInstructions.TextDatabaseKey = ("FormHealthChecks.DoneMessage");
				this.btnSave.Visible = true;
				this.lblSave.Visible = true;
				this.Controls.SetChildIndex(this.btnSave, 0);
				this.Controls.SetChildIndex(this.lblSave, 0);
			}
			else
			{
				txtInstructions.Text = _mm.GetTextString("FormHealthChecks.NoContinueDoneMessage");
				txtInstructions.TextDatabaseKey = ("FormHealthChecks.NoContinueDoneMessage");
				// Forces the message to paint now, because the Sleep that follows blocks painting.
				txtInstructions.Update();
				System.Threading.Thread.Sleep(DISMISSAL_DELAY);
            // Results are written to file only in this branch, before the flow moves on.
            SaveHealthCheckResults(listView1);
				MyController.ContinueTheFlow();
			}
        }


        /// <summary>
        /// Writes one line per list row, with each non-empty cell followed by a tab. The raw device
        /// key and order index columns are written too. Any exception is logged and not rethrown.
        /// </summary>
        public virtual void SaveHealthCheckResults(System.Windows.Forms.ListView listView)
        {
            string reportLocation = PathAccessor.Qualify(_lastHCFileLocation);
            try
            {
                StreamWriter sw = new StreamWriter(File.Create(reportLocation));
                foreach (System.Windows.Forms.ListViewItem item in listView.Items)
                {
                    foreach (System.Windows.Forms.ListViewItem.ListViewSubItem subItem in item.SubItems)
                    {
                        // Skips empty cells, such as the blank info cell, so the columns of
                        // different lines do not stay aligned.
                        if (!string.IsNullOrEmpty(subItem.Text))
                        {
                            sw.Write("{0}\t", subItem.Text);
                        }
                    }
                    sw.WriteLine();
                }
                sw.Close();
            }
            catch (Exception e)
            {
                MyController.LogMsg(e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Wired to btnSave, which is shown only at the end of a setup-mode run.
        /// </summary>
        private void continueBtn_Click(object sender, EventArgs e)
        {
			MyController.ContinueTheFlow();
        }

        private void GetMemoryStatus()
        {
            StringBuilder logText = new StringBuilder();
            // ComputerInfo comes from the Microsoft.VisualBasic assembly and reports byte counts
            // as ulong.
            Microsoft.VisualBasic.Devices.ComputerInfo status = new Microsoft.VisualBasic.Devices.ComputerInfo();
            string total = ComputeSize(status.TotalPhysicalMemory);
            string avail = ComputeSize(status.AvailablePhysicalMemory);
            string[] strings = physicalMemoryLabel.FieldValues;
            this.physicalMemoryLabel.FieldValues = new string[] { _mm.GetTextString("FormHealthChecks.Physical"), total, avail };
            this.physicalMemoryLabel.Update();
            // The log gets the same formatted figures as the screen, tab-separated, with
            // untranslated row names.
            logText.AppendFormat("Physical\t{0}\t{1}\n", total, avail);
            total = ComputeSize(status.TotalVirtualMemory);
            avail = ComputeSize(status.AvailableVirtualMemory);
            this.virtualMemoryLabel.FieldValues = new string[] { _mm.GetTextString("FormHealthChecks.Virtual"), total, avail };
            this.virtualMemoryLabel.Update();
            logText.AppendFormat("Virtual\t{0}\t{1}\n", total, avail);
            MyController.LogMsg(logText.ToString());
        }
        /// <summary>
        /// Creates one tabular label per drive that DiskDrives.PhysicalDrives reports, and records
        /// them in diskLabels so the next activation can remove them. A null drive list adds no
        /// labels and logs an empty message.
        /// </summary>
        private void GetDiskStatus()
        {
            StringBuilder logText = new StringBuilder();
            string[] drives = DiskDrives.PhysicalDrives;
            if ( drives != null)
            for (int j=0; j<drives.Length; j++)
            {
                // Sizes are in bytes; total free bytes are shown.
                DriveInfo drive = new DriveInfo(drives[j]);
                string fAvail = ComputeSize((ulong)drive.TotalFreeSpace);
                string fTotal = ComputeSize((ulong)drive.TotalSize);
                TabularTransparentLabel tabularLabel = new TabularTransparentLabel();
                // Copies the heading's column layout so the drive values fall under the Drive,
                // Capacity and Available headings.
                tabularLabel.FieldAlignments = this.diskHeading.FieldAlignments;
                tabularLabel.FieldWidths = this.diskHeading.FieldWidths;
                tabularLabel.Left = this.diskHeading.Left;
                tabularLabel.Width = this.diskHeading.Width;
                tabularLabel.Height = this.diskHeading.Height;
                tabularLabel.Text = " ";
                tabularLabel.TextColorKey = this.diskHeading.TextColorKey;
                tabularLabel.TextFontCategory = this.diskHeading.TextFontCategory;
                tabularLabel.Visible = true;
                tabularLabel.Name = "diskLabel" + j;
                // Stacks the rows below the heading with a 2-pixel gap. With the designer's Top
                // 210 and Height 18, drive 0 is placed at 230 and drive 1 at 250.
                tabularLabel.Top = this.diskHeading.Top + (j + 1) * (this.diskHeading.Height + 2);
                tabularLabel.FieldValues = new string[] { drives[j], fTotal, fAvail };
                if (diskLabels == null)
                {
                    diskLabels = new ArrayList();
                }
                diskLabels.Add(tabularLabel);
                this.Controls.Add(tabularLabel);
                // Brings the label forward so it is not hidden under sysCheckDisplay, which it
                // overlaps.
                tabularLabel.BringToFront();
                tabularLabel.Update();
                logText.AppendFormat("{0}\t{1}\t{2}\n", drives[j], fTotal, fAvail);
            }
            MyController.LogMsg(logText.ToString());
        }
        /// <summary>
        /// Size is in bytes.  This function returns a string suitabe for display.  It will compute the size in Gigabytes
        /// if the number is big enough or in Megabytes if it's a smaller amount.  It actuall returns a string consisting
        /// of a localized displayable string
        /// </summary>
        /// <param name="sz"></param>
        /// <returns></returns>
        private string ComputeSize(ulong sz)
        {
            // Example: 1610612736 bytes gives 1.5, so the result uses the gigabyte label.
            // 536870912 bytes gives 0.5, so it is recomputed as 512 with the megabyte label.
            double num = ((double)sz) / (1024 * 1024 * 1024);
            string suffix;
            if (num < 1)
            {
                num = ((double)sz) / (1024 * 1024);
                suffix = _mm.GetTextString("Common.MegabyteLabel");
            }
            else
            {
                suffix = _mm.GetTextString("Common.GigabyteLabel");
            }
            string val = num.ToString();
            int i = val.IndexOf(".");
            // Keeps one digit after the point by cutting, not rounding: "3.14159" becomes "3.1",
            // while "512" or "1.5" stay as they are.
            if ( i > 0 && i+2 < val.Length)
                val = val.Substring(0, i+2);
            return val + " " + suffix;
        }

        #endregion // Private Members

        #region Private types
        /// <summary>
        /// These signatures must match the methods passed to BeginInvoke, whose object[] arguments
        /// are bound to them by position.
        /// </summary>
        private delegate void InputDeviceInitStartedDelegate(string deviceName, string deviceStatus);
        private delegate void InputDeviceInitDoneDelegate(string deviceName, string deviceStatus, int errorCode, bool showDevice, bool showHelp);
        private delegate void InputDeviceSetupStartedDelegate();
        private delegate void InputDeviceSetupCompleteDelegate();

        #endregion // Private Types
    }	

}
