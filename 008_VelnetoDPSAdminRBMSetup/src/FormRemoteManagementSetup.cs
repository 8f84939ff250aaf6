/*
 * Runs the kiosk screen for remote management licensing. It shows country code, K number, store
 * information and license status, and lets the operator edit the contact server, test the
 * connection, verify the location, register the kiosk or cancel a pending auto-license job. All
 * data and actions go through an IController taken from the base form's Controller, or, when that
 * is null in debug mode, a DummyController with fixed sample values. Activation loads data,
 * records the server name shown, clears the change flag and refreshes the status text. Server
 * edits mark changes and enable Save, and saveAndExit then either goes back or saves only a
 * changed server name before navigating.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RBMSupport;
using Velneto.PM.EnablerManagement;
using Velneto.PM.JobScheduler;
using Velneto.DPS.CommonForms;
using Velneto.PM.AppObjects;

namespace Velneto.DPS.Admin.RBMSetup
{
	/// <summary>
	/// Summary description for Remote Management Setup.
	/// </summary>
	public class FormRemoteManagementSetup : Velneto.DPS.Admin.FormSetupBase, IKioskViewTransition
	{
	  /// <summary>
	  /// Created in the constructor; SetCurrentStatus and the cancel handler log through it.
	  /// </summary>
	  private Velneto.RetailPlatform.Logging.LoggingHelper _logger;
		#region Controller Properties and Interface
		public interface IController
		{
			void NavigateOnAction();		
			void CancelButtonClicked();
			void EnteringForm();
			Microsoft.ApplicationBlocks.UIProcess.ViewChange ShouldShowForm();
			bool SaveAllData();
			bool LoadSourceData();
     
			bool  IsEnabled_LicenseButton{get;}
			string CountryCode{get; set;}
			string KNumber{get; }
			string ContactServer{ get; set; }
			string StoreInformation{get;set;}
			void TestConnection();
			bool Prelicense();
			bool RegisterKiosk();
		}
		/// <summary>
		/// Lets the form run without a real controller: every action is a no-op, Prelicense reports
		/// false, RegisterKiosk reports true and the license button stays disabled.
		/// </summary>
		public class DummyController : KioskFormController, IController
		{
			public DummyController(Navigator navigator) : base (navigator){}
			public void NavigateOnAction(){}		
			public void CancelButtonClicked(){}
			public void EnteringForm(){}
			public ViewChange ShouldShowForm()  {return ViewChange.ShowComplete;}
			public string CountryCode{get {return "USA";}set{}}
			public bool IsEnabled_LicenseButton{get{ return false;}}
			public string KNumber 	{ get {return "K1234567";}}
			public string StoreInformation{get {return "Sample Retailer\n100 Main St.";}set{}}
			public bool SaveAllData()    {return true;} 
			public bool LoadSourceData() {return true;}
			public void TestConnection(){}
			public bool Prelicense()	 {return false;}
			public bool RegisterKiosk() {return true;}
			public string ContactServer { get {return "";} set{}}
		}
		/// <summary>
		/// The dummy is built once with a null navigator and cached in _dummy, so repeated calls in
		/// debug mode share one instance.
		/// </summary>
		IController MyController 
		{
			get
			{
				if (Controller == null && DebugMode)
				{
					if (_dummy == null)
						_dummy = new DummyController(null);
					return _dummy; 
				}
				return Controller as IController;
			}
		}
		#endregion
		private System.ComponentModel.Container components = null;
    /// <summary>
    /// Set by SettingChanged and cleared at the end of activation; saveAndExit uses it to choose
    /// between going back and HandleAction.
    /// </summary>
    private bool m_haveChanges = false;
    DummyController _dummy = null;
    string _in_servername = "";
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _storeInfo_Data_Label;
    private Velneto.RetailPlatform.Gui.WinForm.ImageButton _registerKiosk_Button;
    private Velneto.RetailPlatform.Gui.WinForm.ImageButton _testConnection_Button;
    private System.Windows.Forms.TextBox _contactServer_Data;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _kNumber_Data_Label;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _contactServer_Label;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _storeInfo_Label;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _kNumber_Label;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _countryCode_Label;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _registered_Label;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _registered_Data_Label;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox _registerGroup_imgBox;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox txtEditBox_URI;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox _imageBox_kNumber;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox CountryCode;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox_storeLocation;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox_status;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox1;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel_instructions;
    private Velneto.RetailPlatform.Gui.WinForm.ImageBox txtBoxImage_Instructions;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel_instructionstxt;
    private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _countryCode_Data_Label;
    private Velneto.RetailPlatform.Gui.WinForm.ImageButton _cancelAutoLicense_Button;
    private Velneto.RetailPlatform.Gui.WinForm.ImageButton _prelicense_Button;
    /// <summary>
    /// Created and disposed only through the MyPleaseWait setter.
    /// </summary>
    protected Velneto.DPS.CommonForms.PleaseWaitDialog _pleaseWaitBox;
		
    public FormRemoteManagementSetup(ViewSettings viewSettings) : base(viewSettings)
		{
			InitializeComponent();
			 _logger = new Velneto.RetailPlatform.Logging.LoggingHelper("FormRemoteManagementSetup");
		}
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// The test-connection and verify buttons start disabled and the cancel-auto-license button
    /// starts hidden; LoadSettings enables the first two and disables the register button, and
    /// SetCurrentStatus decides whether cancel is shown.
    /// </summary>
    private void InitializeComponent()
    {
      this._countryCode_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._registered_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._kNumber_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._contactServer_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._storeInfo_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._storeInfo_Data_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._registerKiosk_Button = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
      this._testConnection_Button = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
      this._prelicense_Button = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
      this._contactServer_Data = new System.Windows.Forms.TextBox();
      this._kNumber_Data_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._registered_Data_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this.txtEditBox_URI = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this._registerGroup_imgBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this._imageBox_kNumber = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this.CountryCode = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this.imageBox_storeLocation = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this.imageBox_status = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this.imageBox1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this.transparentLabel_instructions = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this.txtBoxImage_Instructions = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
      this.transparentLabel_instructionstxt = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._countryCode_Data_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
      this._cancelAutoLicense_Button = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
      this.SuspendLayout();
      // 
      // lblTitle
      // 
      this.lblTitle.DatabaseKey = "Setup.RemoteManagement";
      this.lblTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblTitle.TextDatabaseKey = "Setup.RemoteManagement";
      // 
      // btnSave
      // 
      this.btnSave.TabStop = false;
      // 
      // btnCancel
      // 
      this.btnCancel.TabStop = false;
      // 
      // _countryCode_Label
      // 
      this._countryCode_Label.DatabaseKey = "Setup.PATS.CountryCode";
      this._countryCode_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._countryCode_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._countryCode_Label.ForeColor = System.Drawing.Color.Black;
      this._countryCode_Label.IdentifierForControl = null;
      this._countryCode_Label.Location = new System.Drawing.Point(300, 154);
      this._countryCode_Label.Name = "_countryCode_Label";
      this._countryCode_Label.Size = new System.Drawing.Size(198, 24);
      this._countryCode_Label.StaticContentControl = true;
      this._countryCode_Label.TabIndex = 193;
      this._countryCode_Label.Text = "kiosk id";
      this._countryCode_Label.TextAlignLocked = false;
      this._countryCode_Label.TextColorKey = null;
      this._countryCode_Label.TextDatabaseKey = "Setup.PATS.CountryCode";
      this._countryCode_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._countryCode_Label.TextMargin = 0;
      this._countryCode_Label.TextOpacity = ((System.Byte)(255));
      this._countryCode_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._countryCode_Label.TextUseParentText = true;
      this._countryCode_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _registered_Label
      // 
      this._registered_Label.DatabaseKey = "Setup.RBMLicenseStatus";
      this._registered_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._registered_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this._registered_Label.ForeColor = System.Drawing.Color.White;
      this._registered_Label.IdentifierForControl = null;
      this._registered_Label.Location = new System.Drawing.Point(71, 324);
      this._registered_Label.Name = "_registered_Label";
      this._registered_Label.Size = new System.Drawing.Size(315, 24);
      this._registered_Label.StaticContentControl = true;
      this._registered_Label.TabIndex = 209;
      this._registered_Label.Text = "transparentLabel1";
      this._registered_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this._registered_Label.TextAlignLocked = false;
      this._registered_Label.TextColorKey = null;
      this._registered_Label.TextDatabaseKey = "Setup.RBMLicenseStatus";
      this._registered_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this._registered_Label.TextMargin = 0;
      this._registered_Label.TextOpacity = ((System.Byte)(255));
      this._registered_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._registered_Label.TextUseParentText = true;
      this._registered_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _kNumber_Label
      // 
      this._kNumber_Label.DatabaseKey = "Setup.PATS.KNumber";
      this._kNumber_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._kNumber_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this._kNumber_Label.ForeColor = System.Drawing.Color.White;
      this._kNumber_Label.IdentifierForControl = null;
      this._kNumber_Label.Location = new System.Drawing.Point(71, 154);
      this._kNumber_Label.Name = "_kNumber_Label";
      this._kNumber_Label.Size = new System.Drawing.Size(198, 24);
      this._kNumber_Label.StaticContentControl = true;
      this._kNumber_Label.TabIndex = 200;
      this._kNumber_Label.Text = "transparentLabel3";
      this._kNumber_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this._kNumber_Label.TextAlignLocked = false;
      this._kNumber_Label.TextColorKey = null;
      this._kNumber_Label.TextDatabaseKey = "Setup.PATS.KNumber";
      this._kNumber_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this._kNumber_Label.TextMargin = 0;
      this._kNumber_Label.TextOpacity = ((System.Byte)(255));
      this._kNumber_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._kNumber_Label.TextUseParentText = true;
      this._kNumber_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _contactServer_Label
      // 
      this._contactServer_Label.DatabaseKey = "Setup.PATS.ContactServer";
      this._contactServer_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._contactServer_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this._contactServer_Label.ForeColor = System.Drawing.Color.White;
      this._contactServer_Label.IdentifierForControl = null;
      this._contactServer_Label.Location = new System.Drawing.Point(71, 73);
      this._contactServer_Label.Name = "_contactServer_Label";
      this._contactServer_Label.Size = new System.Drawing.Size(315, 24);
      this._contactServer_Label.StaticContentControl = true;
      this._contactServer_Label.TabIndex = 202;
      this._contactServer_Label.Text = "transparentLabel5";
      this._contactServer_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this._contactServer_Label.TextAlignLocked = false;
      this._contactServer_Label.TextColorKey = null;
      this._contactServer_Label.TextDatabaseKey = "Setup.PATS.ContactServer";
      this._contactServer_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this._contactServer_Label.TextMargin = 0;
      this._contactServer_Label.TextOpacity = ((System.Byte)(255));
      this._contactServer_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._contactServer_Label.TextUseParentText = true;
      this._contactServer_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _storeInfo_Label
      // 
      this._storeInfo_Label.DatabaseKey = "Setup.PATS.RetailerInfo";
      this._storeInfo_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._storeInfo_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._storeInfo_Label.ForeColor = System.Drawing.Color.Black;
      this._storeInfo_Label.IdentifierForControl = null;
      this._storeInfo_Label.Location = new System.Drawing.Point(71, 214);
      this._storeInfo_Label.Name = "_storeInfo_Label";
      this._storeInfo_Label.Size = new System.Drawing.Size(315, 24);
      this._storeInfo_Label.StaticContentControl = true;
      this._storeInfo_Label.TabIndex = 197;
      this._storeInfo_Label.Text = "retailerData";
      this._storeInfo_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this._storeInfo_Label.TextAlignLocked = false;
      this._storeInfo_Label.TextColorKey = null;
      this._storeInfo_Label.TextDatabaseKey = "Setup.PATS.RetailerInfo";
      this._storeInfo_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._storeInfo_Label.TextMargin = 0;
      this._storeInfo_Label.TextOpacity = ((System.Byte)(255));
      this._storeInfo_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._storeInfo_Label.TextUseParentText = true;
      this._storeInfo_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _storeInfo_Data_Label
      // 
      this._storeInfo_Data_Label.DatabaseKey = "";
      this._storeInfo_Data_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._storeInfo_Data_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._storeInfo_Data_Label.ForeColor = System.Drawing.Color.Black;
      this._storeInfo_Data_Label.IdentifierForControl = null;
      this._storeInfo_Data_Label.Location = new System.Drawing.Point(72, 245);
      this._storeInfo_Data_Label.Name = "_storeInfo_Data_Label";
      this._storeInfo_Data_Label.Size = new System.Drawing.Size(384, 34);
      this._storeInfo_Data_Label.StaticContentControl = true;
      this._storeInfo_Data_Label.TabIndex = 198;
      this._storeInfo_Data_Label.Text = "-";
      this._storeInfo_Data_Label.TextAlignLocked = false;
      this._storeInfo_Data_Label.TextColorKey = null;
      this._storeInfo_Data_Label.TextDatabaseKey = "";
      this._storeInfo_Data_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._storeInfo_Data_Label.TextMargin = 0;
      this._storeInfo_Data_Label.TextOpacity = ((System.Byte)(255));
      this._storeInfo_Data_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._storeInfo_Data_Label.TextUseParentText = true;
      this._storeInfo_Data_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _registerKiosk_Button
      // 
      this._registerKiosk_Button.DatabaseKey = "Setup.Common.btnButton";
      this._registerKiosk_Button.FontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._registerKiosk_Button.Hilighted = false;
      this._registerKiosk_Button.IdentifierForControl = null;
      this._registerKiosk_Button.Location = new System.Drawing.Point(483, 352);
      this._registerKiosk_Button.Name = "_registerKiosk_Button";
      this._registerKiosk_Button.Size = new System.Drawing.Size(139, 56);
      this._registerKiosk_Button.StaticContentControl = true;
      this._registerKiosk_Button.TabIndex = 190;
      this._registerKiosk_Button.TabStop = false;
      this._registerKiosk_Button.Text = null;
      this._registerKiosk_Button.TextAlignLocked = false;
      this._registerKiosk_Button.TextColorKey = null;
      this._registerKiosk_Button.TextDatabaseKey = "FormRemoteManagementSetup.LicenseKioskLabel";
      this._registerKiosk_Button.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._registerKiosk_Button.TextMargin = 0;
      this._registerKiosk_Button.TextOpacity = ((System.Byte)(255));
      this._registerKiosk_Button.TextTrimming = System.Drawing.StringTrimming.Word;
      this._registerKiosk_Button.TextUseParentText = false;
      this._registerKiosk_Button.Trimming = System.Drawing.StringTrimming.Word;
      this._registerKiosk_Button.Click += new System.EventHandler(this._registerKiosk_Button_Click);
      // 
      // _testConnection_Button
      // 
      this._testConnection_Button.DatabaseKey = "Setup.Common.btnButton";
      this._testConnection_Button.Enabled = false;
      this._testConnection_Button.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
      this._testConnection_Button.Hilighted = false;
      this._testConnection_Button.IdentifierForControl = null;
      this._testConnection_Button.Location = new System.Drawing.Point(483, 89);
      this._testConnection_Button.Name = "_testConnection_Button";
      this._testConnection_Button.Size = new System.Drawing.Size(139, 56);
      this._testConnection_Button.StaticContentControl = true;
      this._testConnection_Button.TabIndex = 208;
      this._testConnection_Button.TabStop = false;
      this._testConnection_Button.Text = null;
      this._testConnection_Button.TextAlignLocked = false;
      this._testConnection_Button.TextColorKey = null;
      this._testConnection_Button.TextDatabaseKey = "Setup.PATS.TestConnection";
      this._testConnection_Button.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
      this._testConnection_Button.TextMargin = 0;
      this._testConnection_Button.TextOpacity = ((System.Byte)(255));
      this._testConnection_Button.TextTrimming = System.Drawing.StringTrimming.Word;
      this._testConnection_Button.TextUseParentText = false;
      this._testConnection_Button.Trimming = System.Drawing.StringTrimming.Word;
      this._testConnection_Button.Click += new System.EventHandler(this._testConnection_Button_Click);
      // 
      // _prelicense_Button
      // 
      this._prelicense_Button.DatabaseKey = "Setup.Common.btnButton";
      this._prelicense_Button.Enabled = false;
      this._prelicense_Button.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
      this._prelicense_Button.Hilighted = false;
      this._prelicense_Button.IdentifierForControl = null;
      this._prelicense_Button.Location = new System.Drawing.Point(483, 234);
      this._prelicense_Button.Name = "_prelicense_Button";
      this._prelicense_Button.Size = new System.Drawing.Size(139, 56);
      this._prelicense_Button.StaticContentControl = true;
      this._prelicense_Button.TabIndex = 207;
      this._prelicense_Button.TabStop = false;
      this._prelicense_Button.Text = null;
      this._prelicense_Button.TextAlignLocked = false;
      this._prelicense_Button.TextColorKey = null;
      this._prelicense_Button.TextDatabaseKey = "FormRemoteManagementSetup.VerifyLocationLabel";
      this._prelicense_Button.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
      this._prelicense_Button.TextMargin = 0;
      this._prelicense_Button.TextOpacity = ((System.Byte)(255));
      this._prelicense_Button.TextTrimming = System.Drawing.StringTrimming.Word;
      this._prelicense_Button.TextUseParentText = false;
      this._prelicense_Button.Trimming = System.Drawing.StringTrimming.Word;
      this._prelicense_Button.Click += new System.EventHandler(this._preLicense_Click);
      // 
      // _contactServer_Data
      // 
      this._contactServer_Data.BackColor = System.Drawing.Color.Black;
      this._contactServer_Data.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._contactServer_Data.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
      this._contactServer_Data.ForeColor = System.Drawing.Color.White;
      this._contactServer_Data.Location = new System.Drawing.Point(72, 109);
      this._contactServer_Data.MaxLength = 256;
      this._contactServer_Data.Name = "_contactServer_Data";
      this._contactServer_Data.Size = new System.Drawing.Size(384, 20);
      this._contactServer_Data.TabIndex = 1;
      this._contactServer_Data.TextChanged += new System.EventHandler(this._contactServer_Data_TextChanged);
      // 
      // _kNumber_Data_Label
      // 
      this._kNumber_Data_Label.DatabaseKey = "";
      this._kNumber_Data_Label.Font = new System.Drawing.Font("Arial", 12F);
      this._kNumber_Data_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._kNumber_Data_Label.ForeColor = System.Drawing.Color.Black;
      this._kNumber_Data_Label.IdentifierForControl = null;
      this._kNumber_Data_Label.Location = new System.Drawing.Point(72, 185);
      this._kNumber_Data_Label.Name = "_kNumber_Data_Label";
      this._kNumber_Data_Label.Size = new System.Drawing.Size(192, 29);
      this._kNumber_Data_Label.StaticContentControl = true;
      this._kNumber_Data_Label.TabIndex = 201;
      this._kNumber_Data_Label.Text = "-";
      this._kNumber_Data_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this._kNumber_Data_Label.TextAlignLocked = false;
      this._kNumber_Data_Label.TextColorKey = null;
      this._kNumber_Data_Label.TextDatabaseKey = "";
      this._kNumber_Data_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._kNumber_Data_Label.TextMargin = 0;
      this._kNumber_Data_Label.TextOpacity = ((System.Byte)(255));
      this._kNumber_Data_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._kNumber_Data_Label.TextUseParentText = true;
      this._kNumber_Data_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _registered_Data_Label
      // 
      this._registered_Data_Label.DatabaseKey = null;
      this._registered_Data_Label.Font = new System.Drawing.Font("Arial", 10F);
      this._registered_Data_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._registered_Data_Label.ForeColor = System.Drawing.Color.Black;
      this._registered_Data_Label.IdentifierForControl = null;
      this._registered_Data_Label.Location = new System.Drawing.Point(72, 356);
      this._registered_Data_Label.Name = "_registered_Data_Label";
      this._registered_Data_Label.Size = new System.Drawing.Size(381, 92);
      this._registered_Data_Label.StaticContentControl = true;
      this._registered_Data_Label.TabIndex = 199;
      this._registered_Data_Label.Text = "1\r\n2\r\n3\r\n4\r\n5\r\n6 lines of text";
      this._registered_Data_Label.TextAlignLocked = false;
      this._registered_Data_Label.TextColorKey = null;
      this._registered_Data_Label.TextDatabaseKey = null;
      this._registered_Data_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._registered_Data_Label.TextMargin = 0;
      this._registered_Data_Label.TextOpacity = ((System.Byte)(255));
      this._registered_Data_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._registered_Data_Label.TextUseParentText = true;
      this._registered_Data_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // txtEditBox_URI
      // 
      this.txtEditBox_URI.DatabaseKey = "FormRBMSetup.uriImage";
      this.txtEditBox_URI.Location = new System.Drawing.Point(61, 103);
      this.txtEditBox_URI.Name = "txtEditBox_URI";
      this.txtEditBox_URI.Size = new System.Drawing.Size(408, 29);
      this.txtEditBox_URI.TabIndex = 216;
      this.txtEditBox_URI.TabStop = false;
      // 
      // _registerGroup_imgBox
      // 
      this._registerGroup_imgBox.DatabaseKey = "FormRBMSetup.groupBox";
      this._registerGroup_imgBox.Location = new System.Drawing.Point(41, 149);
      this._registerGroup_imgBox.Name = "_registerGroup_imgBox";
      this._registerGroup_imgBox.Size = new System.Drawing.Size(600, 159);
      this._registerGroup_imgBox.TabIndex = 217;
      this._registerGroup_imgBox.TabStop = false;
      // 
      // _imageBox_kNumber
      // 
      this._imageBox_kNumber.DatabaseKey = "FormRBMSetup.txtBox_kNumber";
      this._imageBox_kNumber.Location = new System.Drawing.Point(61, 185);
      this._imageBox_kNumber.Name = "_imageBox_kNumber";
      this._imageBox_kNumber.Size = new System.Drawing.Size(206, 29);
      this._imageBox_kNumber.TabIndex = 218;
      this._imageBox_kNumber.TabStop = false;
      // 
      // CountryCode
      // 
      this.CountryCode.DatabaseKey = "FormRBMSetup.txtBox_kNumber";
      this.CountryCode.Location = new System.Drawing.Point(290, 185);
      this.CountryCode.Name = "CountryCode";
      this.CountryCode.Size = new System.Drawing.Size(206, 29);
      this.CountryCode.TabIndex = 219;
      this.CountryCode.TabStop = false;
      // 
      // imageBox_storeLocation
      // 
      this.imageBox_storeLocation.DatabaseKey = "FormRBMSetup.txtBox_storeLocation";
      this.imageBox_storeLocation.Location = new System.Drawing.Point(61, 245);
      this.imageBox_storeLocation.Name = "imageBox_storeLocation";
      this.imageBox_storeLocation.Size = new System.Drawing.Size(402, 34);
      this.imageBox_storeLocation.TabIndex = 220;
      this.imageBox_storeLocation.TabStop = false;
      // 
      // imageBox_status
      // 
      this.imageBox_status.DatabaseKey = "FormRBMSetup.txtBox_LicenseStatus";
      this.imageBox_status.Location = new System.Drawing.Point(60, 354);
      this.imageBox_status.Name = "imageBox_status";
      this.imageBox_status.Size = new System.Drawing.Size(401, 97);
      this.imageBox_status.TabIndex = 221;
      this.imageBox_status.TabStop = false;
      // 
      // imageBox1
      // 
      this.imageBox1.DatabaseKey = "FormRBMAutoLicense.sidePanelBase";
      this.imageBox1.Location = new System.Drawing.Point(657, 60);
      this.imageBox1.Name = "imageBox1";
      this.imageBox1.Size = new System.Drawing.Size(367, 690);
      this.imageBox1.TabIndex = 222;
      this.imageBox1.TabStop = false;
      // 
      // transparentLabel_instructions
      // 
      this.transparentLabel_instructions.DatabaseKey = "Common.Instructions";
      this.transparentLabel_instructions.Font = new System.Drawing.Font("Arial", 10F);
      this.transparentLabel_instructions.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this.transparentLabel_instructions.ForeColor = System.Drawing.Color.White;
      this.transparentLabel_instructions.IdentifierForControl = null;
      this.transparentLabel_instructions.Location = new System.Drawing.Point(673, 73);
      this.transparentLabel_instructions.Name = "transparentLabel_instructions";
      this.transparentLabel_instructions.Size = new System.Drawing.Size(331, 24);
      this.transparentLabel_instructions.StaticContentControl = true;
      this.transparentLabel_instructions.TabIndex = 223;
      this.transparentLabel_instructions.Text = "transparentLabel1";
      this.transparentLabel_instructions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.transparentLabel_instructions.TextAlignLocked = false;
      this.transparentLabel_instructions.TextColorKey = null;
      this.transparentLabel_instructions.TextDatabaseKey = "Common.Instructions";
      this.transparentLabel_instructions.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Legal;
      this.transparentLabel_instructions.TextMargin = 0;
      this.transparentLabel_instructions.TextOpacity = ((System.Byte)(255));
      this.transparentLabel_instructions.TextTrimming = System.Drawing.StringTrimming.Word;
      this.transparentLabel_instructions.TextUseParentText = true;
      this.transparentLabel_instructions.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // txtBoxImage_Instructions
      // 
      this.txtBoxImage_Instructions.DatabaseKey = "FormRBMAutoLicense.txtInstructionBox";
      this.txtBoxImage_Instructions.Location = new System.Drawing.Point(673, 102);
      this.txtBoxImage_Instructions.Name = "txtBoxImage_Instructions";
      this.txtBoxImage_Instructions.Size = new System.Drawing.Size(333, 225);
      this.txtBoxImage_Instructions.TabIndex = 224;
      this.txtBoxImage_Instructions.TabStop = false;
      // 
      // transparentLabel_instructionstxt
      // 
      this.transparentLabel_instructionstxt.DatabaseKey = "FormRemoteManagementSetup.Instructions";
      this.transparentLabel_instructionstxt.Font = new System.Drawing.Font("Arial", 10F);
      this.transparentLabel_instructionstxt.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this.transparentLabel_instructionstxt.ForeColor = System.Drawing.Color.Black;
      this.transparentLabel_instructionstxt.IdentifierForControl = null;
      this.transparentLabel_instructionstxt.Location = new System.Drawing.Point(686, 115);
      this.transparentLabel_instructionstxt.Name = "transparentLabel_instructionstxt";
      this.transparentLabel_instructionstxt.Size = new System.Drawing.Size(306, 196);
      this.transparentLabel_instructionstxt.StaticContentControl = true;
      this.transparentLabel_instructionstxt.TabIndex = 225;
      this.transparentLabel_instructionstxt.Text = "-";
      this.transparentLabel_instructionstxt.TextAlignLocked = false;
      this.transparentLabel_instructionstxt.TextColorKey = null;
      this.transparentLabel_instructionstxt.TextDatabaseKey = "FormRemoteManagementSetup.Instructions";
      this.transparentLabel_instructionstxt.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this.transparentLabel_instructionstxt.TextMargin = 0;
      this.transparentLabel_instructionstxt.TextOpacity = ((System.Byte)(255));
      this.transparentLabel_instructionstxt.TextTrimming = System.Drawing.StringTrimming.Word;
      this.transparentLabel_instructionstxt.TextUseParentText = true;
      this.transparentLabel_instructionstxt.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _countryCode_Data_Label
      // 
      this._countryCode_Data_Label.DatabaseKey = "";
      this._countryCode_Data_Label.Font = new System.Drawing.Font("Arial", 12F);
      this._countryCode_Data_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._countryCode_Data_Label.ForeColor = System.Drawing.Color.Black;
      this._countryCode_Data_Label.IdentifierForControl = null;
      this._countryCode_Data_Label.Location = new System.Drawing.Point(296, 185);
      this._countryCode_Data_Label.Name = "_countryCode_Data_Label";
      this._countryCode_Data_Label.Size = new System.Drawing.Size(200, 29);
      this._countryCode_Data_Label.StaticContentControl = true;
      this._countryCode_Data_Label.TabIndex = 226;
      this._countryCode_Data_Label.Text = "USA";
      this._countryCode_Data_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this._countryCode_Data_Label.TextAlignLocked = false;
      this._countryCode_Data_Label.TextColorKey = null;
      this._countryCode_Data_Label.TextDatabaseKey = "";
      this._countryCode_Data_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Header;
      this._countryCode_Data_Label.TextMargin = 0;
      this._countryCode_Data_Label.TextOpacity = ((System.Byte)(255));
      this._countryCode_Data_Label.TextTrimming = System.Drawing.StringTrimming.Word;
      this._countryCode_Data_Label.TextUseParentText = true;
      this._countryCode_Data_Label.Trimming = System.Drawing.StringTrimming.Word;
      // 
      // _cancelAutoLicense_Button
      // 
      this._cancelAutoLicense_Button.DatabaseKey = "Setup.Common.btnButton";
      this._cancelAutoLicense_Button.FontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._cancelAutoLicense_Button.Hilighted = false;
      this._cancelAutoLicense_Button.IdentifierForControl = null;
      this._cancelAutoLicense_Button.Location = new System.Drawing.Point(483, 414);
      this._cancelAutoLicense_Button.Name = "_cancelAutoLicense_Button";
      this._cancelAutoLicense_Button.Size = new System.Drawing.Size(139, 56);
      this._cancelAutoLicense_Button.StaticContentControl = true;
      this._cancelAutoLicense_Button.TabIndex = 227;
      this._cancelAutoLicense_Button.TabStop = false;
      this._cancelAutoLicense_Button.Text = null;
      this._cancelAutoLicense_Button.TextAlignLocked = false;
      this._cancelAutoLicense_Button.TextColorKey = null;
      this._cancelAutoLicense_Button.TextDatabaseKey = "FormRemoteManagementSetup.CancelAutoLicenseLabel";
      this._cancelAutoLicense_Button.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FreeForm;
      this._cancelAutoLicense_Button.TextMargin = 0;
      this._cancelAutoLicense_Button.TextOpacity = ((System.Byte)(255));
      this._cancelAutoLicense_Button.TextTrimming = System.Drawing.StringTrimming.Word;
      this._cancelAutoLicense_Button.TextUseParentText = false;
      this._cancelAutoLicense_Button.Trimming = System.Drawing.StringTrimming.Word;
      this._cancelAutoLicense_Button.Visible = false;
      this._cancelAutoLicense_Button.Click += new System.EventHandler(this._cancelAutoLicense_Button_Click);
      // 
      // FormRemoteManagementSetup
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(1024, 768);
      this.Controls.Add(this._cancelAutoLicense_Button);
      this.Controls.Add(this._countryCode_Data_Label);
      this.Controls.Add(this.transparentLabel_instructionstxt);
      this.Controls.Add(this.transparentLabel_instructions);
      this.Controls.Add(this._testConnection_Button);
      this.Controls.Add(this._contactServer_Data);
      this.Controls.Add(this._contactServer_Label);
      this.Controls.Add(this._registerKiosk_Button);
      this.Controls.Add(this._countryCode_Label);
      this.Controls.Add(this._storeInfo_Label);
      this.Controls.Add(this._registered_Data_Label);
      this.Controls.Add(this._kNumber_Label);
      this.Controls.Add(this._kNumber_Data_Label);
      this.Controls.Add(this._prelicense_Button);
      this.Controls.Add(this._registered_Label);
      this.Controls.Add(this._imageBox_kNumber);
      this.Controls.Add(this.CountryCode);
      this.Controls.Add(this.imageBox_status);
      this.Controls.Add(this.txtBoxImage_Instructions);
      this.Controls.Add(this.imageBox1);
      this.Controls.Add(this.txtEditBox_URI);
      this.Controls.Add(this._storeInfo_Data_Label);
      this.Controls.Add(this._registerGroup_imgBox);
      this.Controls.Add(this.imageBox_storeLocation);
      this.MessageTextKey = "Setup.PATS.FormRemoteManagementSetup.Message";
      this.Name = "FormRemoteManagementSetup";
      this.ShowInTaskbar = false;
      this.Controls.SetChildIndex(this.imageBox_storeLocation, 0);
      this.Controls.SetChildIndex(this._registerGroup_imgBox, 0);
      this.Controls.SetChildIndex(this._storeInfo_Data_Label, 0);
      this.Controls.SetChildIndex(this.txtEditBox_URI, 0);
      this.Controls.SetChildIndex(this.imageBox1, 0);
      this.Controls.SetChildIndex(this.txtBoxImage_Instructions, 0);
      this.Controls.SetChildIndex(this.imageBox_status, 0);
      this.Controls.SetChildIndex(this.CountryCode, 0);
      this.Controls.SetChildIndex(this._imageBox_kNumber, 0);
      this.Controls.SetChildIndex(this.btnSave, 0);
      this.Controls.SetChildIndex(this.btnCancel, 0);
      this.Controls.SetChildIndex(this.lblSave, 0);
      this.Controls.SetChildIndex(this.lblCancel, 0);
      this.Controls.SetChildIndex(this.rule, 0);
      this.Controls.SetChildIndex(this.lblTitle, 0);
      this.Controls.SetChildIndex(this._registered_Label, 0);
      this.Controls.SetChildIndex(this._prelicense_Button, 0);
      this.Controls.SetChildIndex(this._kNumber_Data_Label, 0);
      this.Controls.SetChildIndex(this._kNumber_Label, 0);
      this.Controls.SetChildIndex(this._registered_Data_Label, 0);
      this.Controls.SetChildIndex(this._storeInfo_Label, 0);
      this.Controls.SetChildIndex(this._countryCode_Label, 0);
      this.Controls.SetChildIndex(this._registerKiosk_Button, 0);
      this.Controls.SetChildIndex(this._contactServer_Label, 0);
      this.Controls.SetChildIndex(this._contactServer_Data, 0);
      this.Controls.SetChildIndex(this._testConnection_Button, 0);
      this.Controls.SetChildIndex(this.transparentLabel_instructions, 0);
      this.Controls.SetChildIndex(this.transparentLabel_instructionstxt, 0);
      this.Controls.SetChildIndex(this._countryCode_Data_Label, 0);
      this.Controls.SetChildIndex(this._cancelAutoLicense_Button, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

		#region IKioskViewTransition Members
		/// <summary>
		/// EnteringForm runs before any controller values are read. LoadSettings writes the server
		/// box, which can raise TextChanged and so call SettingChanged. That is why the change flag
		/// and the Save button are reset only after the loads.
		/// </summary>
		public void KioskViewActivated()
		{
			MyController.EnteringForm(); 
			LoadOneTimeSettings();
      LoadSettings();
      // _in_servername keeps the server name as shown on activation. PromptForVerify compares the
      // box against it to decide whether HandleAction has to save at all.
      _in_servername = _contactServer_Data.Text;
      m_haveChanges = false;
      btnSave.Enabled = false;
			SetCurrentStatus();
		}
  /// <summary>
  /// The controller decides whether this view is shown; the dummy always answers ShowComplete.
  /// </summary>
  public override ViewChange InitializeKioskFormView()
  {
    return MyController.ShouldShowForm();
  }
		#endregion

		#region Instance Methods

  #region Do quick check if servername has changed to bypass a verify if unneeded
    /// <summary>
    /// Returns false only when the server text is exactly equal, case included, to the value shown
    /// on activation. Any edit, even one that is later undone, counts as the same value again.
    /// </summary>
    protected bool PromptForVerify()
    {
      // initial logic of needing verification
      bool needsVerify = true;

      // turn off the verification dialog if servername has NOT changed
      if ( _in_servername.Equals( _contactServer_Data.Text ) )
        needsVerify = false;

      return needsVerify;
    }
  #endregion
  /// <summary>
  /// Example: the server box showed "srv1" on activation and now reads "srv2", so the controller
  /// gets "srv2" and SaveAllData runs. If it still reads "srv1", nothing is saved. Navigation
  /// happens in both cases, and SaveAllData's result is not checked.
  /// </summary>
  public override  void HandleAction() 
		{
      if (PromptForVerify() )
			{
          // store the servername
          MyController.ContactServer = _contactServer_Data.Text;
      
        MyController.SaveAllData();
      }
      MyController.NavigateOnAction();
    }

    /// <summary>
    /// LoadSourceData must come first so that CountryCode and KNumber return loaded values; its
    /// boolean result is ignored.
    /// </summary>
    private void LoadOneTimeSettings()
    {
      MyController.LoadSourceData();
      _countryCode_Data_Label.Text = MyController.CountryCode;
      _kNumber_Data_Label.Text = MyController.KNumber;
    }
    /// <summary>
    /// Runs on activation and again after a failed verify or register. Because it always disables
    /// the register button, those callers re-enable it afterwards from IsEnabled_LicenseButton.
    /// </summary>
    private void LoadSettings()
    {
      _testConnection_Button.Enabled 		= true;
      _prelicense_Button.Enabled = true; 

      // Verifylocation sets the state (IsEnabled_LicenseButton)

      _registerKiosk_Button.Enabled 		= false;

      _contactServer_Data.Text = MyController.ContactServer;

      _storeInfo_Data_Label.Text 		= MyController.StoreInformation;

    }

    /// <summary>
    /// Chooses one of three states. Unlicensed with a non-empty auto-license job id shows the
    /// auto-licensing text with the cancel button. Unlicensed with an empty id shows the unlicensed
    /// text without it. Licensed shows a multi-line summary and enables "RBMWanted". The text is
    /// assigned to the label's DatabaseKey. Any exception is logged at info level and leaves the
    /// label and button as they were.
    /// </summary>
    private void SetCurrentStatus()
    {
      IMediaSupport media = MediaSupport.Instance;
      try 
      {
       if ( ! RBMHelper.IsLicensed() )
        {
            String auto_job_id = RBMHelper.AutoLicenseJobID;
          if( auto_job_id.Length > 0 )
	      {
		    _registered_Data_Label.DatabaseKey = media.GetTextString( "FormRemoteManagementSetup.AutoLicensing" );
		    _cancelAutoLicense_Button.Visible = true;		    
	      }
	      else
	      {
		    _registered_Data_Label.DatabaseKey = media.GetTextString( "FormRemoteManagementSetup.Unlicensed" );
		    _cancelAutoLicense_Button.Visible = false;
	      }
        }
        else
        {
          string textMessage = media.GetTextString( "FormRemoteManagementSetup.Licensed" );
          string kioskLicense    = media.GetTextString( "FormRemoteManagementSetup.AsDevice" );
          string textLabel = media.GetTextString( "FormRemoteManagementSetup.LastResponse" );
	      
	      string when_licensed = RBMHelper.WhenLicensed();
          string machineCode = RBMHelper.ExtractLicenseValue( "machine.code" );

		   string last_msg = RBMHelper.FindLatestSvrCommunication();
          // Six lines joined by CRLF: licensed message, when licensed, the device caption, the
          // machine code, the last-response caption and the latest server message. The designer
          // placeholder text has the same six-line shape.
          _registered_Data_Label.DatabaseKey = textMessage+"\r\n"+	when_licensed + "\r\n" +
            kioskLicense  +
            "\r\n" + 	machineCode +"\r\n"+
            textLabel + "\r\n" + last_msg;
          Velneto.PM.EnablerManagement.EnablerManager.EnableThis( "RBMWanted" );
        }     		
      }
      catch (Exception e)
      {
	       _logger.LogInfo("exception accessing files in SetCurrentStatus "+e.ToString());
      } 
    }
/// <summary>
/// Any server edit marks the form as changed and turns on Save.
/// </summary>
private void SettingChanged()
   {
      btnSave.Enabled = true;
      m_haveChanges = true;
    }
    private void _testConnection_Button_Click(object sender, System.EventArgs e)
    {
      MyController.TestConnection();
    }
    /// <summary>
    /// On success the form leaves through saveAndExit. Otherwise the settings are reloaded, the
    /// register button follows the controller's verdict, and Update repaints at once before the
    /// handler returns.
    /// </summary>
    private void _preLicense_Click(object sender, System.EventArgs e)
    {
      bool licensed = MyController.Prelicense();
      if ( licensed )
      {
        saveAndExit();
      }
      else
      {
        LoadSettings();
        _registerKiosk_Button.Enabled = MyController.IsEnabled_LicenseButton;
	   this.Update();
      }
    }
    /// <summary>
    /// Same flow as the verify handler, except that on failure the status text is also refreshed,
    /// since a registration attempt can change the license state.
    /// </summary>
    private void _registerKiosk_Button_Click(object sender, System.EventArgs e)
    {
      bool success = MyController.RegisterKiosk();
      if ( success )
      {
        saveAndExit();
      }
      else
      {
        LoadSettings();
        _registerKiosk_Button.Enabled = MyController.IsEnabled_LicenseButton;
        SetCurrentStatus();
        this.Update();
      }
    }
    protected override void btnCancel_Click(object sender, System.EventArgs e)
    {
      MyController.CancelButtonClicked();
    }
    protected override void btnSave_Click(object sender, System.EventArgs e)
    {
       saveAndExit();
    }
    /// <summary>
    /// Example: with no edits since activation, Save or a successful license calls HandlePrevious.
    /// After any server edit it calls HandleAction, which still skips saving when the text matches
    /// the activation value.
    /// </summary>
    void saveAndExit()
    {
      // if nothing has changed, just go to previous
      if (!m_haveChanges)
        HandlePrevious();
      else
        HandleAction();
    }
    /// <summary>
    /// Each keystroke is pushed into the controller and marks a change, even when the text ends up
    /// equal to the activation value again.
    /// </summary>
    private void _contactServer_Data_TextChanged(object sender, System.EventArgs e)
    {
      MyController.ContactServer = _contactServer_Data.Text;
      SettingChanged();
    }


    /// <summary>
    /// Shows the wait dialog, then cancels the scheduled job by parsing the stored id as a Guid. A
    /// value that does not parse throws, and that exception or any later one is logged and skips
    /// the remaining steps. On success the id is cleared, a cancel status with the retailer address
    /// is posted, store information is emptied and "RBMNotWanted" is enabled. In every case the
    /// dialog is closed and activation is rerun, so the screen reloads and the status check hides
    /// the cancel button once the id is empty.
    /// </summary>
    private void _cancelAutoLicense_Button_Click(object sender, EventArgs e)
    {
       _logger.LogInfo( "Cancel AutoLicense ..." );
        MyPleaseWait = "Common.PleaseWait";
       try
       {
           String jobId=RBMHelper.AutoLicenseJobID;
           _logger.LogInfo( "Cancel JobScheduler JobId = [{0}]", jobId );
           JobScheduler jobSched = JobScheduler.Instance;
           jobSched.CancelJob( new System.Guid( jobId ) );
           
           RBMHelper.AutoLicenseJobID = "";
	       RBMHelper.PostAutoLicenseStatus( "Auto_Lic_Cancel", getRetailerAddress(), false );
	       MyController.StoreInformation ="";
           EnablerManager.EnableThis( "RBMNotWanted" );
       }
       catch (Exception ex) 

        {

             _logger.LogErr( ex.ToString() );

        }

       MyPleaseWait = null;
       KioskViewActivated();

      
     }

    /// <summary>
    /// Joins street, city and state with commas. A key that appears more than once takes its last
    /// value, and a missing key stays empty, so a store with only a city set gives ",city," with
    /// both commas kept.
    /// </summary>
    private string getRetailerAddress()
    {
        string Address1 = "", City = "", State = "";

        foreach (RetailerSettings.RetailerSettingsDefinition def in RetailerSettings.Available)
        {
            switch (def.KeyName)
            {
                case "StoreAddr1":
                    Address1 = def.KeyValue;
                    break;
                case "StoreCity":
                    City = def.KeyValue;
                    break;
                case "StoreState":
                    State = def.KeyValue;
                    break;
            }
        }

        return Address1 + "," + City + "," + State;
    }

    /// <summary>
    /// Write-only. A non-null value is a text key: it creates a new dialog, shows it and paints it
    /// immediately, because the work that follows runs on the UI thread. Null hides and disposes
    /// the current dialog, if there is one, and forgets it.
    /// </summary>
    private string MyPleaseWait
    {
        set
        {
            if (value == null)
            {
                if (_pleaseWaitBox != null)
                {
                    _pleaseWaitBox.Visible = false;
                    _pleaseWaitBox.Dispose();
                    _pleaseWaitBox = null;
                }
            }
            else
            {
                _pleaseWaitBox = new PleaseWaitDialog();
                _pleaseWaitBox.SetLabelText(value);
                _pleaseWaitBox.Visible = true;
                _pleaseWaitBox.Update();
            }
        }
    }
     #endregion
  
	}
 
}
