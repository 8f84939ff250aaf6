/*
 * The form collects a store name and store ID, passes them to a controller that implements
 * IAutoLicenseController, and starts auto licensing through it. When the view is activated, the
 * controller's entry step runs first, then the current values are read into the text boxes and
 * kept as saved copies. Each edit goes through areTextFieldsReady, which turns the Save and
 * auto-license buttons on or off by comparing the fields with the saved copies. Save and auto
 * license first write the fields back to the controller and then call it. The _dataChanged flag
 * decides whether Previous and Start Over ask for confirmation. With no controller in debug mode,
 * a fixed-value MyDummyController stands in.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.Admin;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin.RBMSetup
{
    /// <summary>
    /// Form of RBM Auto License
    /// </summary>
    public class FormRBMAutoLicense : FormSetupBase, IKioskViewTransition
    {
        #region Nested interface

        /// <summary>
        /// Some operations for AutoLicense
        /// </summary>
        public interface IAutoLicenseController
        {
            /// <summary>
            /// Enter form
            /// </summary>
            void EnteringForm();

            /// <summary>
            /// Check if should show form
            /// </summary>
            /// <returns></returns>
            ViewChange ShouldShowForm();

            /// <summary>
            /// Store name
            /// </summary>
            string StoreName { get; set; }

            /// <summary>
            /// Store ID
            /// </summary>
            string StoreID { get; set; }

            /// <summary>
            /// Execute Auto License
            /// </summary>
            /// <returns></returns>
            bool AutoLicense();

            /// <summary>
            /// Cancel button clicked
            /// </summary>
            void CancelButtonClicked();

            /// <summary>
            /// Save button clicked
            /// </summary>
            void SaveButtonClicked();

            /// <summary>
            /// Check if is autoLicense mode.
            /// </summary>
            /// <returns></returns>
            bool isAutoLicenseMode();
        }

        /// <summary>
        /// MyDummyController
        /// </summary>
        public class MyDummyController : KioskFormController, FormRBMAutoLicense.IAutoLicenseController
        {
            /// <summary>
            /// MyController creates this with a null navigator.
            /// </summary>
            public MyDummyController(Navigator navigator)
                : base(navigator)
            {
            }

            #region IAutoLicenseController Members

            public void EnteringForm()
            {
            }

            public ViewChange ShouldShowForm()
            {
                // InitializeKioskFormView returns this value unchanged.
                return ViewChange.None;
            }

            public string StoreName
            {
                get
                {
                    // Both getters return non-empty text, so in debug mode areTextFieldsReady
                    // enables the auto-license button as soon as the form loads.
                    return "Store Name";
                }
                // The setter discards the value, so the next loadData shows the fixed strings
                // again.
                set
                {
                }
            }

            public string StoreID
            {
                get
                {
                    return "Store ID";
                }
                set
                {
                }
            }

            public bool AutoLicense()
            {
                // Returning true sends a click down the success path: the OK dialog, then
                // SaveButtonClicked.
                return true;
            }

            public void CancelButtonClicked()
            {
                // This navigates back through the KioskFormController base.
                base.HandlePrevious();
            }

            public void SaveButtonClicked()
            {
            }

            public bool isAutoLicenseMode()
            {
                // Returning false makes KioskViewActivated take the editable branch.
                return false;
            }
            #endregion
        }

        #endregion
        #region Local data
        /// <summary>
        /// Nothing in this class assigns it, so Dispose finds it null unless something else does.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _registered_Label;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _registered_Data_Label;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _bannerName_Label;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _storeId_Label;

        private Velneto.RetailPlatform.Gui.WinForm.ImageBox _registerGroup_imgBox;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton _autoLicense_Button;
        private System.Windows.Forms.TextBox _storeId_Data;
        private System.Windows.Forms.TextBox _storeName_Data;
        /// <summary>
        /// These hold the values last read from or written to the controller. areTextFieldsReady
        /// compares the text boxes against them to decide whether Save is enabled.
        /// </summary>
        private string _storeNameSaved = null;
        private string _storeIdSaved = null;
        private LoggingHelper _logger;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox txtEditBoxImage_storeName;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox txtEditBoxImage_storeID;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox txtBoxImage_Instructions;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox sidePanelBase;
        /// <summary>
        /// MyController creates this on first use and reuses it afterwards.
        /// </summary>
        private MyDummyController _dummy = null;
        //Some data might has been changed.
        private bool _dataChanged = false;
        #endregion

        #region Constructor & Disposal
        /// <summary>
        /// Constructor with parameter
        /// </summary>
        /// <param name="viewSettings"></param>
        public FormRBMAutoLicense(ViewSettings viewSettings)
            : base(viewSettings)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            this._logger = new LoggingHelper("FormRemoteManagementSetup");
            this._storeName_Data.Focus();
        }

        /// <summary>
        /// Dispose method to clean up
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Other objects are released only on an explicit Dispose, not from a finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._registered_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this._bannerName_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this._autoLicense_Button = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this._storeName_Data = new System.Windows.Forms.TextBox();
            this._registered_Data_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this._storeId_Data = new System.Windows.Forms.TextBox();
            this._storeId_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this._registerGroup_imgBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.txtEditBoxImage_storeName = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.txtEditBoxImage_storeID = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.txtBoxImage_Instructions = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.sidePanelBase = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.DatabaseKey = "Setup.FormRBMAutoLicense";
            this.lblTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(19, 26);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(982, 18);
            this.lblTitle.TextDatabaseKey = "Setup.FormRBMAutoLicense";
            // 
            // rule
            // 
            this.rule.Name = "rule";
            // 
            // _registered_Label
            // 
            this._registered_Label.DatabaseKey = "Common.Instructions";
            this._registered_Label.Font = new System.Drawing.Font("Arial", 10F);
            this._registered_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Caption;
            this._registered_Label.ForeColor = System.Drawing.Color.White;
            this._registered_Label.Location = new System.Drawing.Point(674, 73);
            this._registered_Label.Name = "_registered_Label";
            this._registered_Label.Size = new System.Drawing.Size(331, 24);
            this._registered_Label.TabIndex = 209;
            this._registered_Label.Text = "transparentLabel1";
            this._registered_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this._registered_Label.TextAlignLocked = false;
            this._registered_Label.TextColorKey = null;
            this._registered_Label.TextDatabaseKey = "Common.Instructions";
            this._registered_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Caption;
            this._registered_Label.TextMargin = 0;
            this._registered_Label.TextOpacity = 255;
            this._registered_Label.TextTrimming = System.Drawing.StringTrimming.Word;
            this._registered_Label.TextUseParentText = true;
            this._registered_Label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _bannerName_Label
            // 
            this._bannerName_Label.DatabaseKey = "FormAutoLicenseSetup.BannerNameLbl";
            this._bannerName_Label.Font = new System.Drawing.Font("Arial", 10F);
            this._bannerName_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Caption;
            this._bannerName_Label.ForeColor = System.Drawing.Color.White;
            this._bannerName_Label.Location = new System.Drawing.Point(71, 76);
            this._bannerName_Label.Name = "_bannerName_Label";
            this._bannerName_Label.Size = new System.Drawing.Size(250, 24);
            this._bannerName_Label.TabIndex = 202;
            this._bannerName_Label.Text = "transparentLabel5";
            this._bannerName_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this._bannerName_Label.TextAlignLocked = false;
            this._bannerName_Label.TextColorKey = null;
            this._bannerName_Label.TextDatabaseKey = "FormAutoLicenseSetup.BannerNameLbl";
            this._bannerName_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Caption;
            this._bannerName_Label.TextMargin = 0;
            this._bannerName_Label.TextOpacity = 255;
            this._bannerName_Label.TextTrimming = System.Drawing.StringTrimming.Word;
            this._bannerName_Label.TextUseParentText = true;
            this._bannerName_Label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _autoLicense_Button
            // 
            this._autoLicense_Button.DatabaseKey = "Setup.Common.btnButton";
            this._autoLicense_Button.Enabled = false;
            this._autoLicense_Button.FontCategory = Velneto.RetailPlatform.Media.TextCategory.MajorPushButton;
            this._autoLicense_Button.Hilighted = false;
            this._autoLicense_Button.IdentifierForControl = null;
            this._autoLicense_Button.Location = new System.Drawing.Point(381, 81);
            this._autoLicense_Button.Name = "_autoLicense_Button";
            this._autoLicense_Button.Size = new System.Drawing.Size(139, 56);
            this._autoLicense_Button.StaticContentControl = true;
            this._autoLicense_Button.TabIndex = 208;
            this._autoLicense_Button.TabStop = false;
            this._autoLicense_Button.Text = null;
            this._autoLicense_Button.TextAlignLocked = false;
            this._autoLicense_Button.TextColorKey = null;
            this._autoLicense_Button.TextDatabaseKey = "FormRemoteManagementSetup.AutoLicenseLabel";
            this._autoLicense_Button.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.MajorPushButton;
            this._autoLicense_Button.TextMargin = 0;
            this._autoLicense_Button.TextOpacity = 255;
            this._autoLicense_Button.TextTrimming = System.Drawing.StringTrimming.Word;
            this._autoLicense_Button.TextUseParentText = false;
            this._autoLicense_Button.Trimming = System.Drawing.StringTrimming.Word;
            this._autoLicense_Button.Click += new System.EventHandler(this._autoLicense_Button_Click);
            // 
            // _storeName_Data
            // 
            this._storeName_Data.AutoSize = false;
            this._storeName_Data.BackColor = System.Drawing.Color.Black;
            this._storeName_Data.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._storeName_Data.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this._storeName_Data.ForeColor = System.Drawing.Color.White;
            this._storeName_Data.Location = new System.Drawing.Point(71, 110);
            this._storeName_Data.MaxLength = 40;
            this._storeName_Data.Name = "_storeName_Data";
            this._storeName_Data.Size = new System.Drawing.Size(250, 24);
            this._storeName_Data.TabIndex = 1;
            this._storeName_Data.Text = "";
            this._storeName_Data.TextChanged += new System.EventHandler(this._bannerName_Data_TextChanged);
            // 
            // _registered_Data_Label
            // 
            this._registered_Data_Label.DatabaseKey = "FormRBMAutoLicense.instructions";
            this._registered_Data_Label.Font = new System.Drawing.Font("Arial", 10F);
            this._registered_Data_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonLabel;
            this._registered_Data_Label.ForeColor = System.Drawing.Color.Black;
            this._registered_Data_Label.Location = new System.Drawing.Point(686, 115);
            this._registered_Data_Label.Name = "_registered_Data_Label";
            this._registered_Data_Label.Size = new System.Drawing.Size(306, 196);
            this._registered_Data_Label.TabIndex = 199;
            this._registered_Data_Label.Text = "-";
            this._registered_Data_Label.TextAlignLocked = false;
            this._registered_Data_Label.TextColorKey = null;
            this._registered_Data_Label.TextDatabaseKey = "FormRBMAutoLicense.instructions";
            this._registered_Data_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonLabel;
            this._registered_Data_Label.TextMargin = 0;
            this._registered_Data_Label.TextOpacity = 255;
            this._registered_Data_Label.TextTrimming = System.Drawing.StringTrimming.Word;
            this._registered_Data_Label.TextUseParentText = true;
            this._registered_Data_Label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _storeId_Data
            // 
            this._storeId_Data.AutoSize = false;
            this._storeId_Data.BackColor = System.Drawing.Color.Black;
            this._storeId_Data.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._storeId_Data.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this._storeId_Data.ForeColor = System.Drawing.Color.White;
            this._storeId_Data.Location = new System.Drawing.Point(71, 179);
            this._storeId_Data.MaxLength = 20;
            this._storeId_Data.Name = "_storeId_Data";
            this._storeId_Data.Size = new System.Drawing.Size(250, 24);
            this._storeId_Data.TabIndex = 211;
            this._storeId_Data.Text = "";
            this._storeId_Data.TextChanged += new System.EventHandler(this._storeId_Data_TextChanged);
            // 
            // _storeId_Label
            // 
            this._storeId_Label.DatabaseKey = "FormAutoLicenseSetup.StoreIDLbl";
            this._storeId_Label.Font = new System.Drawing.Font("Arial", 10F);
            this._storeId_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Caption;
            this._storeId_Label.ForeColor = System.Drawing.Color.White;
            this._storeId_Label.Location = new System.Drawing.Point(71, 145);
            this._storeId_Label.Name = "_storeId_Label";
            this._storeId_Label.Size = new System.Drawing.Size(250, 24);
            this._storeId_Label.TabIndex = 213;
            this._storeId_Label.Text = "transparentLabel5";
            this._storeId_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this._storeId_Label.TextAlignLocked = false;
            this._storeId_Label.TextColorKey = null;
            this._storeId_Label.TextDatabaseKey = "FormAutoLicenseSetup.StoreIDLbl";
            this._storeId_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Caption;
            this._storeId_Label.TextMargin = 0;
            this._storeId_Label.TextOpacity = 255;
            this._storeId_Label.TextTrimming = System.Drawing.StringTrimming.Word;
            this._storeId_Label.TextUseParentText = true;
            this._storeId_Label.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // _registerGroup_imgBox
            // 
            this._registerGroup_imgBox.DatabaseKey = "FormRBMAutoLicense.imgBox";
            this._registerGroup_imgBox.Location = new System.Drawing.Point(41, 68);
            this._registerGroup_imgBox.Name = "_registerGroup_imgBox";
            this._registerGroup_imgBox.Size = new System.Drawing.Size(487, 152);
            this._registerGroup_imgBox.TabIndex = 214;
            this._registerGroup_imgBox.TabStop = false;
            // 
            // txtEditBoxImage_storeName
            // 
            this.txtEditBoxImage_storeName.DatabaseKey = "FormRBMAutoLicense.txtEditBoxImage";
            this.txtEditBoxImage_storeName.Location = new System.Drawing.Point(61, 106);
            this.txtEditBoxImage_storeName.Name = "txtEditBoxImage_storeName";
            this.txtEditBoxImage_storeName.Size = new System.Drawing.Size(271, 29);
            this.txtEditBoxImage_storeName.TabIndex = 215;
            this.txtEditBoxImage_storeName.TabStop = false;
            // 
            // txtEditBoxImage_storeID
            // 
            this.txtEditBoxImage_storeID.DatabaseKey = "FormRBMAutoLicense.txtEditBoxImage";
            this.txtEditBoxImage_storeID.Location = new System.Drawing.Point(61, 176);
            this.txtEditBoxImage_storeID.Name = "txtEditBoxImage_storeID";
            this.txtEditBoxImage_storeID.Size = new System.Drawing.Size(271, 29);
            this.txtEditBoxImage_storeID.TabIndex = 216;
            this.txtEditBoxImage_storeID.TabStop = false;
            // 
            // txtBoxImage_Instructions
            // 
            this.txtBoxImage_Instructions.DatabaseKey = "FormRBMAutoLicense.txtInstructionBox";
            this.txtBoxImage_Instructions.Location = new System.Drawing.Point(673, 102);
            this.txtBoxImage_Instructions.Name = "txtBoxImage_Instructions";
            this.txtBoxImage_Instructions.Size = new System.Drawing.Size(333, 225);
            this.txtBoxImage_Instructions.TabIndex = 217;
            this.txtBoxImage_Instructions.TabStop = false;
            // 
            // sidePanelBase
            // 
            this.sidePanelBase.DatabaseKey = "FormRBMAutoLicense.sidePanelBase";
            this.sidePanelBase.Location = new System.Drawing.Point(657, 60);
            this.sidePanelBase.Name = "sidePanelBase";
            this.sidePanelBase.Size = new System.Drawing.Size(367, 690);
            this.sidePanelBase.TabIndex = 218;
            this.sidePanelBase.TabStop = false;
            // 
            // FormRBMAutoLicense
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this._registered_Data_Label);
            this.Controls.Add(this._storeId_Data);
            this.Controls.Add(this._storeName_Data);
            this.Controls.Add(this._storeId_Label);
            this.Controls.Add(this._autoLicense_Button);
            this.Controls.Add(this._bannerName_Label);
            this.Controls.Add(this._registered_Label);
            this.Controls.Add(this.txtBoxImage_Instructions);
            this.Controls.Add(this.sidePanelBase);
            this.Controls.Add(this.txtEditBoxImage_storeID);
            this.Controls.Add(this.txtEditBoxImage_storeName);
            this.Controls.Add(this._registerGroup_imgBox);
            this.MessageTextKey = "Setup.PATS.FormRemoteManagementSetup.Message";
            this.Name = "FormRBMAutoLicense";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this._registerGroup_imgBox, 0);
            this.Controls.SetChildIndex(this.txtEditBoxImage_storeName, 0);
            this.Controls.SetChildIndex(this.txtEditBoxImage_storeID, 0);
            this.Controls.SetChildIndex(this.sidePanelBase, 0);
            this.Controls.SetChildIndex(this.txtBoxImage_Instructions, 0);
            this.Controls.SetChildIndex(this._registered_Label, 0);
            this.Controls.SetChildIndex(this._bannerName_Label, 0);
            this.Controls.SetChildIndex(this._autoLicense_Button, 0);
            this.Controls.SetChildIndex(this._storeId_Label, 0);
            this.Controls.SetChildIndex(this._storeName_Data, 0);
            this.Controls.SetChildIndex(this._storeId_Data, 0);
            this.Controls.SetChildIndex(this._registered_Data_Label, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.ResumeLayout(false);
        }
        #endregion

        #region Get/Set
        /// <summary>
        /// Property of Controller
        /// </summary>
        private IAutoLicenseController MyController
        {
            get
            {
                // The dummy is used only when both conditions hold. Otherwise the `as` cast gives
                // null if Controller is null or does not implement IAutoLicenseController.
                if (this.Controller == null && base.DebugMode)
                {
                    // Debug mode, return the dummy controller
                    if (this._dummy == null)
                    {
                        this._dummy = new MyDummyController(null);
                    }
                    return this._dummy;
                }
                else
                {
                    return this.Controller as IAutoLicenseController;
                }
            }
        }
        #endregion

        #region IKioskViewTransition Members

        /// <summary>
        /// Called when this view is activated
        /// </summary>
        public void KioskViewActivated()
        {
            if (this.MyController != null)
            {
                // EnteringForm runs before loadData, so the controller's entry step happens before
                // StoreName and StoreID are read.
                this.MyController.EnteringForm();
                this.loadData();
                _logger.LogInfo("KioskViewActivated()");
                // In auto-license mode the inputs are locked and a modal in-progress dialog
                // appears. After it is dismissed, the controller's cancel path leaves the form.
                if (this.MyController.isAutoLicenseMode())
                {
                    this._storeId_Data.Enabled = false;
                    this._storeName_Data.Enabled = false;
                    this._autoLicense_Button.Enabled = false;
                    this.PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_INPROGRESS");
                    this.MyController.CancelButtonClicked();
                } else
                {
                    // loadData has just made each field equal its saved copy, so this leaves Save
                    // disabled. It enables auto license only if both loaded values are non-empty.
                    this.areTextFieldsReady();
                    this._storeId_Data.Enabled = true;
                    this._storeName_Data.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Called when this view is initialized
        /// </summary>
        public override Microsoft.ApplicationBlocks.UIProcess.ViewChange InitializeKioskFormView()
        {
            return this.MyController.ShouldShowForm();
        }

        /// <summary>
        /// Called by start over
        /// </summary>
        /// <returns></returns>
        protected override bool VerifyStartOver()
        {
            bool ret = true;
            // The question box appears only after an edit has set _dataChanged. Pressing the first
            // button (index 0) returns false and refuses the start over. Any other result, or no
            // pending change, returns true.
            if (this._dataChanged)
            {
                KioskMessageBox dlg = new KioskMessageBox();
                dlg.TextColor = System.Drawing.Color.White;
                dlg.LabelDatabaseKeys = "Common.Yes,Common.No";
                dlg.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                dlg.MessageDatabaseKey = "Dialog.SaveBeforeContinue";
                dlg.BackgroundDatabaseKey = "Dialog.Background.Question";
                dlg.ShowDialog();
                if (dlg.ButtonPressed == 0)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Called by previous
        /// </summary>
        public override void HandlePrevious()
        {
            // The log entry is written before the base class handles navigation.
            this._logger.LogInfo(" Previous button clicked");
            base.HandlePrevious();
        }
        /// <summary>
        /// Called by previous
        /// </summary>
        /// <returns></returns>
        protected override bool VerifyPrevious()
        {
            bool ret = true;
            // This follows the same rule as VerifyStartOver: with _dataChanged set, pressing
            // button 0 blocks Previous.
            if (this._dataChanged)
            {
                KioskMessageBox dlg = new KioskMessageBox();
                dlg.TextColor = System.Drawing.Color.White;
                dlg.LabelDatabaseKeys = "Common.Yes,Common.No";
                dlg.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                dlg.MessageDatabaseKey = "Dialog.SaveBeforeContinue";
                dlg.BackgroundDatabaseKey = "Dialog.Background.Question";
                dlg.ShowDialog();
                if (dlg.ButtonPressed == 0)
                {
                    ret = false;
                }
            }
            return ret;
        }

        #endregion
        #region Controls
        /// <summary>
        /// Button for autolicense clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _autoLicense_Button_Click(object sender, EventArgs e)
        {
            // areTextFieldsReady returns false when either field is empty, and it refreshes both
            // button states as a side effect.
            if (!this.areTextFieldsReady())
            {
                this._logger.LogInfo("Banner Name and/or Store ID not defined.");
                this.PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_DATA_MSG");
                return;
            }
            this._autoLicense_Button.Enabled = false;
            // saveData writes the current text to the controller before AutoLicense runs. It also
            // reruns areTextFieldsReady, which recomputes both button states.
            this.saveData();
            if (this.MyController.AutoLicense())
            {
                this.PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_OK");
                // PostDialog is modal, so SaveButtonClicked runs only after the OK dialog is
                // closed.
                this.MyController.SaveButtonClicked();
            }
            else
            {
                // On failure the values have already been written to the controller, and the
                // button is re-enabled so the attempt can be repeated.
                this._autoLicense_Button.Enabled = true;
                this.PostDialog("REMOTE_MANAGEMENT_AUTOLICENSE_FAILED");
            }
        }

        /// <summary>
        /// Store name has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _bannerName_Data_TextChanged(object sender, EventArgs e)
        {
            // The flag is set only while both fields are non-empty, so emptying a field never sets
            // it. Edits never clear it; only loadData resets it.
            if ( areTextFieldsReady() )
            {
                this._dataChanged = true;
            }
        }

        /// <summary>
        /// Store ID has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _storeId_Data_TextChanged(object sender, EventArgs e)
        {
            if ( areTextFieldsReady() )
            {
                this._dataChanged = true;
            }
        }
        /// <summary>
        /// Cancel button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnCancel_Click(object sender, EventArgs e)
        {
            // The controller handles cancel. The dummy controller, for example, navigates back.
            this.MyController.CancelButtonClicked();
        }

        /// <summary>
        /// Save button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // The edited values reach the controller before SaveButtonClicked uses them.
            this.saveData();
            this.MyController.SaveButtonClicked();
        }
        #endregion
        #region Utility
        /// <summary>
        /// Call this method to check if all text fields ready.
        /// </summary>
        /// <returns></returns>
        private bool areTextFieldsReady()
        {
            // Each flag is true when its text box holds at least one character.
            bool fname = ( this._storeName_Data.Text != null && this._storeName_Data.Text.Length > 0 );
            bool lname = ( this._storeId_Data.Text != null && this._storeId_Data.Text.Length > 0 );

            // Save is enabled when a non-empty field differs from its saved copy. Example: with
            // saved values "A" and "1", typing "B" as the name enables Save even if the ID is then
            // cleared. Typing the name back to "A" with the ID still "1" disables it again.
            this.btnSave.Enabled = ((fname && this._storeName_Data.Text != this._storeNameSaved) || 
                (lname && this._storeId_Data.Text != this._storeIdSaved));
            this._autoLicense_Button.Enabled = (fname && lname);
            // The return value is the auto-license state, which is true only when both fields are
            // non-empty.
            return this._autoLicense_Button.Enabled;
        }

        /// <summary>
        /// call this button to show message dialog.
        /// </summary>
        /// <param name="theKey"></param>
        private void PostDialog(string theKey)
        {
            // ShowDialog blocks, so each caller's next step runs only after the single-button
            // alert is closed.
            KioskMessageBox dlg = new KioskMessageBox();
            dlg.TextColor = System.Drawing.Color.White;
            dlg.LabelDatabaseKeys = "Common.OK";
            dlg.ButtonDatabaseKeys = "Common.SmallDone";
            dlg.MessageDatabaseKey = theKey;
            dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
            dlg.ShowDialog();
        }

        /// <summary>
        /// Call this method to load data
        /// </summary>
        private void loadData()
        {
            // The saved copies are set before the text boxes, so the TextChanged handlers compare
            // against the new values.
            this._storeNameSaved = this.MyController.StoreName;
            this._storeIdSaved = this.MyController.StoreID;
            this._storeName_Data.Text = this._storeNameSaved;
            this._storeId_Data.Text = this._storeIdSaved;
            // This reset has to come last: setting Text above can fire TextChanged, which sets
            // _dataChanged once both fields are non-empty.
            this._dataChanged = false;
        }

        /// <summary>
        /// Call this method to save data
        /// </summary>
        private void saveData()
        {
            // This writes to the controller. Only after that do the saved copies match the fields,
            // so the recompute below disables Save.
            this.MyController.StoreName = this._storeName_Data.Text;
            this.MyController.StoreID = this._storeId_Data.Text;
            this._storeNameSaved = this._storeName_Data.Text;
            this._storeIdSaved = this._storeId_Data.Text;
            this.areTextFieldsReady();
        }
        #endregion
    }
}
