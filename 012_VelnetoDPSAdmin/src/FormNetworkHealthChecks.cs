/*
 * Runs a kiosk setup screen that lists network enablers in a scrollable three-column table (name,
 * status, last checked), shows the controller's network configuration text line by line, and lets
 * the operator test one or all enablers or open an enabler's configuration page.
 * KioskViewActivated builds the table, subscribes to IPHelper status changes, loads the output
 * text and sets the buttons; KioskViewRemoved unsubscribes both handlers. A test click disables
 * the buttons, tells the controller how many checks to expect, subscribes to OnEnablerChecked and
 * starts the checks. Each completion is moved onto the UI thread to refresh the rows and buttons.
 * The selectedEnabler value indexes both the row labels and KnownNetworkEnablers, and isNetworkOn
 * with isConnected decides whether FixButtons enables anything.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Network;
using Velneto.PM.AppObjects;

using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin
{
    public class FormNetworkHealthChecks : FormSetupBase, IKioskViewTransition, IKioskViewTransition3
    {
        /// <summary>
        /// Contract the form needs from its controller. The form reaches it through MyController,
        /// which casts the base Controller.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            int NumberOfNetworkEnablers { get; }
            bool isNetworkOn { get; }
            NetworkHealthCheckHelper.NetworkHealthCheckDefinition[] KnownNetworkEnablers { get; }
            void Cancel();
            void Continue();
            string Output { get; }

            int EnablersToCheck { get; set; }
            event EventHandler OnEnablerChecked;
            void CheckAllEnablers();
            void CheckEnabler(NetworkHealthCheckHelper.NetworkHealthCheckDefinition defn);
            void JumpToConfig(string enablerNav);
            void NetInit();
            void UpdateNetworkEnablerList();
        }

        protected delegate void NoArgsEventHandler();

        private IController MyController
        {
            // The as cast yields null when the controller does not implement IController, and
            // every call through MyController would then throw NullReferenceException.
            get { return Controller as IController; }
        }

        /// <summary>
        /// Holds one TabularTransparentLabel per enabler, with the row index matching the
        /// KnownNetworkEnablers index. It stays null until CreateNetworkHCTable adds at least one
        /// row.
        /// </summary>
        protected ArrayList enablerLabels;
        private bool isNetworkOn;
        /// <summary>
        /// Starts true, and KioskViewActivated replaces it with IPHelper.GetConnected.
        /// </summary>
        private bool isConnected = true;

        private LoggingHelper logger;
        private Velneto.RetailPlatform.Media.IMediaSupport ims;

        private int tabularCount;
        protected ContentAlignment[] tableAligns = {ContentAlignment.MiddleLeft, ContentAlignment.MiddleLeft, ContentAlignment.MiddleLeft};
        /// <summary>
        /// Column widths in pixels; their sum, 250 + 350 + 200 = 800, becomes each row label's
        /// width.
        /// </summary>
        private int[] tableWidths = {250, 350, 200};
        /// <summary>
        /// Blank cells assigned as FieldValues to every row when it is created or reset.
        /// </summary>
        protected string[] tableValues = {" ", " ", " "};
        /// <summary>
        /// A value of -1 means no row is selected. FixButtons moves it to 0 when enablers exist and
        /// clamps it to the last row.
        /// </summary>
        protected int selectedEnabler = -1;

        private IContainer components = null;
        private TransparentLabel NetworkHCDeviceLabel;
        private TransparentLabel NetworkHCDeviceStatusLabel;
        private SmoothScrollBox smoothScrollBox1;
        private ListBox ipconfigOutput;
        private TransparentLabel NetworkHCDateCheckedLabel;
        private ImageButton btnTestSelected;
        private ImageButton btnTestAll;
        private ImageButton btnMoreInfo;
        private ImageBox imageBox1;
        private TransparentLabel labelStatusText;
        private TransparentLabel NetworkCheckLabel;
        private TransparentLabel NetworkStatusLabel;

        public FormNetworkHealthChecks(ViewSettings viewSettings)
            : base(viewSettings)
        {
            InitializeComponent();

            logger = new LoggingHelper("FormNetworkHealthChecks");
            ims = Velneto.RetailPlatform.Media.MediaSupport.Instance;

            // Overrides the designer's ShowSelectedRow = false so the chosen row is highlighted.
            smoothScrollBox1.ShowSelectedRow = true;
            smoothScrollBox1.SetSelectionBoxImg = "FormInstallContent.listHighlightBg";
        }

        //Methods that implements the interface IKioskViewTransition methods
        public void KioskViewActivated()
        {
            //Set up the cancel to be disabled
            btnCancel.Enabled = false;
            btnCancel.Visible = false;
            lblCancel.Enabled = false;
            lblCancel.Visible = false;

            // NetInit runs before the table is built and before EnteringForm. The table is sized
            // from NumberOfNetworkEnablers as it stands after this call.
            MyController.NetInit();

            CreateNetworkHCTable();
            MyController.EnteringForm();

            try
            {
                // KioskViewRemoved removes a new delegate with the same target and method;
                // delegate equality makes that removal match this subscription.
                IPHelper.OnStatusChanged += new IPHelper.StatusChanged(IPHelper_OnStatusChanged);
            }
            catch (Exception e)
            {
                logger.LogWarn("KioskViewActivated: IPHelper.GetConnected() exception: {0}", e.StackTrace);
            }
            // Copied from the controller here; afterwards only IPHelper_OnStatusChanged changes
            // it.
            isNetworkOn = MyController.isNetworkOn;
            labelStatusText.Text = ims.GetTextString("FormNetworkHC.VerifyNetwork");
            LoadIPConfOutput();

            // This sets isConnected on activation. Later status changes update both isNetworkOn
            // and isConnected, and FixButtons requires both flags to be true before it enables
            // the test buttons.
            isConnected = IPHelper.GetConnected();
            if (isConnected)
            {
                labelStatusText.Text = ims.GetTextString("FormNetworkHC.ConnectionEstablished");
            }
            else
            {
                labelStatusText.Text = ims.GetTextString("FormNetworkHC.NoConnection");
            }

            // Show the list of enablers that are being tested or not.
            ResetEnablerList();
            // ResetEnablerList blanks every cell, then ShowEnablerList refreshes the controller's
            // list and refills the rows. ShowEnablerList also calls FixButtons when rows exist.
            ShowEnablerList();

            // Update the button state.
            FixButtons();
        }

        public void KioskViewRemoved()
        {
            // OnEnablerChecked is removed as well because the test buttons subscribe it. Removing
            // a handler that was never added does nothing.
            IPHelper.OnStatusChanged -= new IPHelper.StatusChanged(IPHelper_OnStatusChanged);
            MyController.OnEnablerChecked -= new EventHandler(MyController_OnEnablerChecked);
        }

        #region Canceling
        protected override void btnCancel_Click(object sender, EventArgs e)
        {
            MyController.Cancel();
            // The Cancel button is already hidden and disabled by KioskViewActivated, so this only
            // matters if the button is invoked another way.
            btnCancel.Enabled = false;
        }
        #endregion

        #region User control clicks
        private void btnTestSelected_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a selected row there is no index into KnownNetworkEnablers, so the click
                // is ignored and only logged.
                if (selectedEnabler < 0)
                {
                    logger.LogDebug("TestConnection_Click clicked the button without a selected enabler.");
                    return;
                }

                DisableTestButtons();
                // Tells the controller this run covers a single check.
                MyController.EnablersToCheck = 1;

                // Supports local status changes
                MyController.OnEnablerChecked -= new EventHandler(MyController_OnEnablerChecked);
                MyController.OnEnablerChecked += new EventHandler(MyController_OnEnablerChecked);

                // GetValue throws if selectedEnabler is past the end of the array; the catch below
                // logs that, and the buttons stay disabled.
                NetworkHealthCheckHelper.NetworkHealthCheckDefinition defn = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)(MyController.KnownNetworkEnablers.GetValue(selectedEnabler));
                MyController.CheckEnabler(defn);
            }
            catch (Exception ex)
            {
                logger.LogErr("TestConnection_Click Caught exception {0}", ex.ToString());
            }
        }

        private void btnTestAll_Click(object sender, EventArgs e)
        {
            DisableTestButtons();
            // The expected count is set to the full enabler count before CheckAllEnablers starts.
            MyController.EnablersToCheck = MyController.NumberOfNetworkEnablers;

            // Supports local status changes
            MyController.OnEnablerChecked -= new EventHandler(MyController_OnEnablerChecked);
            MyController.OnEnablerChecked += new EventHandler(MyController_OnEnablerChecked);

            MyController.CheckAllEnablers();
        }
        #endregion

        #region Checking Events
        private void MyController_OnEnablerChecked(object sender, EventArgs e)
        {
            // The event may arrive off the UI thread. BeginInvoke queues the same handler with the
            // same arguments on the UI thread and returns immediately.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(MyController_OnEnablerChecked), sender, e);
                return;
            }

            // Show the list of enablers that are being tested or not.
            ShowEnablerList();

            // Update the button state.
            FixButtons();
        }
        #endregion

        #region Network HC Enabler Table
        /// <summary>
        /// The buttons stay disabled until FixButtons runs again, for example from OnEnablerChecked
        /// or a network status change.
        /// </summary>
        private void DisableTestButtons()
        {
            btnTestSelected.Enabled = false;
            btnTestAll.Enabled = false;
            btnMoreInfo.Enabled = false;
        }

        // Create the table of enablers
        private void CreateNetworkHCTable()
        {
            // The first call builds the rows. Later calls only blank and refill the existing rows.
            if (enablerLabels == null)
            {
                // Clears the scroll box so rows are not added on top of old ones.
                smoothScrollBox1.ResetControlList(true);

                int numEnablers = MyController.NumberOfNetworkEnablers;
                tabularCount = numEnablers;
                for (int i = 0; i < numEnablers; i++)
                {
                    //Create Columns for List
                    TabularTransparentLabel ttl = new TabularTransparentLabel();
                    ttl.FieldAlignments = tableAligns;
                    ttl.FieldWidths = tableWidths;
                    ttl.Left = smoothScrollBox1.Left + 1;
                    ttl.Height = 45;
                    ttl.Width = tableWidths[0] + tableWidths[1] + tableWidths[2];
                    ttl.Text = " ";
                    ttl.TextColorKey = NetworkHCDeviceLabel.TextColorKey;
                    ttl.TextFontCategory = NetworkHCDeviceLabel.TextFontCategory;
                    ttl.Visible = true;
                    ttl.Name = "EnablerName" + i;
                    // Rows are stacked 45 pixels apart. For example, row 2 sits at the scroll box
                    // top + 2 * 45 + 1 = top + 91.
                    ttl.Top = smoothScrollBox1.Top + (i * (ttl.Height)) + 1;
                    ttl.FieldValues = tableValues;
                    ttl.HighlightColorKey = "ProgressBar.Foreground";
                    if (enablerLabels == null)
                    {
                        enablerLabels = new ArrayList();
                    }
                    enablerLabels.Add(ttl);

                    //Add controls to the greenbox
                    Controls.Add(ttl);
                    ArrayList controlArray = new ArrayList();
                    controlArray.Add(ttl);
                    // Each label is added to the form's Controls and also to the scroll box.
                    // BringToFront keeps it drawn above the scroll box.
                    smoothScrollBox1.AddControls(controlArray);
                    ttl.BringToFront();
                    ttl.Update();
                }

            }
            else
            {
                ResetEnablerList();
                ShowEnablerList();
            }
        }

        // Reset the table
        private void ResetEnablerList()
        {
            // With no table built yet there is nothing to reset.
            if (enablerLabels == null)
            {
                return;
            }

            for (int tablerows = 0; tablerows < enablerLabels.Count; tablerows++)
            {
                TabularTransparentLabel tempTabLabel = (TabularTransparentLabel)enablerLabels[tablerows];
                tempTabLabel.FieldValues = tableValues;
            }
        }

        // Populate the table from the defined list of Network Enablers
        private void ShowEnablerList()
        {
            MyController.UpdateNetworkEnablerList();
            logger.LogDebug("Showing the enabler list with {0} enablers", MyController.NumberOfNetworkEnablers);

            NetworkHealthCheckHelper.NetworkHealthCheckDefinition[] definedList = MyController.KnownNetworkEnablers;

            // The table is rebuilt whenever its row count differs from the list. For example, with
            // 3 rows and 4 defined enablers, enablerLabels is set to null so CreateNetworkHCTable
            // takes its building branch.
            if (enablerLabels == null || enablerLabels.Count != definedList.Length)
            {
                // Rebuild the label list with the matching size.
                enablerLabels = null;
                CreateNetworkHCTable();
                logger.LogDebug("Rebuilt the label list");
            }

            // With zero enablers the build loop never creates the ArrayList, so the list stays
            // null. The method returns here without calling FixButtons.
            if (enablerLabels == null)
            {
                return;
            }
            for (int rowen = 0; rowen < enablerLabels.Count; rowen++)
            {
                NetworkHealthCheckHelper.NetworkHealthCheckDefinition thisDefn = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)definedList.GetValue(rowen);
                string thisEnablerName = "";
                // A KeyName containing "kiosk" in any case uses the fixed kiosk label text plus
                // the second dot-separated part. For example, "Kiosk.3" shows that text followed
                // by " 3".
                if (thisDefn.KeyName.ToLower().Contains("kiosk")) // SPECIAL CASE! Use old field for Name
                {
                    thisEnablerName = ims.GetTextString("FormSetupLabConnection.lblKiosk");
                    string[] split = thisDefn.KeyName.Split('.');
                    if (split.Length > 1)
                    {
                        thisEnablerName += " " + split[1]; // tack on table number for multi-kiosk farm situations
                    }
                }
                else
                {
                    // All other enablers take their display text from DatabaseKey.
                    thisEnablerName = ims.GetTextString(thisDefn.DatabaseKey);
                }
                // TTLChange passes every value through GetTextString again, so the strings given
                // here are treated as text keys.
                TTLChange(rowen, 0, thisEnablerName);
                if (thisDefn.LastStatus == null || thisDefn.LastStatus == "") // if last status has never been set then this is unknown
                {
                    TTLChange(rowen, 1, "");
                }
                else
                {
                    // The status text key is built by prefixing LastStatus with "FormNetworkHC.".
                    TTLChange(rowen, 1, ims.GetTextString("FormNetworkHC." + thisDefn.LastStatus));
                }
                TTLChange(rowen, 2, thisDefn.LastChecked);
            }

            FixButtons();
        }

        // Updates a field on a row.
        private void TTLChange(int Enabler, int field, string tag)
        {
            // Enabler must be below enablerLabels.Count and field below 3. The edited array is
            // assigned back to FieldValues so the label takes the new value.
            TabularTransparentLabel tempTtl = (TabularTransparentLabel)enablerLabels[Enabler];
            string[] strArray = tempTtl.FieldValues;
            strArray[field] = Velneto.RetailPlatform.Media.MediaSupport.Instance.GetTextString(tag);
            tempTtl.FieldValues = strArray;
            tempTtl.BringToFront();
            tempTtl.Update();
        }
        #endregion

        // Check if we should set the buttons enabled.
        private void FixButtons()
        {
            // If either flag is false, all three buttons are disabled and the selection is left
            // unchanged.
            if (!isNetworkOn || !isConnected)
            {
                btnTestAll.Enabled = false;
                btnTestSelected.Enabled = false;
                btnMoreInfo.Enabled = false;
                return;
            }

            btnTestAll.Enabled = true;
            btnTestSelected.Enabled = true;
            btnMoreInfo.Enabled = true;

            int numEnablers = MyController.NumberOfNetworkEnablers;
            // With no enablers there is nothing to test or inspect.
            if (numEnablers <= 0)
            {
                btnTestAll.Enabled = false;
                btnTestSelected.Enabled = false;
                btnMoreInfo.Enabled = false;
            }

            else if (numEnablers == 1)
            {
                // If we only have one enabler then setup the Selected button to work on it.
                btnTestAll.Enabled = true;
                btnTestSelected.Enabled = true;
                btnMoreInfo.Enabled = true;
            }

            // Make certain a row is selected by default.
            if (selectedEnabler < 0 && numEnablers > 0)
            {
                // The first row becomes the default selection, both here and in the scroll box.
                selectedEnabler = 0;
                smoothScrollBox1.SelectedRow = 0;
                smoothScrollBox1.ShowSelectedRow = true;
            }

            // Keeps the index in range after the list shrinks. For example, a selection of 5 with
            // 3 enablers becomes 2; with 0 enablers it becomes -1.
            if (selectedEnabler >= numEnablers)
            {
                selectedEnabler = numEnablers - 1;
            }
        }

        /// <summary>
        /// Raised by IPHelper, possibly off the UI thread, and queued onto it like
        /// MyController_OnEnablerChecked. Both flags are set together from GetConnected, then the
        /// output and buttons are refreshed.
        /// </summary>
        private void IPHelper_OnStatusChanged()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(IPHelper_OnStatusChanged));
                return;
            }
            if (IPHelper.GetConnected())
            {
                isNetworkOn = true;
                isConnected = true;
                labelStatusText.Text = ims.GetTextString("FormNetworkHC.ConnectionEstablished");
            }
            else
            {
                labelStatusText.Text = ims.GetTextString("FormNetworkHC.NoConnection");
                isNetworkOn = false;
                isConnected = false;
            }

            LoadIPConfOutput();
            FixButtons();
        }

        // Load the current network configuration output
        public void LoadIPConfOutput()
        {
            // The list is cleared first, so an exception leaves it empty or partly filled. A null
            // Output makes StringReader throw ArgumentNullException, which is logged below.
            ipconfigOutput.Items.Clear();

            try
            {
                using (StringReader reader = new StringReader(MyController.Output))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // ReadLine already removes line terminators, so i normally equals the line
                        // length. Empty lines give i = 0 and are not added.
                        int i = line.IndexOfAny(new char[] { '\n', '\r' });
                        if (i < 0) i = line.Length;
                        if (i > 0) ipconfigOutput.Items.Add(line.Substring(0, i));
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogEvent(EventSeverity.Error, EventCategory.ControlFlow, e.Message);
            }
        }

        private void OnClickEvent(int rownum)
        {
            // Records the clicked row so the test and more-info buttons act on it.
            selectedEnabler = rownum;
            smoothScrollBox1.ShowSelectedRow = true;
        }

        private void OnScrollEvent(int rownum)
        {
            // Takes the scroll box's selected row rather than the rownum argument.
            selectedEnabler = smoothScrollBox1.SelectedRow;
        }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // The save button carries the Done label and hands control to the controller.
            MyController.Continue();
        }

        private void btnMoreInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (selectedEnabler < 0)
                {
                    logger.LogDebug("MoreInformation_Click  clicked the button without a selected enabler.");
                    return;
                }

                // Find the selected enabler config.
                NetworkHealthCheckHelper.NetworkHealthCheckDefinition defn = (NetworkHealthCheckHelper.NetworkHealthCheckDefinition)(MyController.KnownNetworkEnablers.GetValue(selectedEnabler));

                // Navigate to the proper page.
                if (defn.KeyPath.StartsWith("NetworkOrderHC")) // SPECIAL CASE! Use the key path for Network Order Entry
                {
                    // The KeyPath check runs first, so it wins even when KeyName contains "kiosk".
                    // For example, "NetworkOrderHC.Orders" jumps to "Orders"; a KeyPath without a
                    // dot jumps nowhere.
                    string[] nav = defn.KeyPath.Split('.');
                    if (nav.Length > 1)
                    {
                        MyController.JumpToConfig(nav[1]);
                    }
                }
                else if (defn.KeyName.ToLower().Contains("kiosk")) // SPECIAL CASE! Use old field for Name
                {
                    // Kiosk enablers always go to the "kiosk" page, whatever suffix their KeyName
                    // carries.
                    MyController.JumpToConfig("kiosk");
                }
                else
                {
                    MyController.JumpToConfig(defn.KeyName);
                }
            }
            catch (Exception ex)
            {
                logger.LogErr("MoreInformation_Click Caught exception {0}", ex.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when present, then lets the base form
            // dispose its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the designer layout and wires the scroll box click and scroll events and the
        /// three button clicks. Each SetChildIndex(control, 0) moves that control to the front, so
        /// the last one called ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.NetworkHCDeviceLabel = new TransparentLabel();
            this.NetworkHCDeviceStatusLabel = new TransparentLabel();
            this.smoothScrollBox1 = new SmoothScrollBox();
            this.ipconfigOutput = new ListBox();
            this.NetworkHCDateCheckedLabel = new TransparentLabel();
            this.btnTestSelected = new ImageButton();
            this.btnTestAll = new ImageButton();
            this.btnMoreInfo = new ImageButton();
            this.imageBox1 = new ImageBox();
            this.labelStatusText = new TransparentLabel();
            this.NetworkCheckLabel = new TransparentLabel();
            this.NetworkStatusLabel = new TransparentLabel();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "FormNetworkHealthChecks.Title";
            this.lblTitle.TextColorKey = " ";
            this.lblTitle.TextDatabaseKey = "FormNetworkHealthChecks.Title";
            // 
            // lblSave
            // 
            this.lblSave.DatabaseKey = "CommonForm.Button.Done";
            this.lblSave.TextDatabaseKey = "CommonForm.Button.Done";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(811, 703);
            // 
            // lblCancel
            // 
            this.lblCancel.Location = new Point(756, 723);
            // 
            // NetworkHCDeviceLabel
            // 
            this.NetworkHCDeviceLabel.DatabaseKey = "FormNetworkHC.lbNetworkDevice";
            this.NetworkHCDeviceLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.NetworkHCDeviceLabel.FontCategory = default(TextCategory);
            this.NetworkHCDeviceLabel.ForeColor = Color.FromArgb(72, 72, 72);
            this.NetworkHCDeviceLabel.IdentifierForControl = null;
            this.NetworkHCDeviceLabel.Location = new Point(33, 268);
            this.NetworkHCDeviceLabel.Name = "NetworkHCDeviceLabel";
            this.NetworkHCDeviceLabel.Size = new Size(198, 44);
            this.NetworkHCDeviceLabel.StaticContentControl = true;
            this.NetworkHCDeviceLabel.TabIndex = 388;
            this.NetworkHCDeviceLabel.Text = "label";
            this.NetworkHCDeviceLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NetworkHCDeviceLabel.TextAlignLocked = false;
            this.NetworkHCDeviceLabel.TextColorKey = null;
            this.NetworkHCDeviceLabel.TextDatabaseKey = "FormNetworkHC.lbNetworkDevice";
            this.NetworkHCDeviceLabel.TextFontCategory = default(TextCategory);
            this.NetworkHCDeviceLabel.TextMargin = 0;
            this.NetworkHCDeviceLabel.TextOpacity = 255;
            this.NetworkHCDeviceLabel.TextTrimming = StringTrimming.Word;
            this.NetworkHCDeviceLabel.TextUseParentText = true;
            this.NetworkHCDeviceLabel.Trimming = StringTrimming.Word;
            // 
            // NetworkHCDeviceStatusLabel
            // 
            this.NetworkHCDeviceStatusLabel.DatabaseKey = "FormNetworkHC.lbDeviceStatus";
            this.NetworkHCDeviceStatusLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.NetworkHCDeviceStatusLabel.FontCategory = default(TextCategory);
            this.NetworkHCDeviceStatusLabel.ForeColor = Color.FromArgb(72, 72, 72);
            this.NetworkHCDeviceStatusLabel.IdentifierForControl = null;
            this.NetworkHCDeviceStatusLabel.Location = new Point(303, 268);
            this.NetworkHCDeviceStatusLabel.Name = "NetworkHCDeviceStatusLabel";
            this.NetworkHCDeviceStatusLabel.Size = new Size(192, 44);
            this.NetworkHCDeviceStatusLabel.StaticContentControl = true;
            this.NetworkHCDeviceStatusLabel.TabIndex = 414;
            this.NetworkHCDeviceStatusLabel.Text = "label";
            this.NetworkHCDeviceStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NetworkHCDeviceStatusLabel.TextAlignLocked = false;
            this.NetworkHCDeviceStatusLabel.TextColorKey = null;
            this.NetworkHCDeviceStatusLabel.TextDatabaseKey = "FormNetworkHC.lbDeviceStatus";
            this.NetworkHCDeviceStatusLabel.TextFontCategory = default(TextCategory);
            this.NetworkHCDeviceStatusLabel.TextMargin = 0;
            this.NetworkHCDeviceStatusLabel.TextOpacity = 255;
            this.NetworkHCDeviceStatusLabel.TextTrimming = StringTrimming.Word;
            this.NetworkHCDeviceStatusLabel.TextUseParentText = true;
            this.NetworkHCDeviceStatusLabel.Trimming = StringTrimming.Word;
            // 
            // smoothScrollBox1
            // 
            this.smoothScrollBox1.AllowDeselection = true;
            this.smoothScrollBox1.AllowScrollWrap = false;
            this.smoothScrollBox1.AllowSlideScrolling = false;
            this.smoothScrollBox1.BackgroundImageKey = "FormOrderEntry.orderSummaryScrollbox";
            this.smoothScrollBox1.BorderAroundScrollList = 1;
            this.smoothScrollBox1.BorderBetweenControls = 10;
            this.smoothScrollBox1.BorderBetweenRows = 3;
            this.smoothScrollBox1.BorderSize = 1;
            this.smoothScrollBox1.DownButtonImageKey = "CommonForm.btnScrollDown";
            this.smoothScrollBox1.EnhanceSlideScrollingControl = 0;
            this.smoothScrollBox1.HideScrollBar = false;
            this.smoothScrollBox1.HorizontalBuffer = 10;
            this.smoothScrollBox1.ImageKeyBackground = "FormOrderEntry.orderSummaryScrollbox";
            this.smoothScrollBox1.ImageKeyDivider = "FormOrderSettings.ScrollboxLine";
            this.smoothScrollBox1.ImageKeyDownButton = "CommonForm.btnScrollDown";
            this.smoothScrollBox1.ImageKeyScrollBar = "FormLargeImageSet.Scrollbar";
            this.smoothScrollBox1.ImageKeyScrollKnob = "CommonForm.btnScrollTracker";
            this.smoothScrollBox1.ImageKeySelectionBox = "FormManageFilmProcessorLog.DisplayFieldCyan";
            this.smoothScrollBox1.ImageKeyUpButton = "CommonForm.btnScrollUp";
            this.smoothScrollBox1.LeftMargin = 0;
            this.smoothScrollBox1.Location = new Point(24, 315);
            this.smoothScrollBox1.Name = "smoothScrollBox1";
            this.smoothScrollBox1.NumberOfSelectedRow = -1;
            this.smoothScrollBox1.PauseLayoutRedrawing = false;
            this.smoothScrollBox1.PauseUpdating = false;
            this.smoothScrollBox1.ScrollBarAppearance = default(ScrollBarType);
            this.smoothScrollBox1.ScrollBarImageKey = "FormLargeImageSet.Scrollbar";
            this.smoothScrollBox1.ScrollingAmount = 1;
            this.smoothScrollBox1.ScrollingAppearance = default(ScrollBarType);
            this.smoothScrollBox1.ScrollingDirection = ScrollDirection.Vertical;
            this.smoothScrollBox1.ScrollingSpeed = 0;
            this.smoothScrollBox1.ScrollingSteps = 5;
            this.smoothScrollBox1.ScrollKnobImageKey = "CommonForm.btnScrollTracker";
            this.smoothScrollBox1.SelectedRow = -1;
            this.smoothScrollBox1.SelectionAlwaysVisible = true;
            this.smoothScrollBox1.ShowSelectedRow = false;
            this.smoothScrollBox1.Size = new Size(808, 405);
            this.smoothScrollBox1.TabIndex = 417;
            this.smoothScrollBox1.TopMargin = 0;
            this.smoothScrollBox1.TopRowAlwaysSelected = false;
            this.smoothScrollBox1.UpButtonImageKey = "CommonForm.btnScrollUp";
            this.smoothScrollBox1.UseDeselection = true;
            this.smoothScrollBox1.UseDividers = false;
            this.smoothScrollBox1.UseScrollWrap = false;
            this.smoothScrollBox1.UseSelectedRow = false;
            this.smoothScrollBox1.UseSelectionAlwaysVisible = true;
            this.smoothScrollBox1.UseSlideScrolling = false;
            this.smoothScrollBox1.UseTopRowAlwaysSelected = false;
            this.smoothScrollBox1.UseVerticalDivider = false;
            this.smoothScrollBox1.VerticalBuffer = 3;
            this.smoothScrollBox1.VerticalDividerImageKey = "FormOrderSettings.ScrollboxLine";
            this.smoothScrollBox1.ClickEvent += new ClickEventHandler(this.OnClickEvent);
            this.smoothScrollBox1.ScrollEvent += new Velneto.RetailPlatform.Gui.WinForm.ScrollEventHandler(this.OnScrollEvent);
            // 
            // ipconfigOutput
            // 
            this.ipconfigOutput.BackColor = Color.FromArgb(64, 64, 64);
            this.ipconfigOutput.BorderStyle = BorderStyle.None;
            this.ipconfigOutput.Font = new Font("Courier New", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ipconfigOutput.ForeColor = SystemColors.Window;
            this.ipconfigOutput.HorizontalScrollbar = true;
            this.ipconfigOutput.ItemHeight = 16;
            this.ipconfigOutput.Location = new Point(24, 81);
            this.ipconfigOutput.Name = "ipconfigOutput";
            this.ipconfigOutput.SelectionMode = SelectionMode.None;
            this.ipconfigOutput.Size = new Size(633, 176);
            this.ipconfigOutput.TabIndex = 418;
            this.ipconfigOutput.TabStop = false;
            // 
            // NetworkHCDateCheckedLabel
            // 
            this.NetworkHCDateCheckedLabel.DatabaseKey = "FormNetworkHC.lbDeviceLastChecked";
            this.NetworkHCDateCheckedLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.NetworkHCDateCheckedLabel.FontCategory = default(TextCategory);
            this.NetworkHCDateCheckedLabel.ForeColor = Color.FromArgb(72, 72, 72);
            this.NetworkHCDateCheckedLabel.IdentifierForControl = null;
            this.NetworkHCDateCheckedLabel.Location = new Point(610, 268);
            this.NetworkHCDateCheckedLabel.Name = "NetworkHCDateCheckedLabel";
            this.NetworkHCDateCheckedLabel.Size = new Size(207, 44);
            this.NetworkHCDateCheckedLabel.StaticContentControl = true;
            this.NetworkHCDateCheckedLabel.TabIndex = 424;
            this.NetworkHCDateCheckedLabel.Text = "label";
            this.NetworkHCDateCheckedLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NetworkHCDateCheckedLabel.TextAlignLocked = false;
            this.NetworkHCDateCheckedLabel.TextColorKey = null;
            this.NetworkHCDateCheckedLabel.TextDatabaseKey = "FormNetworkHC.lbDeviceLastChecked";
            this.NetworkHCDateCheckedLabel.TextFontCategory = default(TextCategory);
            this.NetworkHCDateCheckedLabel.TextMargin = 0;
            this.NetworkHCDateCheckedLabel.TextOpacity = 255;
            this.NetworkHCDateCheckedLabel.TextTrimming = StringTrimming.Word;
            this.NetworkHCDateCheckedLabel.TextUseParentText = true;
            this.NetworkHCDateCheckedLabel.Trimming = StringTrimming.Word;
            // 
            // btnTestSelected
            // 
            this.btnTestSelected.DatabaseKey = "Setup.Common.btnButton";
            this.btnTestSelected.FontCategory = TextCategory.FontButtonText;
            this.btnTestSelected.Hilighted = false;
            this.btnTestSelected.IdentifierForControl = null;
            this.btnTestSelected.Location = new Point(862, 315);
            this.btnTestSelected.Name = "btnTestSelected";
            this.btnTestSelected.Size = new Size(139, 56);
            this.btnTestSelected.StaticContentControl = true;
            this.btnTestSelected.TabIndex = 425;
            this.btnTestSelected.Text = null;
            this.btnTestSelected.TextAlignLocked = false;
            this.btnTestSelected.TextColorKey = null;
            this.btnTestSelected.TextDatabaseKey = "FormNetworkHC.btnTestSelected";
            this.btnTestSelected.TextFontCategory = TextCategory.FontButtonText;
            this.btnTestSelected.TextMargin = 0;
            this.btnTestSelected.TextOpacity = 255;
            this.btnTestSelected.TextTrimming = StringTrimming.Word;
            this.btnTestSelected.TextUseParentText = false;
            this.btnTestSelected.Trimming = StringTrimming.Word;
            this.btnTestSelected.Click += new EventHandler(this.btnTestSelected_Click);
            // 
            // btnTestAll
            // 
            this.btnTestAll.DatabaseKey = "Setup.Common.btnButton";
            this.btnTestAll.FontCategory = TextCategory.FontButtonText;
            this.btnTestAll.Hilighted = false;
            this.btnTestAll.IdentifierForControl = null;
            this.btnTestAll.Location = new Point(862, 391);
            this.btnTestAll.Name = "btnTestAll";
            this.btnTestAll.Size = new Size(139, 56);
            this.btnTestAll.StaticContentControl = true;
            this.btnTestAll.TabIndex = 426;
            this.btnTestAll.Text = null;
            this.btnTestAll.TextAlignLocked = false;
            this.btnTestAll.TextColorKey = null;
            this.btnTestAll.TextDatabaseKey = "FormNetworkHC.btnTestAll";
            this.btnTestAll.TextFontCategory = TextCategory.FontButtonText;
            this.btnTestAll.TextMargin = 0;
            this.btnTestAll.TextOpacity = 255;
            this.btnTestAll.TextTrimming = StringTrimming.Word;
            this.btnTestAll.TextUseParentText = false;
            this.btnTestAll.Trimming = StringTrimming.Word;
            this.btnTestAll.Click += new EventHandler(this.btnTestAll_Click);
            // 
            // btnMoreInfo
            // 
            this.btnMoreInfo.DatabaseKey = "Setup.Common.btnButton";
            this.btnMoreInfo.Font = new Font("Microsoft Sans Serif", 6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnMoreInfo.FontCategory = TextCategory.FontButtonText;
            this.btnMoreInfo.Hilighted = false;
            this.btnMoreInfo.IdentifierForControl = null;
            this.btnMoreInfo.Location = new Point(862, 469);
            this.btnMoreInfo.Name = "btnMoreInfo";
            this.btnMoreInfo.Size = new Size(139, 56);
            this.btnMoreInfo.StaticContentControl = true;
            this.btnMoreInfo.TabIndex = 427;
            this.btnMoreInfo.Text = null;
            this.btnMoreInfo.TextAlignLocked = false;
            this.btnMoreInfo.TextColorKey = null;
            this.btnMoreInfo.TextDatabaseKey = "FormNetworkHC.btnMoreInformation";
            this.btnMoreInfo.TextFontCategory = TextCategory.FontButtonText;
            this.btnMoreInfo.TextMargin = 0;
            this.btnMoreInfo.TextOpacity = 255;
            this.btnMoreInfo.TextTrimming = StringTrimming.Word;
            this.btnMoreInfo.TextUseParentText = false;
            this.btnMoreInfo.Trimming = StringTrimming.Word;
            this.btnMoreInfo.Click += new EventHandler(this.btnMoreInfo_Click);
            // 
            // imageBox1
            // 
            this.imageBox1.DatabaseKey = "FormDevHealthChecks.InstructionBox";
            this.imageBox1.Location = new Point(668, 81);
            this.imageBox1.Name = "imageBox1";
            this.imageBox1.Size = new Size(333, 166);
            this.imageBox1.TabIndex = 428;
            // 
            // labelStatusText
            // 
            this.labelStatusText.DatabaseKey = "";
            this.labelStatusText.Font = new Font("Arial", 10F);
            this.labelStatusText.FontCategory = TextCategory.FontFormHealthChecks;
            this.labelStatusText.ForeColor = Color.Black;
            this.labelStatusText.IdentifierForControl = null;
            this.labelStatusText.Location = new Point(680, 87);
            this.labelStatusText.Name = "labelStatusText";
            this.labelStatusText.Size = new Size(306, 148);
            this.labelStatusText.StaticContentControl = true;
            this.labelStatusText.TabIndex = 429;
            this.labelStatusText.Text = "status";
            this.labelStatusText.TextAlignLocked = false;
            this.labelStatusText.TextColorKey = "FormHealthChecks.SysCheckText";
            this.labelStatusText.TextDatabaseKey = "";
            this.labelStatusText.TextFontCategory = TextCategory.FontFormHealthChecks;
            this.labelStatusText.TextMargin = 0;
            this.labelStatusText.TextOpacity = 255;
            this.labelStatusText.TextTrimming = StringTrimming.Word;
            this.labelStatusText.TextUseParentText = true;
            this.labelStatusText.Trimming = StringTrimming.Word;
            // 
            // NetworkCheckLabel
            // 
            this.NetworkCheckLabel.DatabaseKey = "FormNetworkHC.lbNetworkCheck";
            this.NetworkCheckLabel.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.NetworkCheckLabel.FontCategory = default(TextCategory);
            this.NetworkCheckLabel.ForeColor = Color.FromArgb(72, 72, 72);
            this.NetworkCheckLabel.IdentifierForControl = null;
            this.NetworkCheckLabel.Location = new Point(24, 58);
            this.NetworkCheckLabel.Name = "NetworkCheckLabel";
            this.NetworkCheckLabel.Size = new Size(260, 20);
            this.NetworkCheckLabel.StaticContentControl = true;
            this.NetworkCheckLabel.TabIndex = 430;
            this.NetworkCheckLabel.Text = "label";
            this.NetworkCheckLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NetworkCheckLabel.TextAlignLocked = false;
            this.NetworkCheckLabel.TextColorKey = null;
            this.NetworkCheckLabel.TextDatabaseKey = "FormNetworkHC.lbNetworkCheck";
            this.NetworkCheckLabel.TextFontCategory = default(TextCategory);
            this.NetworkCheckLabel.TextMargin = 0;
            this.NetworkCheckLabel.TextOpacity = 255;
            this.NetworkCheckLabel.TextTrimming = StringTrimming.Word;
            this.NetworkCheckLabel.TextUseParentText = true;
            this.NetworkCheckLabel.Trimming = StringTrimming.Word;
            // 
            // NetworkStatusLabel
            // 
            this.NetworkStatusLabel.DatabaseKey = "FormNetworkHC.lbNetworkStatus";
            this.NetworkStatusLabel.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.NetworkStatusLabel.FontCategory = default(TextCategory);
            this.NetworkStatusLabel.ForeColor = Color.FromArgb(72, 72, 72);
            this.NetworkStatusLabel.IdentifierForControl = null;
            this.NetworkStatusLabel.Location = new Point(665, 53);
            this.NetworkStatusLabel.Name = "NetworkStatusLabel";
            this.NetworkStatusLabel.Size = new Size(255, 20);
            this.NetworkStatusLabel.StaticContentControl = true;
            this.NetworkStatusLabel.TabIndex = 431;
            this.NetworkStatusLabel.Text = "label";
            this.NetworkStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NetworkStatusLabel.TextAlignLocked = false;
            this.NetworkStatusLabel.TextColorKey = null;
            this.NetworkStatusLabel.TextDatabaseKey = "FormNetworkHC.lbNetworkStatus";
            this.NetworkStatusLabel.TextFontCategory = default(TextCategory);
            this.NetworkStatusLabel.TextMargin = 0;
            this.NetworkStatusLabel.TextOpacity = 255;
            this.NetworkStatusLabel.TextTrimming = StringTrimming.Word;
            this.NetworkStatusLabel.TextUseParentText = true;
            this.NetworkStatusLabel.Trimming = StringTrimming.Word;
            // 
            // FormNetworkHealthChecks
            // 
            this.ClientSize = new Size(1024, 768);
            this.Controls.Add(this.NetworkStatusLabel);
            this.Controls.Add(this.NetworkCheckLabel);
            this.Controls.Add(this.labelStatusText);
            this.Controls.Add(this.imageBox1);
            this.Controls.Add(this.btnMoreInfo);
            this.Controls.Add(this.btnTestAll);
            this.Controls.Add(this.btnTestSelected);
            this.Controls.Add(this.NetworkHCDateCheckedLabel);
            this.Controls.Add(this.ipconfigOutput);
            this.Controls.Add(this.smoothScrollBox1);
            this.Controls.Add(this.NetworkHCDeviceStatusLabel);
            this.Controls.Add(this.NetworkHCDeviceLabel);
            this.Name = "FormNetworkHealthChecks";
            this.Controls.SetChildIndex(this.NetworkHCDeviceLabel, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.NetworkHCDeviceStatusLabel, 0);
            this.Controls.SetChildIndex(this.smoothScrollBox1, 0);
            this.Controls.SetChildIndex(this.ipconfigOutput, 0);
            this.Controls.SetChildIndex(this.NetworkHCDateCheckedLabel, 0);
            this.Controls.SetChildIndex(this.btnTestSelected, 0);
            this.Controls.SetChildIndex(this.btnTestAll, 0);
            this.Controls.SetChildIndex(this.btnMoreInfo, 0);
            this.Controls.SetChildIndex(this.imageBox1, 0);
            this.Controls.SetChildIndex(this.labelStatusText, 0);
            this.Controls.SetChildIndex(this.NetworkCheckLabel, 0);
            this.Controls.SetChildIndex(this.NetworkStatusLabel, 0);
            this.ResumeLayout(false);
        }
    }
}
