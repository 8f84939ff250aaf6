/*
 * Full-screen confirmation dialog: a message keyed "FormBackupSystem.RestartMsg" is shown over an
 * alert background, with OK and Cancel buttons that each forward the click to the controller. The
 * navigation-panel overrides return null keys and false visibility, so Previous and Start Over are
 * not offered and only the dialog's own buttons lead on. Timeouts are ignored.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Media;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Confirmation dialog shown before a system backup.
	/// </summary>
	public class FormBackupSystem : KioskFormBase, IKioskNavigationPanelSettings 
	{

		/// <summary>
		/// The form ignores the bool that OkBtnClicked returns.
		/// </summary>
		public interface IController
		{
			void CancelBtnClicked ();
			bool OkBtnClicked ();
		}
		private ImageBox msgBackground;
		private ImageButton btnOK;
		private ImageButton btnCancel;
		private System.ComponentModel.IContainer components;
		private TransparentLabel lblOK;
		private TransparentLabel lblCancel;
		private TransparentLabel lblDlgMessage;


		#region private structures
		LoggingHelper m_log = null;
		#endregion
		
		public FormBackupSystem( ViewSettings viewSettings ) : base( viewSettings )
		{
			InitializeComponent();
			m_log = new LoggingHelper("DPSFormBackupSystem");

		}	
        
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		
		/// <summary>
		/// Each SetChildIndex(…, 0) brings that control to the front, so the call order leaves
		/// msgBackground at the back and lblDlgMessage on top. Labels at y=536 overlap the 75-pixel
		/// buttons at y=464 by 3 pixels (464+75=539).
		/// </summary>
		private void InitializeComponent()
		{
			this.msgBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.btnOK = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btnCancel = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.lblOK = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblCancel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblDlgMessage = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.SuspendLayout();
			// 
			// msgBackground
			// 
			this.msgBackground.DatabaseKey = "Dialog.Background.Alert";
			this.msgBackground.Location = new System.Drawing.Point(224, 192);
			this.msgBackground.Name = "msgBackground";
			this.msgBackground.Size = new System.Drawing.Size(666, 417);
			this.msgBackground.TabIndex = 7;
			// 
			// btnOK
			// 
			this.btnOK.DatabaseKey = "Dialog.Button.OK";
			this.btnOK.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnOK.Hilighted = false;
			this.btnOK.Location = new System.Drawing.Point(441, 464);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 75);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "imageButton1";
			this.btnOK.TextAlignLocked = false;
			this.btnOK.TextColorKey = null;
			this.btnOK.TextDatabaseKey = null;
			this.btnOK.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnOK.TextMargin = 0;
			this.btnOK.TextOpacity = ((byte)(255));
			this.btnOK.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnOK.TextUseParentText = false;
			this.btnOK.Trimming = System.Drawing.StringTrimming.Word;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DatabaseKey = "Dialog.Button.Cancel";
			this.btnCancel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnCancel.Hilighted = false;
			this.btnCancel.Location = new System.Drawing.Point(609, 464);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 75);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "imageButton1";
			this.btnCancel.TextAlignLocked = false;
			this.btnCancel.TextColorKey = null;
			this.btnCancel.TextDatabaseKey = null;
			this.btnCancel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnCancel.TextMargin = 0;
			this.btnCancel.TextOpacity = ((byte)(255));
			this.btnCancel.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnCancel.TextUseParentText = false;
			this.btnCancel.Trimming = System.Drawing.StringTrimming.Word;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblOK
			// 
			this.lblOK.DatabaseKey = "Dialog.Button.OK";
			this.lblOK.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOK.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Body;
			this.lblOK.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblOK.Location = new System.Drawing.Point(441, 536);
			this.lblOK.Name = "lblOK";
			this.lblOK.Size = new System.Drawing.Size(75, 23);
			this.lblOK.TabIndex = 10;
			this.lblOK.Text = "lbl OK";
			this.lblOK.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblOK.TextAlignLocked = false;
			this.lblOK.TextColorKey = null;
			this.lblOK.TextDatabaseKey = "Dialog.Button.OK";
			this.lblOK.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Body;
			this.lblOK.TextMargin = 0;
			this.lblOK.TextOpacity = ((byte)(255));
			this.lblOK.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblOK.TextUseParentText = true;
			this.lblOK.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblCancel
			// 
			this.lblCancel.DatabaseKey = "CommonForm.Button.Cancel";
			this.lblCancel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCancel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Body;
			this.lblCancel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblCancel.Location = new System.Drawing.Point(609, 536);
			this.lblCancel.Name = "lblCancel";
			this.lblCancel.Size = new System.Drawing.Size(75, 23);
			this.lblCancel.TabIndex = 11;
			this.lblCancel.Text = "Cancel";
			this.lblCancel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblCancel.TextAlignLocked = false;
			this.lblCancel.TextColorKey = null;
			this.lblCancel.TextDatabaseKey = "CommonForm.Button.Cancel";
			this.lblCancel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Body;
			this.lblCancel.TextMargin = 0;
			this.lblCancel.TextOpacity = ((byte)(255));
			this.lblCancel.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblCancel.TextUseParentText = true;
			this.lblCancel.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblDlgMessage
			// 
			this.lblDlgMessage.DatabaseKey = "FormBackupSystem.RestartMsg";
			this.lblDlgMessage.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDlgMessage.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Body;
			this.lblDlgMessage.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblDlgMessage.Location = new System.Drawing.Point(342, 240);
			this.lblDlgMessage.Name = "lblDlgMessage";
			this.lblDlgMessage.Size = new System.Drawing.Size(431, 200);
			this.lblDlgMessage.TabIndex = 12;
			this.lblDlgMessage.Text = "Dlg Message";
			this.lblDlgMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblDlgMessage.TextAlignLocked = false;
			this.lblDlgMessage.TextColorKey = null;
			this.lblDlgMessage.TextDatabaseKey = "FormBackupSystem.RestartMsg";
			this.lblDlgMessage.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Body;
			this.lblDlgMessage.TextMargin = 0;
			this.lblDlgMessage.TextOpacity = ((byte)(255));
			this.lblDlgMessage.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblDlgMessage.TextUseParentText = true;
			this.lblDlgMessage.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// FormBackupSystem
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ButtonPlatformVisible = false;
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.lblDlgMessage);
			this.Controls.Add(this.lblCancel);
			this.Controls.Add(this.lblOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.msgBackground);
			this.MessageText = "";
			this.MessageVisible = false;
			this.Name = "FormBackupSystem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Controls.SetChildIndex(this.msgBackground, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblOK, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.lblDlgMessage, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The null keys here and below go with the false visibility flags to keep Previous and
		/// Start Over off the panel.
		/// </summary>
		public override string PreviousTextKey
		{
			get {return null;}
		}

		public override string StartOverBtnKey
		{
			get {return null;}
		}

		public override bool PreviousVisible
		{
			get{return false;}
		}

		public override string PreviousBtnKey
		{
			get {return null;}
		}

		public override string StartOverTextKey
		{
			get {return null;}
		}

		public override bool StartOverVisible
		{
			get {return false;}
		}


		/// <summary>
		/// Empty override: the dialog stays open on timeout.
		/// </summary>
		public override void HandleTimeout()
		{}

		#region properties
		/// <summary>
		/// Casts the base Controller on each use. A controller that does not implement IController
		/// throws InvalidCastException at the first click.
		/// </summary>
		private IController MyController { get { return (IController)Controller; } }
		#endregion

		#region event handlers
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			MyController.OkBtnClicked();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			MyController.CancelBtnClicked();
		}
		#endregion


	}
}
