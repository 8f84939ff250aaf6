/*
 * Provides a base kiosk setup screen that derived forms fill in: a title, four image buttons with
 * labels beneath them, a Done button and a version label. The controls are protected so subclasses
 * can set their text and wire their handlers. Done calls HandlePrevious through a virtual handler.
 * The property overrides hide the Previous and Start Over navigation, and timeouts are ignored.
 * The constructor that takes ViewSettings also fills the version label, while the parameterless
 * one serves the designer.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Summary description for FormSetupButtonBase.
	/// </summary>
	public class FormSetupButtonBase : KioskFormBase, IKioskNavigationPanelSettings, IKioskVersionLabelSettings
	{
		#region Start in designer
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imgPanel1;
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imgBtnPanel;
		protected Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblTitle;
		protected Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lbl4;
		protected Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lbl3;
		protected Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lbl2;
		protected Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lbl1;
		protected Velneto.RetailPlatform.Gui.WinForm.ImageButton btn4;
		protected Velneto.RetailPlatform.Gui.WinForm.ImageButton btn3;
		protected Velneto.RetailPlatform.Gui.WinForm.ImageButton btn2;
		protected Velneto.RetailPlatform.Gui.WinForm.ImageButton btn1;
		protected Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblDone;
		protected Velneto.RetailPlatform.Gui.WinForm.ImageButton btnDone;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel VersionLabel;

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Disposes the designer's component container, if any, before base disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Each SetChildIndex(x, 0) at the end moves x to the front, so the last one called,
		/// VersionLabel, ends up topmost and imgPanel1 ends up behind everything.
		/// </summary>
		private void InitializeComponent()
		{
			this.imgPanel1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imgBtnPanel = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.lblTitle = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lbl4 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lbl3 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lbl2 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lbl1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btn4 = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btn3 = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btn2 = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btn1 = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.lblDone = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnDone = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.VersionLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.SuspendLayout();
			// 
			// imgPanel1
			// 
			this.imgPanel1.DatabaseKey = "FormStartupServices.StartupPlatform";
			this.imgPanel1.Location = new System.Drawing.Point(0, 9);
			this.imgPanel1.Name = "imgPanel1";
			this.imgPanel1.Size = new System.Drawing.Size(1024, 741);
			this.imgPanel1.TabIndex = 7;
			this.imgPanel1.TabStop = false;
			// 
			// imgBtnPanel
			// 
			this.imgBtnPanel.DatabaseKey = "FormAdminMain.SetupPlatform";
			this.imgBtnPanel.Location = new System.Drawing.Point(130, 74);
			this.imgBtnPanel.Name = "imgBtnPanel";
			this.imgBtnPanel.Size = new System.Drawing.Size(775, 595);
			this.imgBtnPanel.TabIndex = 8;
			this.imgBtnPanel.TabStop = false;
			// 
			// lblTitle
			// 
			this.lblTitle.DatabaseKey = "FormBase.lblAdmin";
			this.lblTitle.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblTitle.Location = new System.Drawing.Point(150, 91);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(719, 18);
			this.lblTitle.TabIndex = 9;
			this.lblTitle.Text = "TitleLbl";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblTitle.TextAlignLocked = false;
			this.lblTitle.TextColorKey = null;
			this.lblTitle.TextDatabaseKey = "FormBase.lblAdmin";
			this.lblTitle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lblTitle.TextMargin = 0;
			this.lblTitle.TextOpacity = ((System.Byte)(255));
			this.lblTitle.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblTitle.TextUseParentText = true;
			this.lblTitle.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lbl4
			// 
			this.lbl4.DatabaseKey = "";
			this.lbl4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbl4.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lbl4.Location = new System.Drawing.Point(703, 230);
			this.lbl4.Name = "lbl4";
			this.lbl4.Size = new System.Drawing.Size(139, 57);
			this.lbl4.TabIndex = 19;
			this.lbl4.Text = "Label4";
			this.lbl4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbl4.TextAlignLocked = false;
			this.lbl4.TextColorKey = null;
			this.lbl4.TextDatabaseKey = "";
			this.lbl4.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl4.TextMargin = 0;
			this.lbl4.TextOpacity = ((System.Byte)(255));
			this.lbl4.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lbl4.TextUseParentText = true;
			this.lbl4.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lbl3
			// 
			this.lbl3.DatabaseKey = "";
			this.lbl3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbl3.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lbl3.Location = new System.Drawing.Point(537, 230);
			this.lbl3.Name = "lbl3";
			this.lbl3.Size = new System.Drawing.Size(139, 57);
			this.lbl3.TabIndex = 17;
			this.lbl3.Text = "Label3";
			this.lbl3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbl3.TextAlignLocked = false;
			this.lbl3.TextColorKey = null;
			this.lbl3.TextDatabaseKey = "";
			this.lbl3.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl3.TextMargin = 0;
			this.lbl3.TextOpacity = ((System.Byte)(255));
			this.lbl3.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lbl3.TextUseParentText = true;
			this.lbl3.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lbl2
			// 
			this.lbl2.DatabaseKey = "";
			this.lbl2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbl2.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lbl2.Location = new System.Drawing.Point(370, 230);
			this.lbl2.Name = "lbl2";
			this.lbl2.Size = new System.Drawing.Size(139, 57);
			this.lbl2.TabIndex = 15;
			this.lbl2.Text = "Label2";
			this.lbl2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbl2.TextAlignLocked = false;
			this.lbl2.TextColorKey = null;
			this.lbl2.TextDatabaseKey = "";
			this.lbl2.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl2.TextMargin = 0;
			this.lbl2.TextOpacity = ((System.Byte)(255));
			this.lbl2.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lbl2.TextUseParentText = true;
			this.lbl2.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lbl1
			// 
			this.lbl1.DatabaseKey = "";
			this.lbl1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbl1.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lbl1.Location = new System.Drawing.Point(204, 230);
			this.lbl1.Name = "lbl1";
			this.lbl1.Size = new System.Drawing.Size(139, 57);
			this.lbl1.TabIndex = 13;
			this.lbl1.Text = "Label1";
			this.lbl1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbl1.TextAlignLocked = false;
			this.lbl1.TextColorKey = null;
			this.lbl1.TextDatabaseKey = "";
			this.lbl1.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lbl1.TextMargin = 0;
			this.lbl1.TextOpacity = ((System.Byte)(255));
			this.lbl1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lbl1.TextUseParentText = true;
			this.lbl1.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btn4
			// 
			this.btn4.DatabaseKey = "FormAdminMain.btn";
			this.btn4.FontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn4.Hilighted = false;
			this.btn4.IdentifierForControl = null;
			this.btn4.Location = new System.Drawing.Point(727, 142);
			this.btn4.Name = "btn4";
			this.btn4.Size = new System.Drawing.Size(85, 85);
			this.btn4.StaticContentControl = true;
			this.btn4.TabIndex = 18;
			this.btn4.Text = null;
			this.btn4.TextAlignLocked = false;
			this.btn4.TextColorKey = null;
			this.btn4.TextDatabaseKey = null;
			this.btn4.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn4.TextMargin = 0;
			this.btn4.TextOpacity = ((System.Byte)(255));
			this.btn4.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btn4.TextUseParentText = false;
			this.btn4.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btn3
			// 
			this.btn3.DatabaseKey = "FormAdminMain.btn";
			this.btn3.FontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn3.Hilighted = false;
			this.btn3.IdentifierForControl = null;
			this.btn3.Location = new System.Drawing.Point(561, 142);
			this.btn3.Name = "btn3";
			this.btn3.Size = new System.Drawing.Size(85, 85);
			this.btn3.StaticContentControl = true;
			this.btn3.TabIndex = 16;
			this.btn3.Text = null;
			this.btn3.TextAlignLocked = false;
			this.btn3.TextColorKey = null;
			this.btn3.TextDatabaseKey = null;
			this.btn3.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn3.TextMargin = 0;
			this.btn3.TextOpacity = ((System.Byte)(255));
			this.btn3.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btn3.TextUseParentText = false;
			this.btn3.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btn2
			// 
			this.btn2.DatabaseKey = "FormAdminMain.btn";
			this.btn2.FontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn2.Hilighted = false;
			this.btn2.IdentifierForControl = null;
			this.btn2.Location = new System.Drawing.Point(394, 142);
			this.btn2.Name = "btn2";
			this.btn2.Size = new System.Drawing.Size(85, 85);
			this.btn2.StaticContentControl = true;
			this.btn2.TabIndex = 14;
			this.btn2.Text = null;
			this.btn2.TextAlignLocked = false;
			this.btn2.TextColorKey = null;
			this.btn2.TextDatabaseKey = null;
			this.btn2.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn2.TextMargin = 0;
			this.btn2.TextOpacity = ((System.Byte)(255));
			this.btn2.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btn2.TextUseParentText = false;
			this.btn2.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btn1
			// 
			this.btn1.DatabaseKey = "FormAdminMain.btn";
			this.btn1.FontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn1.Hilighted = false;
			this.btn1.IdentifierForControl = null;
			this.btn1.Location = new System.Drawing.Point(228, 142);
			this.btn1.Name = "btn1";
			this.btn1.Size = new System.Drawing.Size(85, 85);
			this.btn1.StaticContentControl = true;
			this.btn1.TabIndex = 12;
			this.btn1.Text = null;
			this.btn1.TextAlignLocked = false;
			this.btn1.TextColorKey = null;
			this.btn1.TextDatabaseKey = null;
			this.btn1.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btn1.TextMargin = 0;
			this.btn1.TextOpacity = ((System.Byte)(255));
			this.btn1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btn1.TextUseParentText = false;
			this.btn1.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblDone
			// 
			this.lblDone.DatabaseKey = "CommonForm.Button.Done";
			this.lblDone.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDone.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lblDone.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblDone.Location = new System.Drawing.Point(882, 717);
			this.lblDone.Name = "lblDone";
			this.lblDone.Size = new System.Drawing.Size(122, 22);
			this.lblDone.TabIndex = 188;
			this.lblDone.Text = "SaveBtn";
			this.lblDone.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblDone.TextAlignLocked = false;
			this.lblDone.TextColorKey = null;
			this.lblDone.TextDatabaseKey = "CommonForm.Button.Done";
			this.lblDone.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.lblDone.TextMargin = 0;
			this.lblDone.TextOpacity = ((System.Byte)(255));
			this.lblDone.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblDone.TextUseParentText = true;
			this.lblDone.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnDone
			// 
			this.btnDone.DatabaseKey = "CommonForm.btnSave";
			this.btnDone.FontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btnDone.Hilighted = false;
			this.btnDone.IdentifierForControl = null;
			this.btnDone.Location = new System.Drawing.Point(903, 627);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(85, 85);
			this.btnDone.StaticContentControl = true;
			this.btnDone.TabIndex = 187;
			this.btnDone.Text = null;
			this.btnDone.TextAlignLocked = false;
			this.btnDone.TextColorKey = null;
			this.btnDone.TextDatabaseKey = null;
			this.btnDone.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.AreaButton;
			this.btnDone.TextMargin = 0;
			this.btnDone.TextOpacity = ((System.Byte)(255));
			this.btnDone.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnDone.TextUseParentText = false;
			this.btnDone.Trimming = System.Drawing.StringTrimming.Word;
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// VersionLabel
			// 
			this.VersionLabel.DatabaseKey = null;
			this.VersionLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.VersionLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.VersionLabel.ForeColor = System.Drawing.Color.White;
			this.VersionLabel.Location = new System.Drawing.Point(680, 750);
			this.VersionLabel.Name = "VersionLabel";
			this.VersionLabel.Size = new System.Drawing.Size(312, 16);
			this.VersionLabel.TabIndex = 189;
			this.VersionLabel.Text = "APEX Version....";
			this.VersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.VersionLabel.TextAlignLocked = false;
			this.VersionLabel.TextColorKey = null;
			this.VersionLabel.TextDatabaseKey = null;
			this.VersionLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Foreground;
			this.VersionLabel.TextMargin = 0;
			this.VersionLabel.TextOpacity = ((System.Byte)(255));
			this.VersionLabel.TextTrimming = System.Drawing.StringTrimming.Word;
			this.VersionLabel.TextUseParentText = true;
			this.VersionLabel.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// FormSetupButtonBase
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ButtonPlatformVisible = false;
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.VersionLabel);
			this.Controls.Add(this.lblDone);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.lbl4);
			this.Controls.Add(this.lbl3);
			this.Controls.Add(this.lbl2);
			this.Controls.Add(this.lbl1);
			this.Controls.Add(this.btn4);
			this.Controls.Add(this.btn3);
			this.Controls.Add(this.btn2);
			this.Controls.Add(this.btn1);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.imgBtnPanel);
			this.Controls.Add(this.imgPanel1);
			this.MessageVisible = false;
			this.Name = "FormSetupButtonBase";
			this.Controls.SetChildIndex(this.imgPanel1, 0);
			this.Controls.SetChildIndex(this.imgBtnPanel, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.Controls.SetChildIndex(this.btn1, 0);
			this.Controls.SetChildIndex(this.btn2, 0);
			this.Controls.SetChildIndex(this.btn3, 0);
			this.Controls.SetChildIndex(this.btn4, 0);
			this.Controls.SetChildIndex(this.lbl1, 0);
			this.Controls.SetChildIndex(this.lbl2, 0);
			this.Controls.SetChildIndex(this.lbl3, 0);
			this.Controls.SetChildIndex(this.lbl4, 0);
			this.Controls.SetChildIndex(this.btnDone, 0);
			this.Controls.SetChildIndex(this.lblDone, 0);
			this.Controls.SetChildIndex(this.VersionLabel, 0);
			this.ResumeLayout(false);

		}


		#endregion

		#region No Start in designer

		/// <summary>
		/// The version text is set after InitializeComponent because the label exists only once
		/// that call has run.
		/// </summary>
		public FormSetupButtonBase(ViewSettings viewSettings) : base(viewSettings)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			//Set the version label
			VersionLabel.Text = VersionService.ProductVersion;
		}

		/// <summary>
		/// This constructor leaves the label's placeholder text in place.
		/// </summary>
		public FormSetupButtonBase()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		#region IKioskFormState Property Overrides
		/// <summary>
		/// The null keys and false visibility in this region turn off the Previous and Start Over
		/// buttons on this screen.
		/// </summary>
		public override string PreviousTextKey
		{
			get
			{
				return null;
			}
		}
		public override string StartOverBtnKey
		{
			get
			{
				return null;
			}
		}
		public override bool PreviousVisible
		{
			get
			{
				return false;
			}
		}
		public override string PreviousBtnKey
		{
			get
			{
				return null;
			}
		}
		public override string StartOverTextKey
		{
			get
			{
				return null;
			}
		}
		public override bool StartOverVisible
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region IKioskMainForm Member Overrides
		/// <summary>
		/// Left empty, so a kiosk timeout does nothing on these screens.
		/// </summary>
		public override void HandleTimeout()
		{
		}
		#endregion

		public bool VersionLabelVisible
		{
			get{return false;}
		}

		#endregion No Start in designer

		#region Event Handlers
		/// <summary>
		/// Virtual so that derived screens can replace the default return to the previous screen.
		/// </summary>
		protected virtual void btnDone_Click(object sender, System.EventArgs e)
		{
			//Do the back clicked action
			HandlePrevious();
		}

		#endregion

	}
}
