/*
 * Shows up to seven agents in fixed slots and connects to the one the user picks through the
 * controller. The user can then start an install, and the controller's status text is shown in a
 * scroll box. The slots are a window over the controller's AgentNames list that starts at
 * _topmostagent, and the scroll buttons and track bar move it. KioskViewActivated subscribes to
 * the controller's events and resets the window. KioskViewRemoved unsubscribes StatusUpdate and
 * drops the cached names, so the next RefreshView reloads them. UIEvent strings end an install or
 * switch how status lines pile up.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.RemoteAssistance;

namespace Velneto.DPS.Admin
{
	public class FormLaminateDownload : FormSetupBase, IKioskViewTransition, IKioskViewTransition3
	{
		private const int TEXT_WIDTH = 40;
		private const int TEXT_HEIGHT = 20;
		private const int CHAR_HEIGHT = 14;
		private const int BOXWIDTH = 330;
		private const int BOXHEIGHT = 56;

		private global::System.ComponentModel.IContainer components;

		private TransparentLabel lblAgent7;
		private ImageToggleButton btnAgent7;
		private ImageToggleButton btnAgent2;
		private TransparentLabel lblAgent1;
		private TransparentLabel lblAgent6;
		private ImageToggleButton btnAgent6;
		private TransparentLabel lblAgent5;
		private ImageToggleButton btnAgent5;
		private TransparentLabel lblAgent4;
		private ImageToggleButton btnAgent4;
		private TransparentLabel lblAgent3;
		private ImageToggleButton btnAgent3;
		private ImageToggleButton btnAgent1;
		private TransparentLabel lblAgent2;
		private TransparentLabel transparentLabel8;
		private ImageBox imageTZChartBackground;
		private ImageBox imageTZbackground;
		private ImageButton btnScrollDown;
		private ImageButton btnScrollUp;
		private KioskTrackBarEx scrbarPaging;
		private TransparentLabel transparentLabel1;
		private ImageButton Install;
		private SmoothScrollBox DownloadStatus_SmoothScrollBox;

		#region dispose method
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.lblAgent7 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent7 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.btnAgent2 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblAgent6 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent6 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent5 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent5 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent4 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent4 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent3 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent3 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.btnAgent1 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent2 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.transparentLabel8 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageTZChartBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageTZbackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.btnScrollDown = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btnScrollUp = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.scrbarPaging = new Velneto.RetailPlatform.Gui.WinForm.KioskTrackBarEx();
			this.Install = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.transparentLabel1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.DownloadStatus_SmoothScrollBox = new Velneto.RetailPlatform.Gui.WinForm.SmoothScrollBox();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.DatabaseKey = "FormLaminateDownload.Title";
			this.lblTitle.TextColorKey = " ";
			this.lblTitle.TextDatabaseKey = "FormLaminateDownload.Title";
			// 
			// lblSave
			// 
			this.lblSave.DatabaseKey = "CommonForm.Button.Done";
			this.lblSave.TextDatabaseKey = "CommonForm.Button.Done";
			// 
			// lblAgent7
			// 
			this.lblAgent7.DatabaseKey = "";
			this.lblAgent7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent7.FontCategory = TextCategory.Text;
			this.lblAgent7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent7.IdentifierForControl = null;
			this.lblAgent7.Location = new System.Drawing.Point(119, 438);
			this.lblAgent7.Name = "lblAgent7";
			this.lblAgent7.Size = new System.Drawing.Size(416, 40);
			this.lblAgent7.StaticContentControl = true;
			this.lblAgent7.TabIndex = 403;
			this.lblAgent7.Text = "label";
			this.lblAgent7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent7.TextAlignLocked = false;
			this.lblAgent7.TextColorKey = null;
			this.lblAgent7.TextDatabaseKey = "";
			this.lblAgent7.TextFontCategory = TextCategory.Text;
			this.lblAgent7.TextMargin = 0;
			this.lblAgent7.TextOpacity = 255;
			this.lblAgent7.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent7.TextUseParentText = true;
			this.lblAgent7.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent7
			// 
			this.btnAgent7.Checked = false;
			this.btnAgent7.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent7.FontCategory = TextCategory.ButtonText;
			this.btnAgent7.Hilighted = false;
			this.btnAgent7.IdentifierForControl = null;
			this.btnAgent7.Location = new System.Drawing.Point(60, 438);
			this.btnAgent7.Name = "btnAgent7";
			this.btnAgent7.Size = new System.Drawing.Size(40, 40);
			this.btnAgent7.StaticContentControl = true;
			this.btnAgent7.TabIndex = 402;
			this.btnAgent7.Tag = "6";
			this.btnAgent7.Text = null;
			this.btnAgent7.TextAlignLocked = false;
			this.btnAgent7.TextColorKey = null;
			this.btnAgent7.TextDatabaseKey = null;
			this.btnAgent7.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent7.TextMargin = 0;
			this.btnAgent7.TextOpacity = 255;
			this.btnAgent7.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent7.TextUseParentText = false;
			this.btnAgent7.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent7.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// btnAgent2
			// 
			this.btnAgent2.Checked = false;
			this.btnAgent2.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent2.FontCategory = TextCategory.ButtonText;
			this.btnAgent2.Hilighted = false;
			this.btnAgent2.IdentifierForControl = null;
			this.btnAgent2.Location = new System.Drawing.Point(60, 188);
			this.btnAgent2.Name = "btnAgent2";
			this.btnAgent2.Size = new System.Drawing.Size(40, 40);
			this.btnAgent2.StaticContentControl = true;
			this.btnAgent2.TabIndex = 401;
			this.btnAgent2.Tag = "1";
			this.btnAgent2.Text = null;
			this.btnAgent2.TextAlignLocked = false;
			this.btnAgent2.TextColorKey = null;
			this.btnAgent2.TextDatabaseKey = null;
			this.btnAgent2.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent2.TextMargin = 0;
			this.btnAgent2.TextOpacity = 255;
			this.btnAgent2.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent2.TextUseParentText = false;
			this.btnAgent2.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent2.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent1
			// 
			this.lblAgent1.DatabaseKey = "";
			this.lblAgent1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent1.FontCategory = TextCategory.Text;
			this.lblAgent1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent1.IdentifierForControl = null;
			this.lblAgent1.Location = new System.Drawing.Point(119, 138);
			this.lblAgent1.Name = "lblAgent1";
			this.lblAgent1.Size = new System.Drawing.Size(416, 40);
			this.lblAgent1.StaticContentControl = true;
			this.lblAgent1.TabIndex = 400;
			this.lblAgent1.Text = "label";
			this.lblAgent1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent1.TextAlignLocked = false;
			this.lblAgent1.TextColorKey = null;
			this.lblAgent1.TextDatabaseKey = "";
			this.lblAgent1.TextFontCategory = TextCategory.Text;
			this.lblAgent1.TextMargin = 0;
			this.lblAgent1.TextOpacity = 255;
			this.lblAgent1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent1.TextUseParentText = true;
			this.lblAgent1.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblAgent6
			// 
			this.lblAgent6.DatabaseKey = "";
			this.lblAgent6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent6.FontCategory = TextCategory.Text;
			this.lblAgent6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent6.IdentifierForControl = null;
			this.lblAgent6.Location = new System.Drawing.Point(119, 388);
			this.lblAgent6.Name = "lblAgent6";
			this.lblAgent6.Size = new System.Drawing.Size(416, 40);
			this.lblAgent6.StaticContentControl = true;
			this.lblAgent6.TabIndex = 399;
			this.lblAgent6.Text = "label";
			this.lblAgent6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent6.TextAlignLocked = false;
			this.lblAgent6.TextColorKey = null;
			this.lblAgent6.TextDatabaseKey = "";
			this.lblAgent6.TextFontCategory = TextCategory.Text;
			this.lblAgent6.TextMargin = 0;
			this.lblAgent6.TextOpacity = 255;
			this.lblAgent6.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent6.TextUseParentText = true;
			this.lblAgent6.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent6
			// 
			this.btnAgent6.Checked = false;
			this.btnAgent6.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent6.FontCategory = TextCategory.ButtonText;
			this.btnAgent6.Hilighted = false;
			this.btnAgent6.IdentifierForControl = null;
			this.btnAgent6.Location = new System.Drawing.Point(60, 388);
			this.btnAgent6.Name = "btnAgent6";
			this.btnAgent6.Size = new System.Drawing.Size(40, 40);
			this.btnAgent6.StaticContentControl = true;
			this.btnAgent6.TabIndex = 398;
			this.btnAgent6.Tag = "5";
			this.btnAgent6.Text = null;
			this.btnAgent6.TextAlignLocked = false;
			this.btnAgent6.TextColorKey = null;
			this.btnAgent6.TextDatabaseKey = null;
			this.btnAgent6.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent6.TextMargin = 0;
			this.btnAgent6.TextOpacity = 255;
			this.btnAgent6.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent6.TextUseParentText = false;
			this.btnAgent6.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent6.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent5
			// 
			this.lblAgent5.DatabaseKey = "";
			this.lblAgent5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent5.FontCategory = TextCategory.Text;
			this.lblAgent5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent5.IdentifierForControl = null;
			this.lblAgent5.Location = new System.Drawing.Point(119, 338);
			this.lblAgent5.Name = "lblAgent5";
			this.lblAgent5.Size = new System.Drawing.Size(416, 40);
			this.lblAgent5.StaticContentControl = true;
			this.lblAgent5.TabIndex = 397;
			this.lblAgent5.Text = "label";
			this.lblAgent5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent5.TextAlignLocked = false;
			this.lblAgent5.TextColorKey = null;
			this.lblAgent5.TextDatabaseKey = "";
			this.lblAgent5.TextFontCategory = TextCategory.Text;
			this.lblAgent5.TextMargin = 0;
			this.lblAgent5.TextOpacity = 255;
			this.lblAgent5.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent5.TextUseParentText = true;
			this.lblAgent5.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent5
			// 
			this.btnAgent5.Checked = false;
			this.btnAgent5.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent5.FontCategory = TextCategory.ButtonText;
			this.btnAgent5.Hilighted = false;
			this.btnAgent5.IdentifierForControl = null;
			this.btnAgent5.Location = new System.Drawing.Point(60, 338);
			this.btnAgent5.Name = "btnAgent5";
			this.btnAgent5.Size = new System.Drawing.Size(40, 40);
			this.btnAgent5.StaticContentControl = true;
			this.btnAgent5.TabIndex = 396;
			this.btnAgent5.Tag = "4";
			this.btnAgent5.Text = null;
			this.btnAgent5.TextAlignLocked = false;
			this.btnAgent5.TextColorKey = null;
			this.btnAgent5.TextDatabaseKey = null;
			this.btnAgent5.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent5.TextMargin = 0;
			this.btnAgent5.TextOpacity = 255;
			this.btnAgent5.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent5.TextUseParentText = false;
			this.btnAgent5.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent5.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent4
			// 
			this.lblAgent4.DatabaseKey = "";
			this.lblAgent4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent4.FontCategory = TextCategory.Text;
			this.lblAgent4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent4.IdentifierForControl = null;
			this.lblAgent4.Location = new System.Drawing.Point(119, 288);
			this.lblAgent4.Name = "lblAgent4";
			this.lblAgent4.Size = new System.Drawing.Size(416, 40);
			this.lblAgent4.StaticContentControl = true;
			this.lblAgent4.TabIndex = 395;
			this.lblAgent4.Text = "label";
			this.lblAgent4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent4.TextAlignLocked = false;
			this.lblAgent4.TextColorKey = null;
			this.lblAgent4.TextDatabaseKey = "";
			this.lblAgent4.TextFontCategory = TextCategory.Text;
			this.lblAgent4.TextMargin = 0;
			this.lblAgent4.TextOpacity = 255;
			this.lblAgent4.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent4.TextUseParentText = true;
			this.lblAgent4.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent4
			// 
			this.btnAgent4.Checked = false;
			this.btnAgent4.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent4.FontCategory = TextCategory.ButtonText;
			this.btnAgent4.Hilighted = false;
			this.btnAgent4.IdentifierForControl = null;
			this.btnAgent4.Location = new System.Drawing.Point(60, 288);
			this.btnAgent4.Name = "btnAgent4";
			this.btnAgent4.Size = new System.Drawing.Size(40, 40);
			this.btnAgent4.StaticContentControl = true;
			this.btnAgent4.TabIndex = 394;
			this.btnAgent4.Tag = "3";
			this.btnAgent4.Text = null;
			this.btnAgent4.TextAlignLocked = false;
			this.btnAgent4.TextColorKey = null;
			this.btnAgent4.TextDatabaseKey = null;
			this.btnAgent4.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent4.TextMargin = 0;
			this.btnAgent4.TextOpacity = 255;
			this.btnAgent4.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent4.TextUseParentText = false;
			this.btnAgent4.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent4.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent3
			// 
			this.lblAgent3.DatabaseKey = "";
			this.lblAgent3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent3.FontCategory = TextCategory.Text;
			this.lblAgent3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent3.IdentifierForControl = null;
			this.lblAgent3.Location = new System.Drawing.Point(119, 238);
			this.lblAgent3.Name = "lblAgent3";
			this.lblAgent3.Size = new System.Drawing.Size(416, 40);
			this.lblAgent3.StaticContentControl = true;
			this.lblAgent3.TabIndex = 393;
			this.lblAgent3.Text = "label";
			this.lblAgent3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent3.TextAlignLocked = false;
			this.lblAgent3.TextColorKey = null;
			this.lblAgent3.TextDatabaseKey = "";
			this.lblAgent3.TextFontCategory = TextCategory.Text;
			this.lblAgent3.TextMargin = 0;
			this.lblAgent3.TextOpacity = 255;
			this.lblAgent3.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent3.TextUseParentText = true;
			this.lblAgent3.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent3
			// 
			this.btnAgent3.Checked = false;
			this.btnAgent3.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent3.FontCategory = TextCategory.ButtonText;
			this.btnAgent3.Hilighted = false;
			this.btnAgent3.IdentifierForControl = null;
			this.btnAgent3.Location = new System.Drawing.Point(60, 238);
			this.btnAgent3.Name = "btnAgent3";
			this.btnAgent3.Size = new System.Drawing.Size(40, 40);
			this.btnAgent3.StaticContentControl = true;
			this.btnAgent3.TabIndex = 392;
			this.btnAgent3.Tag = "2";
			this.btnAgent3.Text = null;
			this.btnAgent3.TextAlignLocked = false;
			this.btnAgent3.TextColorKey = null;
			this.btnAgent3.TextDatabaseKey = null;
			this.btnAgent3.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent3.TextMargin = 0;
			this.btnAgent3.TextOpacity = 255;
			this.btnAgent3.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent3.TextUseParentText = false;
			this.btnAgent3.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent3.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// btnAgent1
			// 
			this.btnAgent1.Checked = false;
			this.btnAgent1.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent1.FontCategory = TextCategory.ButtonText;
			this.btnAgent1.Hilighted = false;
			this.btnAgent1.IdentifierForControl = null;
			this.btnAgent1.Location = new System.Drawing.Point(60, 138);
			this.btnAgent1.Name = "btnAgent1";
			this.btnAgent1.Size = new System.Drawing.Size(40, 40);
			this.btnAgent1.StaticContentControl = true;
			this.btnAgent1.TabIndex = 390;
			this.btnAgent1.Tag = "0";
			this.btnAgent1.Text = null;
			this.btnAgent1.TextAlignLocked = false;
			this.btnAgent1.TextColorKey = null;
			this.btnAgent1.TextDatabaseKey = null;
			this.btnAgent1.TextFontCategory = TextCategory.ButtonText;
			this.btnAgent1.TextMargin = 0;
			this.btnAgent1.TextOpacity = 255;
			this.btnAgent1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent1.TextUseParentText = false;
			this.btnAgent1.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent1.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent2
			// 
			this.lblAgent2.DatabaseKey = "";
			this.lblAgent2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent2.FontCategory = TextCategory.Text;
			this.lblAgent2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent2.IdentifierForControl = null;
			this.lblAgent2.Location = new System.Drawing.Point(119, 188);
			this.lblAgent2.Name = "lblAgent2";
			this.lblAgent2.Size = new System.Drawing.Size(416, 40);
			this.lblAgent2.StaticContentControl = true;
			this.lblAgent2.TabIndex = 391;
			this.lblAgent2.Text = "label";
			this.lblAgent2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent2.TextAlignLocked = false;
			this.lblAgent2.TextColorKey = null;
			this.lblAgent2.TextDatabaseKey = "";
			this.lblAgent2.TextFontCategory = TextCategory.Text;
			this.lblAgent2.TextMargin = 0;
			this.lblAgent2.TextOpacity = 255;
			this.lblAgent2.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent2.TextUseParentText = true;
			this.lblAgent2.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// transparentLabel8
			// 
			this.transparentLabel8.DatabaseKey = "FormLaminateDownload.SelectPattern";
			this.transparentLabel8.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.transparentLabel8.FontCategory = TextCategory.Text;
			this.transparentLabel8.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.transparentLabel8.IdentifierForControl = null;
			this.transparentLabel8.Location = new System.Drawing.Point(44, 97);
			this.transparentLabel8.Name = "transparentLabel8";
			this.transparentLabel8.Size = new System.Drawing.Size(500, 24);
			this.transparentLabel8.StaticContentControl = true;
			this.transparentLabel8.TabIndex = 388;
			this.transparentLabel8.Text = "label";
			this.transparentLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.transparentLabel8.TextAlignLocked = false;
			this.transparentLabel8.TextColorKey = null;
			this.transparentLabel8.TextDatabaseKey = "FormLaminateDownload.SelectPattern";
			this.transparentLabel8.TextFontCategory = TextCategory.Text;
			this.transparentLabel8.TextMargin = 0;
			this.transparentLabel8.TextOpacity = 255;
			this.transparentLabel8.TextTrimming = System.Drawing.StringTrimming.Word;
			this.transparentLabel8.TextUseParentText = true;
			this.transparentLabel8.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageTZChartBackground
			// 
			this.imageTZChartBackground.DatabaseKey = "FormSetupDateTime.TZChartBackground";
			this.imageTZChartBackground.Location = new System.Drawing.Point(44, 131);
			this.imageTZChartBackground.Name = "imageTZChartBackground";
			this.imageTZChartBackground.Size = new System.Drawing.Size(500, 353);
			this.imageTZChartBackground.TabIndex = 404;
			// 
			// imageTZbackground
			// 
			this.imageTZbackground.DatabaseKey = "FormSetupDateTime.TimeZoneBackground";
			this.imageTZbackground.Location = new System.Drawing.Point(24, 76);
			this.imageTZbackground.Name = "imageTZbackground";
			this.imageTZbackground.Size = new System.Drawing.Size(579, 450);
			this.imageTZbackground.TabIndex = 389;
			// 
			// btnScrollDown
			// 
			this.btnScrollDown.BackColor = System.Drawing.Color.Transparent;
			this.btnScrollDown.DatabaseKey = "CommonForm.btnScrollDown";
			this.btnScrollDown.Enabled = false;
			this.btnScrollDown.FontCategory = TextCategory.ButtonText;
			this.btnScrollDown.Hilighted = false;
			this.btnScrollDown.IdentifierForControl = null;
			this.btnScrollDown.Location = new System.Drawing.Point(553, 463);
			this.btnScrollDown.Name = "btnScrollDown";
			this.btnScrollDown.Size = new System.Drawing.Size(41, 51);
			this.btnScrollDown.StaticContentControl = true;
			this.btnScrollDown.TabIndex = 405;
			this.btnScrollDown.Text = null;
			this.btnScrollDown.TextAlignLocked = false;
			this.btnScrollDown.TextColorKey = null;
			this.btnScrollDown.TextDatabaseKey = null;
			this.btnScrollDown.TextFontCategory = TextCategory.ButtonText;
			this.btnScrollDown.TextMargin = 0;
			this.btnScrollDown.TextOpacity = 255;
			this.btnScrollDown.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnScrollDown.TextUseParentText = false;
			this.btnScrollDown.Trimming = System.Drawing.StringTrimming.Word;
			this.btnScrollDown.UseVisualStyleBackColor = false;
			this.btnScrollDown.Click += new System.EventHandler(this.btnScrollDown_Click);
			// 
			// btnScrollUp
			// 
			this.btnScrollUp.BackColor = System.Drawing.Color.Transparent;
			this.btnScrollUp.DatabaseKey = "CommonForm.btnScrollUp";
			this.btnScrollUp.Enabled = false;
			this.btnScrollUp.FontCategory = TextCategory.ButtonText;
			this.btnScrollUp.Hilighted = false;
			this.btnScrollUp.IdentifierForControl = null;
			this.btnScrollUp.Location = new System.Drawing.Point(553, 99);
			this.btnScrollUp.Name = "btnScrollUp";
			this.btnScrollUp.Size = new System.Drawing.Size(41, 51);
			this.btnScrollUp.StaticContentControl = true;
			this.btnScrollUp.TabIndex = 406;
			this.btnScrollUp.Text = null;
			this.btnScrollUp.TextAlignLocked = false;
			this.btnScrollUp.TextColorKey = null;
			this.btnScrollUp.TextDatabaseKey = null;
			this.btnScrollUp.TextFontCategory = TextCategory.ButtonText;
			this.btnScrollUp.TextMargin = 0;
			this.btnScrollUp.TextOpacity = 255;
			this.btnScrollUp.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnScrollUp.TextUseParentText = false;
			this.btnScrollUp.Trimming = System.Drawing.StringTrimming.Word;
			this.btnScrollUp.UseVisualStyleBackColor = false;
			this.btnScrollUp.Click += new System.EventHandler(this.btnScrollUp_Click);
			// 
			// scrbarPaging
			// 
			this.scrbarPaging.BackColor = System.Drawing.Color.White;
			this.scrbarPaging.BarKey = "FormLargeImageSet.Scrollbar";
			this.scrbarPaging.DrawBarToLength = true;
			this.scrbarPaging.FireMouseEvents = false;
			this.scrbarPaging.KnobKey = "CommonForm.btnScrollTracker";
			this.scrbarPaging.LocalizedCoordsLanguage = "";
			this.scrbarPaging.Location = new System.Drawing.Point(558, 150);
			this.scrbarPaging.Maximum = 100;
			this.scrbarPaging.Minimum = 0;
			this.scrbarPaging.Name = "scrbarPaging";
			this.scrbarPaging.OverlapsPeers = true;
			this.scrbarPaging.PositionTextBackgroundVisible = true;
			this.scrbarPaging.PositionTextBorderVisible = true;
			this.scrbarPaging.Size = new System.Drawing.Size(31, 313);
			this.scrbarPaging.TabIndex = 407;
			this.scrbarPaging.Value = 0;
			this.scrbarPaging.ValueModified += new System.EventHandler(this.scrbarPaging_ValueModified);
			// 
			// Install
			// 
			this.Install.BackColor = System.Drawing.Color.Transparent;
			this.Install.DatabaseKey = "Setup.btnInstall";
			this.Install.Enabled = false;
			this.Install.FontCategory = TextCategory.ButtonText;
			this.Install.Hilighted = false;
			this.Install.IdentifierForControl = null;
			this.Install.Location = new System.Drawing.Point(256, 584);
			this.Install.Name = "Install";
			this.Install.Size = new System.Drawing.Size(83, 90);
			this.Install.StaticContentControl = true;
			this.Install.TabIndex = 410;
			this.Install.Text = null;
			this.Install.TextAlignLocked = false;
			this.Install.TextColorKey = null;
			this.Install.TextDatabaseKey = null;
			this.Install.TextFontCategory = TextCategory.ButtonText;
			this.Install.TextMargin = 0;
			this.Install.TextOpacity = 255;
			this.Install.TextTrimming = System.Drawing.StringTrimming.Word;
			this.Install.TextUseParentText = false;
			this.Install.Trimming = System.Drawing.StringTrimming.Word;
			this.Install.UseVisualStyleBackColor = false;
			this.Install.Click += new System.EventHandler(this.imageButton1_Click);
			// 
			// transparentLabel1
			// 
			this.transparentLabel1.DatabaseKey = "FormLaminateDownload.Download";
			this.transparentLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.transparentLabel1.FontCategory = TextCategory.Text;
			this.transparentLabel1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.transparentLabel1.IdentifierForControl = null;
			this.transparentLabel1.Location = new System.Drawing.Point(135, 677);
			this.transparentLabel1.Name = "transparentLabel1";
			this.transparentLabel1.Size = new System.Drawing.Size(331, 24);
			this.transparentLabel1.StaticContentControl = true;
			this.transparentLabel1.TabIndex = 411;
			this.transparentLabel1.Text = "label";
			this.transparentLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.transparentLabel1.TextAlignLocked = false;
			this.transparentLabel1.TextColorKey = null;
			this.transparentLabel1.TextDatabaseKey = "FormLaminateDownload.Download";
			this.transparentLabel1.TextFontCategory = TextCategory.Text;
			this.transparentLabel1.TextMargin = 0;
			this.transparentLabel1.TextOpacity = 255;
			this.transparentLabel1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.transparentLabel1.TextUseParentText = true;
			this.transparentLabel1.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// DownloadStatus_SmoothScrollBox
			// 
			this.DownloadStatus_SmoothScrollBox.AllowDeselection = true;
			this.DownloadStatus_SmoothScrollBox.AllowSlideScrolling = false;
			this.DownloadStatus_SmoothScrollBox.BackgroundImageKey = "FormOrderEntry.orderSummaryScrollbox";
			this.DownloadStatus_SmoothScrollBox.BorderSize = 1;
			this.DownloadStatus_SmoothScrollBox.CausesValidation = false;
			this.DownloadStatus_SmoothScrollBox.DownButtonImageKey = "CommonForm.btnScrollDown";
			this.DownloadStatus_SmoothScrollBox.EnhanceSlideScrollingControl = 100;
			this.DownloadStatus_SmoothScrollBox.HideScrollBar = false;
			this.DownloadStatus_SmoothScrollBox.HorizontalBuffer = 2;
			this.DownloadStatus_SmoothScrollBox.LeftMargin = 0;
			this.DownloadStatus_SmoothScrollBox.Location = new System.Drawing.Point(627, 76);
			this.DownloadStatus_SmoothScrollBox.Name = "DownloadStatus_SmoothScrollBox";
			this.DownloadStatus_SmoothScrollBox.PauseUpdating = false;
			this.DownloadStatus_SmoothScrollBox.ScrollBarImageKey = "FormLargeImageSet.Scrollbar";
			this.DownloadStatus_SmoothScrollBox.ScrollingAmount = 1;
			this.DownloadStatus_SmoothScrollBox.ScrollingDirection = Velneto.RetailPlatform.Gui.WinForm.ScrollDirection.Vertical;
			this.DownloadStatus_SmoothScrollBox.ScrollingSpeed = 0;
			this.DownloadStatus_SmoothScrollBox.ScrollingSteps = 2;
			this.DownloadStatus_SmoothScrollBox.ScrollKnobImageKey = "CommonForm.btnScrollTracker";
			this.DownloadStatus_SmoothScrollBox.SelectedRow = -1;
			this.DownloadStatus_SmoothScrollBox.ShowSelectedRow = false;
			this.DownloadStatus_SmoothScrollBox.Size = new System.Drawing.Size(377, 450);
			this.DownloadStatus_SmoothScrollBox.TabIndex = 412;
			this.DownloadStatus_SmoothScrollBox.TopMargin = 0;
			this.DownloadStatus_SmoothScrollBox.UpButtonImageKey = "CommonForm.btnScrollUp";
			this.DownloadStatus_SmoothScrollBox.UseVerticalDivider = false;
			this.DownloadStatus_SmoothScrollBox.VerticalBuffer = 0;
			this.DownloadStatus_SmoothScrollBox.VerticalDividerImageKey = "FormOrderSettings.ScrollboxLine";
			// 
			// FormLaminateDownload
			// 
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.DownloadStatus_SmoothScrollBox);
			this.Controls.Add(this.transparentLabel1);
			this.Controls.Add(this.Install);
			this.Controls.Add(this.btnScrollDown);
			this.Controls.Add(this.btnScrollUp);
			this.Controls.Add(this.scrbarPaging);
			this.Controls.Add(this.lblAgent7);
			this.Controls.Add(this.btnAgent7);
			this.Controls.Add(this.btnAgent2);
			this.Controls.Add(this.lblAgent1);
			this.Controls.Add(this.lblAgent6);
			this.Controls.Add(this.btnAgent6);
			this.Controls.Add(this.lblAgent5);
			this.Controls.Add(this.btnAgent5);
			this.Controls.Add(this.lblAgent4);
			this.Controls.Add(this.btnAgent4);
			this.Controls.Add(this.lblAgent3);
			this.Controls.Add(this.btnAgent3);
			this.Controls.Add(this.btnAgent1);
			this.Controls.Add(this.lblAgent2);
			this.Controls.Add(this.transparentLabel8);
			this.Controls.Add(this.imageTZChartBackground);
			this.Controls.Add(this.imageTZbackground);
			this.Name = "FormLaminateDownload";
			this.Controls.SetChildIndex(this.imageTZbackground, 0);
			this.Controls.SetChildIndex(this.imageTZChartBackground, 0);
			this.Controls.SetChildIndex(this.transparentLabel8, 0);
			this.Controls.SetChildIndex(this.lblAgent2, 0);
			this.Controls.SetChildIndex(this.btnAgent1, 0);
			this.Controls.SetChildIndex(this.btnAgent3, 0);
			this.Controls.SetChildIndex(this.lblAgent3, 0);
			this.Controls.SetChildIndex(this.btnAgent4, 0);
			this.Controls.SetChildIndex(this.lblAgent4, 0);
			this.Controls.SetChildIndex(this.btnAgent5, 0);
			this.Controls.SetChildIndex(this.lblAgent5, 0);
			this.Controls.SetChildIndex(this.btnAgent6, 0);
			this.Controls.SetChildIndex(this.lblAgent6, 0);
			this.Controls.SetChildIndex(this.lblAgent1, 0);
			this.Controls.SetChildIndex(this.btnAgent2, 0);
			this.Controls.SetChildIndex(this.btnAgent7, 0);
			this.Controls.SetChildIndex(this.lblAgent7, 0);
			this.Controls.SetChildIndex(this.scrbarPaging, 0);
			this.Controls.SetChildIndex(this.btnScrollUp, 0);
			this.Controls.SetChildIndex(this.btnScrollDown, 0);
			this.Controls.SetChildIndex(this.btnSave, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblSave, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.rule, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.Controls.SetChildIndex(this.Install, 0);
			this.Controls.SetChildIndex(this.transparentLabel1, 0);
			this.Controls.SetChildIndex(this.DownloadStatus_SmoothScrollBox, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#region member variables
		/// <summary>
		/// Number of visible slots; the button and label arrays and the button Tags "0" to "6" all
		/// depend on it.
		/// </summary>
		private const int _numagents=7;
		/// <summary>
		/// Index in _agentnames shown in slot 0, so slot i shows _agentnames[_topmostagent + i].
		/// </summary>
		private int _topmostagent;
		private ImageToggleButton[] _agentbuttons;
		private TransparentLabel[] _agentlabels;
		/// <summary>
		/// Set when Install is pressed and cleared only in DownloadComplete, which runs when the
		/// controller sends "ENABLE".
		/// </summary>
		private bool m_Installing=false;
		private ArrayList _agentnames;
		private LoggingHelper _logger;
		#endregion

		#region Startup

		public FormLaminateDownload(ViewSettings viewSettings)
			: base(viewSettings)
		{
			InitializeComponent();

			_logger = new LoggingHelper("LaminatePatternDownload");

			// The order matches each button's Tag, so a parsed Tag is also the slot index into
			// these arrays.
			_agentbuttons = new ImageToggleButton[_numagents] {btnAgent1, btnAgent2, btnAgent3, btnAgent4, btnAgent5, btnAgent6, btnAgent7};
			_agentlabels  = new TransparentLabel[_numagents] {lblAgent1, lblAgent2, lblAgent3, lblAgent4, lblAgent5, lblAgent6, lblAgent7};
		}

		private IController MyController
		{
			get { return Controller as IController; }
		}

		#endregion

		#region IKioskTransitionView Methods
		public void KioskViewActivated()
		{
			MyController.StatusUpdate += new FormLaminateDownloadStatusUpdateHandler_D(MyController_StatusUpdate);
			MyController.UIEvent += new UIEvent_D(MyController_UIEvent);

			scrbarPaging.ImageChanged += btnScrollUp.UnderlyingImageChangedHandler;
			scrbarPaging.ImageChanged += btnScrollDown.UnderlyingImageChangedHandler;

			_topmostagent = 0;
			// With no connected printers, every agent button is disabled, so nothing can be
			// selected or installed.
			int count = MyController.ConnectedPrinters();
			btnSave.Enabled= true;
			btnCancel.Enabled = false;
			Install.Enabled = false;
			if (count < 1)
			{
				for(int sub=0;sub<_numagents;sub++)
				{
					_agentbuttons[sub].Enabled =false;
					_agentbuttons[sub].Checked=false;
				}
			}
			else
			{
				for(int sub=0;sub<_numagents;sub++)
				{
					_agentbuttons[sub].Enabled =true;
					_agentbuttons[sub].Checked=false;
				}
			}
			RefreshView();
		}

		public void KioskViewRemoved()
		{
			MyController.StatusUpdate -= new FormLaminateDownloadStatusUpdateHandler_D(MyController_StatusUpdate);
			
			scrbarPaging.ImageChanged -= btnScrollUp.UnderlyingImageChangedHandler;
			scrbarPaging.ImageChanged -= btnScrollDown.UnderlyingImageChangedHandler;

			_agentnames =null;
		}

		#endregion

		#region UI Events

		protected override void btnSave_Click(object sender, System.EventArgs e)
		{
			MyController.Continue();
		}

		private void btnAgent_Click(object sender, System.EventArgs e)
		{
			// if an install is underway we must not allow the agent selection to change
			ImageToggleButton imgbutton=sender as ImageToggleButton;
			// During an install a click is undone by re-checking the button, so the chosen agent
			// stays selected.
			if (m_Installing)
			{
				imgbutton.Checked = true;
				return;
			}

			// Acts like a radio group: every button is cleared first and then only the clicked one
			// is checked again.
			if (imgbutton.Checked)
			{
				Install.Enabled = true;
				for(int sub=0;sub<_numagents;sub++)
				{
					if (_agentbuttons[sub].Checked)
					{
						_agentbuttons[sub].Checked=false;
					}
				}
				imgbutton.Checked=true;
				try
				{
					ImageToggleButton button=sender as ImageToggleButton;
					button.Enabled=true;
					button.Checked=true;
					// The agent is the slot index plus the window start; for example, with
					// _topmostagent 3, Tag "2" picks _agentnames[5]. A parse, index or cast
					// failure is only logged.
					int tag = int.Parse(button.Tag.ToString());
					Representative agentname  = _agentnames[_topmostagent + tag] as Representative;
					MyController.Connect(agentname);
				}
				catch(Exception ex)
				{
					_logger.LogErr("Error getting agent name: "+ex.Message+ex.StackTrace);
				}
			}
			else
			{
				Install.Enabled = false;
			}
		}

		private void btnScrollUp_Click(object sender, System.EventArgs e)
		{
			if (_topmostagent > 0)
				_topmostagent--;

			RefreshView();
		}

		private void btnScrollDown_Click(object sender, System.EventArgs e)
		{
			// Stops once the last slot shows the last name; with 10 names and 7 slots,
			// _topmostagent goes no higher than 3.
			if (_topmostagent + _numagents < _agentnames.Count)
				_topmostagent++;

			RefreshView();
		}

		private void scrbarPaging_ValueModified(object sender, System.EventArgs e)
		{
			// The track bar value is used directly as the window start; RefreshView sets its
			// Maximum to the name count minus seven.
			_topmostagent = scrbarPaging.Value;
			RefreshView();
		}

		#endregion




		#region Display methods

		private void MyController_StatusUpdate(string status)
		{
			if (InvokeRequired)
			{
				// The controller may raise this off the UI thread, so the call is re-posted to the
				// UI thread without waiting, and the rest runs there.
				BeginInvoke(new FormLaminateDownloadStatusUpdateHandler_D(MyController_StatusUpdate), new object[] {status});
				return;
			}
			
			_logger.LogInfo("Status Update Received " + status);

			ArrayList controlslist = new ArrayList();

			int controlheight= CalcLineHeight(status)+7;

			// With the text pipe on, earlier status labels stay and the new one is added;
			// otherwise the box is reset first, so only the latest status shows.
			if (m_IsTextPipeEnabled)
			{
				TransparentLabel label = new TransparentLabel();
				label.Size= new Size(BOXWIDTH,controlheight);
				label.FontCategory = TextCategory.LargeTextMessage;
				label.TextAlign = ContentAlignment.TopLeft;
				label.Text=status;
				controlslist.Add(label);

				DownloadStatus_SmoothScrollBox.AddControls(controlslist, 0);
			}
			else
			{
				DownloadStatus_SmoothScrollBox.ResetControlList();
				TransparentLabel label = new TransparentLabel();
				label.Size= new Size(BOXWIDTH,controlheight);
				label.FontCategory = TextCategory.LargeTextMessage;
				label.TextAlign = ContentAlignment.TopLeft;
				label.Text=status;
				controlslist.Add(label);
				DownloadStatus_SmoothScrollBox.AddControls(controlslist, 0);

			}
			RefreshView();
		}

		/// <summary>
		/// Estimates the label height by counting full 40-character widths. Length 85 gives
		/// 85→45→5, so line=2 and the result is 3*14=42. Length 40 gives 28, and an empty string
		/// gives 14. The loop caps line at 100.
		/// </summary>
		private int CalcLineHeight(string text)
		{
			int textlength=text.Length;
			int line=0;
			for(;line<100;line++)
			{
				if (textlength-TEXT_WIDTH<0)
					break;
				textlength -=TEXT_WIDTH;
			}
			return (line+1)*CHAR_HEIGHT;
		}

		private void MyController_UIEvent(string status)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new UIEvent_D(MyController_UIEvent), new object[] {status});
				return;
			}
			// Only these three strings act: "ENABLE" ends the install and the text-pipe pair
			// toggles accumulation. Any other string is only logged.
			if (status == "ENABLE")
				DownloadComplete();
			else if (status == "TEXTPIPEON")
			{
				m_IsTextPipeEnabled=true;
			}
			else if(status == "TEXTPIPEOFF")
			{
				m_IsTextPipeEnabled=false;
			}
			
			_logger.LogInfo("Status Update Received " + status);

			RefreshView();
		}

		private void RefreshView()
		{
			
			// When the controller returns null, every slot is hidden and the next refresh asks
			// again.
			if (_agentnames == null)			// This is set on the first refresh only.
				_agentnames = MyController.AgentNames;

			for (int visibleslotsloop=0; visibleslotsloop < _numagents; visibleslotsloop++)
			{
				if (_agentnames == null || _agentnames.Count <= (visibleslotsloop + _topmostagent))
				{
					_agentlabels[visibleslotsloop].Visible = false;
					_agentbuttons[visibleslotsloop].Visible = false;
				}
				else
				{
					Representative name = _agentnames[(visibleslotsloop + _topmostagent)] as Representative;
					_agentlabels[visibleslotsloop].Text = name.Name;
					_agentlabels[visibleslotsloop].Visible = true;
					_agentbuttons[visibleslotsloop].Visible = true;
				}
			}

			btnScrollUp.Enabled = false;
			btnScrollDown.Enabled = false;
			scrbarPaging.Enabled = false;

			if(_agentnames != null)
			{
				scrbarPaging.Minimum = 0;
				scrbarPaging.Value = _topmostagent;
				// With 10 names the bar runs from 0 to 3, matching the limit in
				// btnScrollDown_Click.
				scrbarPaging.Maximum = _agentnames.Count - _numagents;

				// The track bar is usable only when there are more names than slots.
				if (_agentnames.Count > _numagents)
					scrbarPaging.Enabled = true;

				if (_topmostagent > 0)
					btnScrollUp.Enabled = true;

				if (_topmostagent + _numagents < _agentnames.Count)
					btnScrollDown.Enabled = true;
			}
		}

		#endregion

		/// <summary>
		/// Returns the form to its idle state after the controller reports "ENABLE": every agent
		/// button is re-enabled and unchecked, and Install must be re-armed by a new selection.
		/// </summary>
		private void DownloadComplete()
		{
			btnSave.Enabled= true;
			btnCancel.Enabled = false;

			for(int sub=0;sub<_numagents;sub++)
			{
				_agentbuttons[sub].Enabled =true;

				_agentbuttons[sub].Checked=false;
			}
			m_Installing = false;

			Install.Enabled=false;
		}



		private void imageButton1_Click(object sender, System.EventArgs e)
		{
			if(m_Installing)
				return;

			btnSave.Enabled= false;
			btnCancel.Enabled = true;
			// During the install only the checked agent's button stays enabled.
			for(int sub=0;sub<_numagents;sub++)
			{
				if (!_agentbuttons[sub].Checked)
					_agentbuttons[sub].Enabled =false;

			}
			MyController.Install();

			Install.Enabled=false;
			// m_Installing is set here and tested on entry, so a second press while the install
			// runs does nothing.
			m_Installing = true;
		}

		/// <summary>
		/// Cancelling does not clear m_Installing; the form stays locked until the controller sends
		/// "ENABLE".
		/// </summary>
		protected override void btnCancel_Click(object sender, System.EventArgs e)
		{
			MyController.Cancel();
			btnCancel.Enabled = false;
		}

		/// <summary>
		/// Starts true, so status lines pile up until the controller sends "TEXTPIPEOFF".
		/// </summary>
		bool m_IsTextPipeEnabled = true;
		#region IController interface
		/// <summary>
		/// The controller the form expects from its base Controller property: it supplies the agent
		/// list and printer count, carries out connect, install, cancel and continue, and sends
		/// status text and UI commands back through the two events.
		/// </summary>
		public interface IController
		{
			event FormLaminateDownloadStatusUpdateHandler_D StatusUpdate;
			event UIEvent_D UIEvent;


			ArrayList AgentNames {get;}
			void Connect(Representative agentname);
			void Continue();
			void Install();
			void Cancel();
			int ConnectedPrinters();
		}
		#endregion

	}
}
