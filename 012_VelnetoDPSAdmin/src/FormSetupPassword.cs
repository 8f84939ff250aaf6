/*
 * Lets an operator change two passwords: an admin password that can be switched on or off, and a
 * service password, with new values handed to a controller. KioskViewActivated reloads controller
 * data, reads the enabled flag, clears all six fields, resets both change flags and disables Save.
 * Typing in a field sets that group's change flag and enables Save. On Save, each group that
 * changed must pass three checks: the old value matches the controller's current one, the new
 * value has only letters and digits, and new equals confirm. The first failure shows a message,
 * clears fields and stops; otherwise the setters run, then SaveBtnClicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.DPS.Admin
{
	public class FormSetupPassword : Velneto.DPS.Admin.FormSetupBase, IKioskViewTransition
	{
		/// <summary>
		/// Calls the view makes on its controller; the enabled toggle is written through
		/// SetPasswordEnabled as soon as it is clicked, while the passwords are written only from
		/// Save.
		/// </summary>
		public interface IController
		{
			void SaveBtnClicked();
			void CancelBtnClicked();
			void RefreshData();
			bool GetPasswordEnabled();
			void SetPasswordEnabled(bool bEnabled);
			string GetPassword();
			void SetPassword(string strPassword);
			string GetSvcPassword();
			void SetSvcPassword(string strPassword);
		}

		public FormSetupPassword(ViewSettings viewSettings) : base(viewSettings)
		{
			InitializeComponent();
			lblTitle.DatabaseKey = "FormSetupPassword.lblTitle";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Private Methods
		/// <summary>
		/// The base Controller must implement IController, or this cast throws
		/// InvalidCastException.
		/// </summary>
		private FormSetupPassword.IController MyController
		{
			get
			{
				return (FormSetupPassword.IController)Controller;
			}
		}

		private void SettingChanged()
		{
			btnSave.Enabled = true;
		}

		private void RefreshView()
		{
			// Only the admin group is enabled or disabled here; the service fields stay editable
			// whatever the toggle says.
			editOldPassword.Enabled = m_bAdminEnabled;
			editNewPassword.Enabled = m_bAdminEnabled;
			editConfirmPassword.Enabled = m_bAdminEnabled;

			string strColor;

			if (m_bAdminEnabled)
			{
				strColor = "default";
				editOldPassword.Focus();
			}
			else
			{
				strColor = "FormSetupPassword.disabled";
			}

			lblOldPassword.TextColorKey = strColor;
			lblNewPassword.TextColorKey = strColor;
			lblConfirmPassword.TextColorKey = strColor;
			lblOldPwdHint.TextColorKey = strColor;
			lblNewPwdHint.TextColorKey = strColor;
			lblConfirmHint.TextColorKey = strColor;
		}

		/// <summary>
		/// Looks up each one-character substring in validChars; "ab1" returns true and "ab-1"
		/// returns false at '-'. An empty string skips the loop and returns true, so an empty new
		/// password passes.
		/// </summary>
		bool isValidPassword(string pwd)
		{
			for (int i = 0; i < pwd.Length; i++)
			{
				string chkPosition = pwd.Substring(i, 1);
				if (validChars.IndexOf(chkPosition) < 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// ASCII letters and digits only, so spaces, punctuation and accented letters are rejected.
		/// </summary>
		private const string validChars = "AaBbCcDdEeFfGgHhIiJjKkLlMmNnOoPpQqRrSsTtUuVvWwXxYyZz1234567890";

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.adminPwdPanel = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.lblAdminPwdHeader = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnEnable = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblPasswordEnabled = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblOldPassword = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblNewPassword = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblConfirmPassword = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageBox1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageBox2 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageBox3 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.editOldPassword = new System.Windows.Forms.TextBox();
			this.editNewPassword = new System.Windows.Forms.TextBox();
			this.editConfirmPassword = new System.Windows.Forms.TextBox();
			this.lblOldPwdHint = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblNewPwdHint = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblConfirmHint = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.svcPwdPanel = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.lblServicePwdHeader = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblOldSvcPassword = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblNewSvcPassword = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblConfirmSvcPassword = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageBox4 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageBox5 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageBox6 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.editOldSvcPassword = new System.Windows.Forms.TextBox();
			this.editNewSvcPassword = new System.Windows.Forms.TextBox();
			this.editConfirmSvcPassword = new System.Windows.Forms.TextBox();
			this.lblOldSvcPwdHint = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblNewSvcPwdHint = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblConfirmSvcPwdHint = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.SuspendLayout();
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
			// adminPwdPanel
			// 
			this.adminPwdPanel.DatabaseKey = "CommonAdminForm.SetupPlatform6";
			this.adminPwdPanel.Location = new System.Drawing.Point(41, 88);
			this.adminPwdPanel.Name = "adminPwdPanel";
			this.adminPwdPanel.Size = new System.Drawing.Size(458, 352);
			this.adminPwdPanel.TabIndex = 1;
			this.adminPwdPanel.TabStop = false;
			// 
			// lblAdminPwdHeader
			// 
			this.lblAdminPwdHeader.DatabaseKey = "FormSetupPassword.lblAdminHeading";
			this.lblAdminPwdHeader.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAdminPwdHeader.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblAdminPwdHeader.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAdminPwdHeader.Location = new System.Drawing.Point(43, 55);
			this.lblAdminPwdHeader.Name = "lblAdminPwdHeader";
			this.lblAdminPwdHeader.Size = new System.Drawing.Size(456, 29);
			this.lblAdminPwdHeader.TabIndex = 5;
			this.lblAdminPwdHeader.Text = "AdminPwdLbl";
			this.lblAdminPwdHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblAdminPwdHeader.TextAlignLocked = false;
			this.lblAdminPwdHeader.TextColorKey = null;
			this.lblAdminPwdHeader.TextDatabaseKey = "FormSetupPassword.lblAdminHeading";
			this.lblAdminPwdHeader.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblAdminPwdHeader.TextMargin = 0;
			this.lblAdminPwdHeader.TextOpacity = 255;
			this.lblAdminPwdHeader.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAdminPwdHeader.TextUseParentText = true;
			this.lblAdminPwdHeader.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnEnable
			// 
			this.btnEnable.Checked = false;
			this.btnEnable.DatabaseKey = "CommonAdminForm.Checkbox";
			this.btnEnable.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
			this.btnEnable.Hilighted = false;
			this.btnEnable.Location = new System.Drawing.Point(63, 105);
			this.btnEnable.Name = "btnEnable";
			this.btnEnable.Size = new System.Drawing.Size(43, 43);
			this.btnEnable.TabIndex = 15;
			this.btnEnable.Text = "btnEnable";
			this.btnEnable.TextAlignLocked = false;
			this.btnEnable.TextColorKey = null;
			this.btnEnable.TextDatabaseKey = null;
			this.btnEnable.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
			this.btnEnable.TextMargin = 0;
			this.btnEnable.TextOpacity = 255;
			this.btnEnable.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnEnable.TextUseParentText = false;
			this.btnEnable.Trimming = System.Drawing.StringTrimming.Word;
			this.btnEnable.Click += new System.EventHandler(this.btnEnable_Click);
			// 
			// lblPasswordEnabled
			// 
			this.lblPasswordEnabled.DatabaseKey = "FormSetupPassword.lblPasswordEnabled";
			this.lblPasswordEnabled.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPasswordEnabled.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblPasswordEnabled.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblPasswordEnabled.Location = new System.Drawing.Point(116, 105);
			this.lblPasswordEnabled.Name = "lblPasswordEnabled";
			this.lblPasswordEnabled.Size = new System.Drawing.Size(367, 40);
			this.lblPasswordEnabled.TabIndex = 10;
			this.lblPasswordEnabled.Text = "lblPasswordEnabled";
			this.lblPasswordEnabled.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblPasswordEnabled.TextAlignLocked = false;
			this.lblPasswordEnabled.TextColorKey = null;
			this.lblPasswordEnabled.TextDatabaseKey = "FormSetupPassword.lblPasswordEnabled";
			this.lblPasswordEnabled.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblPasswordEnabled.TextMargin = 0;
			this.lblPasswordEnabled.TextOpacity = 255;
			this.lblPasswordEnabled.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblPasswordEnabled.TextUseParentText = true;
			this.lblPasswordEnabled.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblOldPassword
			// 
			this.lblOldPassword.DatabaseKey = "FormSetupPassword.lblOldPassword";
			this.lblOldPassword.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOldPassword.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblOldPassword.Location = new System.Drawing.Point(64, 166);
			this.lblOldPassword.Name = "lblOldPassword";
			this.lblOldPassword.Size = new System.Drawing.Size(419, 16);
			this.lblOldPassword.TabIndex = 20;
			this.lblOldPassword.Text = "OldPasswordLbl";
			this.lblOldPassword.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblOldPassword.TextAlignLocked = false;
			this.lblOldPassword.TextColorKey = null;
			this.lblOldPassword.TextDatabaseKey = "FormSetupPassword.lblOldPassword";
			this.lblOldPassword.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldPassword.TextMargin = 0;
			this.lblOldPassword.TextOpacity = 255;
			this.lblOldPassword.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblOldPassword.TextUseParentText = true;
			this.lblOldPassword.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblNewPassword
			// 
			this.lblNewPassword.DatabaseKey = "FormSetupPassword.lblNewPassword";
			this.lblNewPassword.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNewPassword.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblNewPassword.Location = new System.Drawing.Point(64, 256);
			this.lblNewPassword.Name = "lblNewPassword";
			this.lblNewPassword.Size = new System.Drawing.Size(419, 16);
			this.lblNewPassword.TabIndex = 40;
			this.lblNewPassword.Text = "lblNewPassword";
			this.lblNewPassword.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblNewPassword.TextAlignLocked = false;
			this.lblNewPassword.TextColorKey = null;
			this.lblNewPassword.TextDatabaseKey = "FormSetupPassword.lblNewPassword";
			this.lblNewPassword.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewPassword.TextMargin = 0;
			this.lblNewPassword.TextOpacity = 255;
			this.lblNewPassword.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblNewPassword.TextUseParentText = true;
			this.lblNewPassword.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblConfirmPassword
			// 
			this.lblConfirmPassword.DatabaseKey = "FormSetupPassword.lblConfirmPassword";
			this.lblConfirmPassword.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblConfirmPassword.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblConfirmPassword.Location = new System.Drawing.Point(64, 346);
			this.lblConfirmPassword.Name = "lblConfirmPassword";
			this.lblConfirmPassword.Size = new System.Drawing.Size(419, 16);
			this.lblConfirmPassword.TabIndex = 55;
			this.lblConfirmPassword.Text = "lblConfirmPassword";
			this.lblConfirmPassword.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblConfirmPassword.TextAlignLocked = false;
			this.lblConfirmPassword.TextColorKey = null;
			this.lblConfirmPassword.TextDatabaseKey = "FormSetupPassword.lblConfirmPassword";
			this.lblConfirmPassword.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmPassword.TextMargin = 0;
			this.lblConfirmPassword.TextOpacity = 255;
			this.lblConfirmPassword.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblConfirmPassword.TextUseParentText = true;
			this.lblConfirmPassword.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageBox1
			// 
			this.imageBox1.DatabaseKey = "CommonAdminForm.PwdFieldBig";
			this.imageBox1.Location = new System.Drawing.Point(64, 186);
			this.imageBox1.Name = "imageBox1";
			this.imageBox1.Size = new System.Drawing.Size(350, 29);
			this.imageBox1.TabIndex = 25;
			this.imageBox1.TabStop = false;
			// 
			// imageBox2
			// 
			this.imageBox2.DatabaseKey = "CommonAdminForm.PwdFieldBig";
			this.imageBox2.Location = new System.Drawing.Point(64, 276);
			this.imageBox2.Name = "imageBox2";
			this.imageBox2.Size = new System.Drawing.Size(350, 29);
			this.imageBox2.TabIndex = 45;
			this.imageBox2.TabStop = false;
			// 
			// imageBox3
			// 
			this.imageBox3.DatabaseKey = "CommonAdminForm.PwdFieldBig";
			this.imageBox3.Location = new System.Drawing.Point(64, 366);
			this.imageBox3.Name = "imageBox3";
			this.imageBox3.Size = new System.Drawing.Size(350, 29);
			this.imageBox3.TabIndex = 60;
			this.imageBox3.TabStop = false;
			// 
			// editOldPassword
			// 
			this.editOldPassword.BackColor = System.Drawing.Color.White;
			this.editOldPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editOldPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editOldPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.editOldPassword.Location = new System.Drawing.Point(72, 190);
			this.editOldPassword.MaxLength = 16;
			this.editOldPassword.Name = "editOldPassword";
			this.editOldPassword.PasswordChar = '*';
			this.editOldPassword.Size = new System.Drawing.Size(334, 22);
			this.editOldPassword.TabIndex = 30;
			this.editOldPassword.Text = "";
			this.editOldPassword.TextChanged += new System.EventHandler(this.editOldPassword_TextChanged);
			// 
			// editNewPassword
			// 
			this.editNewPassword.BackColor = System.Drawing.Color.White;
			this.editNewPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editNewPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editNewPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.editNewPassword.Location = new System.Drawing.Point(72, 280);
			this.editNewPassword.MaxLength = 16;
			this.editNewPassword.Name = "editNewPassword";
			this.editNewPassword.PasswordChar = '*';
			this.editNewPassword.Size = new System.Drawing.Size(334, 22);
			this.editNewPassword.TabIndex = 47;
			this.editNewPassword.Text = "";
			this.editNewPassword.TextChanged += new System.EventHandler(this.editNewPassword_TextChanged);
			// 
			// editConfirmPassword
			// 
			this.editConfirmPassword.BackColor = System.Drawing.Color.White;
			this.editConfirmPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editConfirmPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editConfirmPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.editConfirmPassword.Location = new System.Drawing.Point(72, 370);
			this.editConfirmPassword.MaxLength = 16;
			this.editConfirmPassword.Name = "editConfirmPassword";
			this.editConfirmPassword.PasswordChar = '*';
			this.editConfirmPassword.Size = new System.Drawing.Size(334, 22);
			this.editConfirmPassword.TabIndex = 65;
			this.editConfirmPassword.Text = "";
			this.editConfirmPassword.TextChanged += new System.EventHandler(this.editConfirmPassword_TextChanged);
			// 
			// lblOldPwdHint
			// 
			this.lblOldPwdHint.DatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblOldPwdHint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOldPwdHint.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldPwdHint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblOldPwdHint.Location = new System.Drawing.Point(64, 222);
			this.lblOldPwdHint.Name = "lblOldPwdHint";
			this.lblOldPwdHint.Size = new System.Drawing.Size(419, 16);
			this.lblOldPwdHint.TabIndex = 35;
			this.lblOldPwdHint.Text = "OldPwdHintLbl";
			this.lblOldPwdHint.TextAlignLocked = false;
			this.lblOldPwdHint.TextColorKey = null;
			this.lblOldPwdHint.TextDatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblOldPwdHint.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldPwdHint.TextMargin = 0;
			this.lblOldPwdHint.TextOpacity = 255;
			this.lblOldPwdHint.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblOldPwdHint.TextUseParentText = true;
			this.lblOldPwdHint.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblNewPwdHint
			// 
			this.lblNewPwdHint.DatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblNewPwdHint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNewPwdHint.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewPwdHint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblNewPwdHint.Location = new System.Drawing.Point(64, 312);
			this.lblNewPwdHint.Name = "lblNewPwdHint";
			this.lblNewPwdHint.Size = new System.Drawing.Size(419, 16);
			this.lblNewPwdHint.TabIndex = 50;
			this.lblNewPwdHint.Text = "NewPwdHintLbl";
			this.lblNewPwdHint.TextAlignLocked = false;
			this.lblNewPwdHint.TextColorKey = null;
			this.lblNewPwdHint.TextDatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblNewPwdHint.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewPwdHint.TextMargin = 0;
			this.lblNewPwdHint.TextOpacity = 255;
			this.lblNewPwdHint.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblNewPwdHint.TextUseParentText = true;
			this.lblNewPwdHint.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblConfirmHint
			// 
			this.lblConfirmHint.DatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblConfirmHint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblConfirmHint.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmHint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblConfirmHint.Location = new System.Drawing.Point(64, 402);
			this.lblConfirmHint.Name = "lblConfirmHint";
			this.lblConfirmHint.Size = new System.Drawing.Size(419, 16);
			this.lblConfirmHint.TabIndex = 70;
			this.lblConfirmHint.Text = "ConfirmHintLbl";
			this.lblConfirmHint.TextAlignLocked = false;
			this.lblConfirmHint.TextColorKey = null;
			this.lblConfirmHint.TextDatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblConfirmHint.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmHint.TextMargin = 0;
			this.lblConfirmHint.TextOpacity = 255;
			this.lblConfirmHint.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblConfirmHint.TextUseParentText = true;
			this.lblConfirmHint.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// svcPwdPanel
			// 
			this.svcPwdPanel.DatabaseKey = "CommonAdminForm.SetupPlatform6";
			this.svcPwdPanel.Location = new System.Drawing.Point(526, 88);
			this.svcPwdPanel.Name = "svcPwdPanel";
			this.svcPwdPanel.Size = new System.Drawing.Size(458, 352);
			this.svcPwdPanel.TabIndex = 2;
			this.svcPwdPanel.TabStop = false;
			// 
			// lblServicePwdHeader
			// 
			this.lblServicePwdHeader.DatabaseKey = "FormSetupPassword.lblServiceHeading";
			this.lblServicePwdHeader.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblServicePwdHeader.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblServicePwdHeader.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblServicePwdHeader.Location = new System.Drawing.Point(526, 55);
			this.lblServicePwdHeader.Name = "lblServicePwdHeader";
			this.lblServicePwdHeader.Size = new System.Drawing.Size(456, 29);
			this.lblServicePwdHeader.TabIndex = 100;
			this.lblServicePwdHeader.Text = "ServicePwdLbl";
			this.lblServicePwdHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblServicePwdHeader.TextAlignLocked = false;
			this.lblServicePwdHeader.TextColorKey = null;
			this.lblServicePwdHeader.TextDatabaseKey = "FormSetupPassword.lblServiceHeading";
			this.lblServicePwdHeader.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblServicePwdHeader.TextMargin = 0;
			this.lblServicePwdHeader.TextOpacity = 255;
			this.lblServicePwdHeader.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblServicePwdHeader.TextUseParentText = true;
			this.lblServicePwdHeader.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblOldSvcPassword
			// 
			this.lblOldSvcPassword.DatabaseKey = "FormSetupPassword.lblOldPassword";
			this.lblOldSvcPassword.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOldSvcPassword.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldSvcPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblOldSvcPassword.Location = new System.Drawing.Point(548, 106);
			this.lblOldSvcPassword.Name = "lblOldSvcPassword";
			this.lblOldSvcPassword.Size = new System.Drawing.Size(419, 16);
			this.lblOldSvcPassword.TabIndex = 105;
			this.lblOldSvcPassword.Text = "OldServicePwdLbl";
			this.lblOldSvcPassword.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblOldSvcPassword.TextAlignLocked = false;
			this.lblOldSvcPassword.TextColorKey = null;
			this.lblOldSvcPassword.TextDatabaseKey = "FormSetupPassword.lblOldPassword";
			this.lblOldSvcPassword.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldSvcPassword.TextMargin = 0;
			this.lblOldSvcPassword.TextOpacity = 255;
			this.lblOldSvcPassword.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblOldSvcPassword.TextUseParentText = true;
			this.lblOldSvcPassword.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblNewSvcPassword
			// 
			this.lblNewSvcPassword.DatabaseKey = "FormSetupPassword.lblNewPassword";
			this.lblNewSvcPassword.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNewSvcPassword.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewSvcPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblNewSvcPassword.Location = new System.Drawing.Point(548, 196);
			this.lblNewSvcPassword.Name = "lblNewSvcPassword";
			this.lblNewSvcPassword.Size = new System.Drawing.Size(419, 16);
			this.lblNewSvcPassword.TabIndex = 125;
			this.lblNewSvcPassword.Text = "NewServicePwdLbl";
			this.lblNewSvcPassword.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblNewSvcPassword.TextAlignLocked = false;
			this.lblNewSvcPassword.TextColorKey = null;
			this.lblNewSvcPassword.TextDatabaseKey = "FormSetupPassword.lblNewPassword";
			this.lblNewSvcPassword.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewSvcPassword.TextMargin = 0;
			this.lblNewSvcPassword.TextOpacity = 255;
			this.lblNewSvcPassword.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblNewSvcPassword.TextUseParentText = true;
			this.lblNewSvcPassword.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblConfirmSvcPassword
			// 
			this.lblConfirmSvcPassword.DatabaseKey = "FormSetupPassword.lblConfirmPassword";
			this.lblConfirmSvcPassword.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblConfirmSvcPassword.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmSvcPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblConfirmSvcPassword.Location = new System.Drawing.Point(548, 286);
			this.lblConfirmSvcPassword.Name = "lblConfirmSvcPassword";
			this.lblConfirmSvcPassword.Size = new System.Drawing.Size(419, 16);
			this.lblConfirmSvcPassword.TabIndex = 145;
			this.lblConfirmSvcPassword.Text = "lblConfirmSvcPassword";
			this.lblConfirmSvcPassword.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblConfirmSvcPassword.TextAlignLocked = false;
			this.lblConfirmSvcPassword.TextColorKey = null;
			this.lblConfirmSvcPassword.TextDatabaseKey = "FormSetupPassword.lblConfirmPassword";
			this.lblConfirmSvcPassword.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmSvcPassword.TextMargin = 0;
			this.lblConfirmSvcPassword.TextOpacity = 255;
			this.lblConfirmSvcPassword.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblConfirmSvcPassword.TextUseParentText = true;
			this.lblConfirmSvcPassword.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageBox4
			// 
			this.imageBox4.DatabaseKey = "CommonAdminForm.PwdFieldBig";
			this.imageBox4.Location = new System.Drawing.Point(548, 126);
			this.imageBox4.Name = "imageBox4";
			this.imageBox4.Size = new System.Drawing.Size(350, 29);
			this.imageBox4.TabIndex = 110;
			this.imageBox4.TabStop = false;
			// 
			// imageBox5
			// 
			this.imageBox5.DatabaseKey = "CommonAdminForm.PwdFieldBig";
			this.imageBox5.Location = new System.Drawing.Point(548, 216);
			this.imageBox5.Name = "imageBox5";
			this.imageBox5.Size = new System.Drawing.Size(350, 29);
			this.imageBox5.TabIndex = 130;
			this.imageBox5.TabStop = false;
			// 
			// imageBox6
			// 
			this.imageBox6.DatabaseKey = "CommonAdminForm.PwdFieldBig";
			this.imageBox6.Location = new System.Drawing.Point(548, 306);
			this.imageBox6.Name = "imageBox6";
			this.imageBox6.Size = new System.Drawing.Size(350, 29);
			this.imageBox6.TabIndex = 150;
			this.imageBox6.TabStop = false;
			// 
			// editOldSvcPassword
			// 
			this.editOldSvcPassword.BackColor = System.Drawing.Color.White;
			this.editOldSvcPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editOldSvcPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editOldSvcPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.editOldSvcPassword.Location = new System.Drawing.Point(556, 130);
			this.editOldSvcPassword.MaxLength = 16;
			this.editOldSvcPassword.Name = "editOldSvcPassword";
			this.editOldSvcPassword.PasswordChar = '*';
			this.editOldSvcPassword.Size = new System.Drawing.Size(334, 22);
			this.editOldSvcPassword.TabIndex = 115;
			this.editOldSvcPassword.Text = "";
			this.editOldSvcPassword.TextChanged += new System.EventHandler(this.editOldSvcPassword_TextChanged);
			// 
			// editNewSvcPassword
			// 
			this.editNewSvcPassword.BackColor = System.Drawing.Color.White;
			this.editNewSvcPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editNewSvcPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editNewSvcPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.editNewSvcPassword.Location = new System.Drawing.Point(556, 220);
			this.editNewSvcPassword.MaxLength = 16;
			this.editNewSvcPassword.Name = "editNewSvcPassword";
			this.editNewSvcPassword.PasswordChar = '*';
			this.editNewSvcPassword.Size = new System.Drawing.Size(334, 22);
			this.editNewSvcPassword.TabIndex = 135;
			this.editNewSvcPassword.Text = "";
			this.editNewSvcPassword.TextChanged += new System.EventHandler(this.editNewSvcPassword_TextChanged);
			// 
			// editConfirmSvcPassword
			// 
			this.editConfirmSvcPassword.BackColor = System.Drawing.Color.White;
			this.editConfirmSvcPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editConfirmSvcPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.editConfirmSvcPassword.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.editConfirmSvcPassword.Location = new System.Drawing.Point(556, 310);
			this.editConfirmSvcPassword.MaxLength = 16;
			this.editConfirmSvcPassword.Name = "editConfirmSvcPassword";
			this.editConfirmSvcPassword.PasswordChar = '*';
			this.editConfirmSvcPassword.Size = new System.Drawing.Size(334, 22);
			this.editConfirmSvcPassword.TabIndex = 155;
			this.editConfirmSvcPassword.Text = "";
			this.editConfirmSvcPassword.TextChanged += new System.EventHandler(this.editConfirmSvcPassword_TextChanged);
			// 
			// lblOldSvcPwdHint
			// 
			this.lblOldSvcPwdHint.DatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblOldSvcPwdHint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblOldSvcPwdHint.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldSvcPwdHint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblOldSvcPwdHint.Location = new System.Drawing.Point(548, 162);
			this.lblOldSvcPwdHint.Name = "lblOldSvcPwdHint";
			this.lblOldSvcPwdHint.Size = new System.Drawing.Size(419, 16);
			this.lblOldSvcPwdHint.TabIndex = 120;
			this.lblOldSvcPwdHint.Text = "OldSvcPwdHintLbl";
			this.lblOldSvcPwdHint.TextAlignLocked = false;
			this.lblOldSvcPwdHint.TextColorKey = null;
			this.lblOldSvcPwdHint.TextDatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblOldSvcPwdHint.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblOldSvcPwdHint.TextMargin = 0;
			this.lblOldSvcPwdHint.TextOpacity = 255;
			this.lblOldSvcPwdHint.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblOldSvcPwdHint.TextUseParentText = true;
			this.lblOldSvcPwdHint.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblNewSvcPwdHint
			// 
			this.lblNewSvcPwdHint.DatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblNewSvcPwdHint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNewSvcPwdHint.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewSvcPwdHint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblNewSvcPwdHint.Location = new System.Drawing.Point(548, 252);
			this.lblNewSvcPwdHint.Name = "lblNewSvcPwdHint";
			this.lblNewSvcPwdHint.Size = new System.Drawing.Size(419, 16);
			this.lblNewSvcPwdHint.TabIndex = 140;
			this.lblNewSvcPwdHint.Text = "NewSvcPwdHintLbl";
			this.lblNewSvcPwdHint.TextAlignLocked = false;
			this.lblNewSvcPwdHint.TextColorKey = null;
			this.lblNewSvcPwdHint.TextDatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblNewSvcPwdHint.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblNewSvcPwdHint.TextMargin = 0;
			this.lblNewSvcPwdHint.TextOpacity = 255;
			this.lblNewSvcPwdHint.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblNewSvcPwdHint.TextUseParentText = true;
			this.lblNewSvcPwdHint.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblConfirmSvcPwdHint
			// 
			this.lblConfirmSvcPwdHint.DatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblConfirmSvcPwdHint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblConfirmSvcPwdHint.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmSvcPwdHint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblConfirmSvcPwdHint.Location = new System.Drawing.Point(548, 342);
			this.lblConfirmSvcPwdHint.Name = "lblConfirmSvcPwdHint";
			this.lblConfirmSvcPwdHint.Size = new System.Drawing.Size(419, 16);
			this.lblConfirmSvcPwdHint.TabIndex = 160;
			this.lblConfirmSvcPwdHint.Text = "ConfirmSvcPwdHintLbl";
			this.lblConfirmSvcPwdHint.TextAlignLocked = false;
			this.lblConfirmSvcPwdHint.TextColorKey = null;
			this.lblConfirmSvcPwdHint.TextDatabaseKey = "CommonAdminForm.lblHintStrings";
			this.lblConfirmSvcPwdHint.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Normal;
			this.lblConfirmSvcPwdHint.TextMargin = 0;
			this.lblConfirmSvcPwdHint.TextOpacity = 255;
			this.lblConfirmSvcPwdHint.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblConfirmSvcPwdHint.TextUseParentText = true;
			this.lblConfirmSvcPwdHint.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// FormSetupPassword
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.lblConfirmSvcPwdHint);
			this.Controls.Add(this.editConfirmSvcPassword);
			this.Controls.Add(this.imageBox6);
			this.Controls.Add(this.lblConfirmSvcPassword);
			this.Controls.Add(this.lblNewSvcPwdHint);
			this.Controls.Add(this.editNewSvcPassword);
			this.Controls.Add(this.imageBox5);
			this.Controls.Add(this.lblNewSvcPassword);
			this.Controls.Add(this.lblOldSvcPwdHint);
			this.Controls.Add(this.editOldSvcPassword);
			this.Controls.Add(this.imageBox4);
			this.Controls.Add(this.lblOldSvcPassword);
			this.Controls.Add(this.lblConfirmHint);
			this.Controls.Add(this.lblNewPwdHint);
			this.Controls.Add(this.lblOldPwdHint);
			this.Controls.Add(this.editConfirmPassword);
			this.Controls.Add(this.imageBox3);
			this.Controls.Add(this.editNewPassword);
			this.Controls.Add(this.imageBox2);
			this.Controls.Add(this.editOldPassword);
			this.Controls.Add(this.imageBox1);
			this.Controls.Add(this.lblOldPassword);
			this.Controls.Add(this.lblConfirmPassword);
			this.Controls.Add(this.lblNewPassword);
			this.Controls.Add(this.btnEnable);
			this.Controls.Add(this.lblPasswordEnabled);
			this.Controls.Add(this.lblAdminPwdHeader);
			this.Controls.Add(this.lblServicePwdHeader);
			this.Controls.Add(this.svcPwdPanel);
			this.Controls.Add(this.adminPwdPanel);
			this.MessageText = "";
			this.Name = "FormSetupPassword";
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.rule, 0);
			this.Controls.SetChildIndex(this.adminPwdPanel, 0);
			this.Controls.SetChildIndex(this.svcPwdPanel, 0);
			this.Controls.SetChildIndex(this.lblServicePwdHeader, 0);
			this.Controls.SetChildIndex(this.lblAdminPwdHeader, 0);
			this.Controls.SetChildIndex(this.lblSave, 0);
			this.Controls.SetChildIndex(this.btnSave, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.Controls.SetChildIndex(this.lblPasswordEnabled, 0);
			this.Controls.SetChildIndex(this.btnEnable, 0);
			this.Controls.SetChildIndex(this.lblNewPassword, 0);
			this.Controls.SetChildIndex(this.lblConfirmPassword, 0);
			this.Controls.SetChildIndex(this.lblOldPassword, 0);
			this.Controls.SetChildIndex(this.imageBox1, 0);
			this.Controls.SetChildIndex(this.editOldPassword, 0);
			this.Controls.SetChildIndex(this.imageBox2, 0);
			this.Controls.SetChildIndex(this.editNewPassword, 0);
			this.Controls.SetChildIndex(this.imageBox3, 0);
			this.Controls.SetChildIndex(this.editConfirmPassword, 0);
			this.Controls.SetChildIndex(this.lblOldPwdHint, 0);
			this.Controls.SetChildIndex(this.lblNewPwdHint, 0);
			this.Controls.SetChildIndex(this.lblConfirmHint, 0);
			this.Controls.SetChildIndex(this.lblOldSvcPassword, 0);
			this.Controls.SetChildIndex(this.imageBox4, 0);
			this.Controls.SetChildIndex(this.editOldSvcPassword, 0);
			this.Controls.SetChildIndex(this.lblOldSvcPwdHint, 0);
			this.Controls.SetChildIndex(this.lblNewSvcPassword, 0);
			this.Controls.SetChildIndex(this.imageBox5, 0);
			this.Controls.SetChildIndex(this.editNewSvcPassword, 0);
			this.Controls.SetChildIndex(this.lblNewSvcPwdHint, 0);
			this.Controls.SetChildIndex(this.lblConfirmSvcPassword, 0);
			this.Controls.SetChildIndex(this.imageBox6, 0);
			this.Controls.SetChildIndex(this.editConfirmSvcPassword, 0);
			this.Controls.SetChildIndex(this.lblConfirmSvcPwdHint, 0);
			this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private ImageBox adminPwdPanel;
		private TransparentLabel lblAdminPwdHeader;
		private ImageToggleButton btnEnable;
		private TransparentLabel lblPasswordEnabled;
		private TransparentLabel lblOldPassword;
		private TransparentLabel lblNewPassword;
		private TransparentLabel lblConfirmPassword;
		private ImageBox imageBox1;
		private ImageBox imageBox2;
		private ImageBox imageBox3;
		private System.Windows.Forms.TextBox editOldPassword;
		private System.Windows.Forms.TextBox editNewPassword;
		private System.Windows.Forms.TextBox editConfirmPassword;
		private TransparentLabel lblOldPwdHint;
		private TransparentLabel lblNewPwdHint;
		private TransparentLabel lblConfirmHint;
		private ImageBox svcPwdPanel;
		private TransparentLabel lblServicePwdHeader;
		private TransparentLabel lblOldSvcPassword;
		private TransparentLabel lblNewSvcPassword;
		private TransparentLabel lblConfirmSvcPassword;
		private ImageBox imageBox4;
		private ImageBox imageBox5;
		private ImageBox imageBox6;
		private System.Windows.Forms.TextBox editOldSvcPassword;
		private System.Windows.Forms.TextBox editNewSvcPassword;
		private System.Windows.Forms.TextBox editConfirmSvcPassword;
		private TransparentLabel lblOldSvcPwdHint;
		private TransparentLabel lblNewSvcPwdHint;
		private TransparentLabel lblConfirmSvcPwdHint;

		/// <summary>
		/// Mirrors the toggle state; the two change flags are set by the TextChanged handlers and
		/// read by btnSave_Click.
		/// </summary>
		private bool m_bAdminEnabled = true;
		private bool m_adminPwdChanged = false;
		private bool m_svcPwdChanged = false;

		#region IKioskViewTransition implementation

		public void KioskViewActivated()
		{
			// Refresh runs first so the enabled flag read next comes from freshly loaded data.
			MyController.RefreshData();

			m_bAdminEnabled = MyController.GetPasswordEnabled();

			btnEnable.Checked = m_bAdminEnabled;
			
			editOldPassword.Text = "";
			editNewPassword.Text = "";
			editConfirmPassword.Text = "";

			editOldSvcPassword.Text = "";
			editNewSvcPassword.Text = "";
			editConfirmSvcPassword.Text = "";

			// The flags are reset only after the fields are cleared, because clearing raises
			// TextChanged, which sets them back to true and re-enables Save.
			m_adminPwdChanged = false;
			m_svcPwdChanged = false;

			RefreshView();
			editOldPassword.Focus();

			// logically, the Save button only be lit when something has changed
			btnSave.Enabled = false;
		}
		#endregion

		#region Button callbacks
		protected override void btnSave_Click(object sender, EventArgs e)
		{
			// The admin checks run only when the toggle is on and an admin field changed.
			if (btnEnable.Checked)
			{
				if (m_adminPwdChanged)
				{
					// A non-zero CompareTo result counts as a mismatch; the order is old password,
					// then allowed characters, then confirmation.
					if ((editOldPassword.Text).CompareTo(MyController.GetPassword()) != 0)
					{
						HandleError("FormSetupPassword.errPassword");
						editOldPassword.Text = "";
						editOldPassword.Focus();
						// Clearing the field raises TextChanged, which sets the flag to true
						// again, so it is reset afterwards.
						m_adminPwdChanged = false;
						return;
					}
					else if (!isValidPassword(editNewPassword.Text))
					{
						HandleError("FormSetupPassword.errInvalidCharsAdmin");
						editNewPassword.Text = "";
						editConfirmPassword.Text = "";
						editNewPassword.Focus();
						m_adminPwdChanged = false;
						return;
					}
					else if ((editNewPassword.Text).CompareTo(editConfirmPassword.Text) != 0)
					{
						HandleError("FormSetupPassword.errConfirmPassword");
						editNewPassword.Text = "";
						editConfirmPassword.Text = "";
						editNewPassword.Focus();
						m_adminPwdChanged = false;
						return;
					}
				}
			}
			else
			{
				// With the admin password switched off, no checks run and the flag is forced on,
				// so the empty string below is what SetPassword receives.
				m_adminPwdChanged = true;
				editNewPassword.Text = "";
			}

			if (m_svcPwdChanged)
			{
				if ((editOldSvcPassword.Text).CompareTo(MyController.GetSvcPassword()) != 0)
				{
					HandleError("FormSetupPassword.errSvcPassword");
					editOldSvcPassword.Text = "";
					editOldSvcPassword.Focus();
					m_svcPwdChanged = false;
					return;
				}
				else if (!isValidPassword(editNewSvcPassword.Text))
				{
					HandleError("FormSetupPassword.errInvalidCharsSvc");
					editNewSvcPassword.Text = "";
					editConfirmSvcPassword.Text = "";
					editNewSvcPassword.Focus();
					m_svcPwdChanged = false;
					return;
				}
				else if ((editNewSvcPassword.Text).CompareTo(editConfirmSvcPassword.Text) != 0)
				{
					HandleError("FormSetupPassword.errConfirmSvcPassword");
					editNewSvcPassword.Text = "";
					editConfirmSvcPassword.Text = "";
					editNewSvcPassword.Focus();
					m_svcPwdChanged = false;
					return;
				}
			}

			// Reached only if every check on the changed groups passed.
			if (m_adminPwdChanged)
			{
				MyController.SetPassword(editNewPassword.Text);
			}

			if (m_svcPwdChanged)
			{
				MyController.SetSvcPassword(editNewSvcPassword.Text);
			}
			MyController.SaveBtnClicked();
		}

		/// <summary>
		/// ShowDialog blocks until the message is dismissed. Save is then disabled and repainted at
		/// once through Invalidate and Update, rather than at the next paint.
		/// </summary>
		private void HandleError(string strMsgKey)
		{
			KioskMessageBox errorMsg = new KioskMessageBox();
			errorMsg.TextColor = Color.FromArgb(72, 72, 72);
			errorMsg.LabelDatabaseKeys = "Dialog.Button.OK";
			errorMsg.ButtonDatabaseKeys = "Dialog.Button.OK";
			errorMsg.BackgroundDatabaseKey = "Dialog.Background.Alert";
			errorMsg.MessageDatabaseKey = strMsgKey;
			errorMsg.ShowDialog();

			btnSave.Enabled = false;
			btnSave.Invalidate();
			btnSave.Update();
		}

		protected override void btnCancel_Click(object sender, EventArgs e)
		{
			MyController.CancelBtnClicked();
		}

		private void editOldPassword_TextChanged(object sender, System.EventArgs e)
		{
			SettingChanged();
			m_adminPwdChanged = true;
		}

		private void editNewPassword_TextChanged(object sender, System.EventArgs e)
		{
			SettingChanged();
			m_adminPwdChanged = true;
		}

		private void editConfirmPassword_TextChanged(object sender, System.EventArgs e)
		{
			SettingChanged();
			m_adminPwdChanged = true;
		}

		/// <summary>
		/// The toggle is pushed to the controller immediately, so turning it off takes effect even
		/// if Cancel is pressed later.
		/// </summary>
		private void btnEnable_Click(object sender, System.EventArgs e)
		{
			m_bAdminEnabled = btnEnable.Checked;
			MyController.SetPasswordEnabled(m_bAdminEnabled);
			SettingChanged();
			RefreshView();
		}
		/// <summary>
		/// The service handlers mirror the admin ones but set only m_svcPwdChanged, so the two
		/// groups are checked and saved independently.
		/// </summary>
		private void editOldSvcPassword_TextChanged(object sender, System.EventArgs e)
		{
			SettingChanged();
			m_svcPwdChanged = true;
		}

		private void editNewSvcPassword_TextChanged(object sender, System.EventArgs e)
		{
			SettingChanged();
			m_svcPwdChanged = true;
		}

		private void editConfirmSvcPassword_TextChanged(object sender, System.EventArgs e)
		{
			SettingChanged();
			m_svcPwdChanged = true;
		}
		#endregion
	}
}
