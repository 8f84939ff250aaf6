namespace Velneto.PM.Views.RBMPackageInfo
{
    partial class FormViewPackageInfo
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.ModuleNameLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.PackageStatusLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.PageNextButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.PagePrevButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.navigationBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.saveButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.saveLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.wideSetupImg = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.yellowReflect = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.blueReflection1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.blueReflection2 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.FormColumnHeader = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.verticalLine2 = new Velneto.RetailPlatform.Gui.WinForm.BorderPanel();
            this._trackBar = new Velneto.RetailPlatform.Gui.WinForm.KioskTrackBarEx();
            this.tableBack = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.packageInfoCtrl8 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl7 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl6 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl5 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl4 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl3 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl2 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.packageInfoCtrl1 = new global::Velneto.PM.Views.RBMPackageInfo.packageInfoCtrl();
            this.SuspendLayout();
            // 
            // mainBox
            // 
            this.mainBox.DatabaseKey = "Setup.xWideSetupPlatform";
            this.mainBox.IdentifierForControl = "Setup.xWideSetupPlatform";
            this.mainBox.Location = new System.Drawing.Point(0, 81);
            this.mainBox.Name = "mainBox";
            this.mainBox.Size = new System.Drawing.Size(876, 652);
            this.mainBox.StaticContentControl = false;
            this.mainBox.TabIndex = 7;
            this.mainBox.TabStop = false;
            // 
            // ModuleNameLbl
            // 
            this.ModuleNameLbl.DatabaseKey = "FormViewPackageInfo.NameLabel";
            this.ModuleNameLbl.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.ModuleNameLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.ModuleNameLbl.ForeColor = System.Drawing.Color.White;
            this.ModuleNameLbl.IdentifierForControl = null;
            this.ModuleNameLbl.Location = new System.Drawing.Point(24, 113);
            this.ModuleNameLbl.Name = "ModuleNameLbl";
            this.ModuleNameLbl.Size = new System.Drawing.Size(160, 35);
            this.ModuleNameLbl.StaticContentControl = true;
            this.ModuleNameLbl.TabIndex = 8;
            this.ModuleNameLbl.Text = "PROMOTION_LABEL";
            this.ModuleNameLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ModuleNameLbl.TextAlignLocked = false;
            this.ModuleNameLbl.TextColorKey = null;
            this.ModuleNameLbl.TextDatabaseKey = "FormViewPackageInfo.NameLabel";
            this.ModuleNameLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.ModuleNameLbl.TextMargin = 0;
            this.ModuleNameLbl.TextOpacity = 255;
            this.ModuleNameLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.ModuleNameLbl.TextUseParentText = true;
            this.ModuleNameLbl.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // PackageStatusLbl
            // 
            this.PackageStatusLbl.DatabaseKey = "FormViewPackageInfo.StatusLbl";
            this.PackageStatusLbl.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.PackageStatusLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.PackageStatusLbl.ForeColor = System.Drawing.Color.White;
            this.PackageStatusLbl.IdentifierForControl = null;
            this.PackageStatusLbl.Location = new System.Drawing.Point(678, 117);
            this.PackageStatusLbl.Name = "PackageStatusLbl";
            this.PackageStatusLbl.Size = new System.Drawing.Size(124, 35);
            this.PackageStatusLbl.StaticContentControl = true;
            this.PackageStatusLbl.TabIndex = 9;
            this.PackageStatusLbl.Text = "START_DATE_LABEL";
            this.PackageStatusLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PackageStatusLbl.TextAlignLocked = false;
            this.PackageStatusLbl.TextColorKey = null;
            this.PackageStatusLbl.TextDatabaseKey = "FormViewPackageInfo.StatusLbl";
            this.PackageStatusLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.PackageStatusLbl.TextMargin = 0;
            this.PackageStatusLbl.TextOpacity = 255;
            this.PackageStatusLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.PackageStatusLbl.TextUseParentText = true;
            this.PackageStatusLbl.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // PageNextButton
            // 
            this.PageNextButton.DatabaseKey = "ScrollCentered.Down";
            this.PageNextButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.PageNextButton.Hilighted = false;
            this.PageNextButton.IdentifierForControl = null;
            this.PageNextButton.Location = new System.Drawing.Point(817, 621);
            this.PageNextButton.Name = "PageNextButton";
            this.PageNextButton.SecureLogging = false;
            this.PageNextButton.Size = new System.Drawing.Size(59, 72);
            this.PageNextButton.StaticContentControl = true;
            this.PageNextButton.TabIndex = 15;
            this.PageNextButton.TabStop = false;
            this.PageNextButton.Text = null;
            this.PageNextButton.TextAlignLocked = false;
            this.PageNextButton.TextColorKey = null;
            this.PageNextButton.TextDatabaseKey = "";
            this.PageNextButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.PageNextButton.TextMargin = 0;
            this.PageNextButton.TextOpacity = 255;
            this.PageNextButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.PageNextButton.TextUseParentText = false;
            this.PageNextButton.Trimming = System.Drawing.StringTrimming.Word;
            this.PageNextButton.Click += new System.EventHandler(this.PageNextButton_Click);
            // 
            // PagePrevButton
            // 
            this.PagePrevButton.DatabaseKey = "ScrollCentered.Up";
            this.PagePrevButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.PagePrevButton.Hilighted = false;
            this.PagePrevButton.IdentifierForControl = null;
            this.PagePrevButton.Location = new System.Drawing.Point(817, 108);
            this.PagePrevButton.Name = "PagePrevButton";
            this.PagePrevButton.SecureLogging = false;
            this.PagePrevButton.Size = new System.Drawing.Size(59, 56);
            this.PagePrevButton.StaticContentControl = true;
            this.PagePrevButton.TabIndex = 16;
            this.PagePrevButton.TabStop = false;
            this.PagePrevButton.Text = null;
            this.PagePrevButton.TextAlignLocked = false;
            this.PagePrevButton.TextColorKey = null;
            this.PagePrevButton.TextDatabaseKey = "";
            this.PagePrevButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.PagePrevButton.TextMargin = 0;
            this.PagePrevButton.TextOpacity = 255;
            this.PagePrevButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.PagePrevButton.TextUseParentText = false;
            this.PagePrevButton.Trimming = System.Drawing.StringTrimming.Word;
            this.PagePrevButton.Click += new System.EventHandler(this.PagePrevButton_Click);
            // 
            // navigationBackground
            // 
            this.navigationBackground.DatabaseKey = "Edit.NavigationPanel";
            this.navigationBackground.IdentifierForControl = "Edit.NavigationPanel";
            this.navigationBackground.Location = new System.Drawing.Point(887, 79);
            this.navigationBackground.Name = "navigationBackground";
            this.navigationBackground.Size = new System.Drawing.Size(137, 128);
            this.navigationBackground.StaticContentControl = false;
            this.navigationBackground.TabIndex = 42;
            // 
            // saveButton
            // 
            this.saveButton.DatabaseKey = "Navigate.Previous";
            this.saveButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.saveButton.Hilighted = false;
            this.saveButton.IdentifierForControl = null;
            this.saveButton.Location = new System.Drawing.Point(920, 83);
            this.saveButton.Name = "saveButton";
            this.saveButton.SecureLogging = false;
            this.saveButton.Size = new System.Drawing.Size(104, 81);
            this.saveButton.StaticContentControl = true;
            this.saveButton.TabIndex = 46;
            this.saveButton.Text = null;
            this.saveButton.TextAlignLocked = false;
            this.saveButton.TextColorKey = null;
            this.saveButton.TextDatabaseKey = null;
            this.saveButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Heading;
            this.saveButton.TextMargin = 0;
            this.saveButton.TextOpacity = 255;
            this.saveButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.saveButton.TextUseParentText = false;
            this.saveButton.Trimming = System.Drawing.StringTrimming.Word;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // saveLabel
            // 
            this.saveLabel.DatabaseKey = "Common.Done";
            this.saveLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.saveLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.saveLabel.ForeColor = System.Drawing.Color.White;
            this.saveLabel.IdentifierForControl = null;
            this.saveLabel.Location = new System.Drawing.Point(910, 167);
            this.saveLabel.Name = "saveLabel";
            this.saveLabel.Size = new System.Drawing.Size(106, 40);
            this.saveLabel.StaticContentControl = true;
            this.saveLabel.TabIndex = 47;
            this.saveLabel.Text = "Save";
            this.saveLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.saveLabel.TextAlignLocked = false;
            this.saveLabel.TextColorKey = null;
            this.saveLabel.TextDatabaseKey = "Common.Done";
            this.saveLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.saveLabel.TextMargin = 0;
            this.saveLabel.TextOpacity = 255;
            this.saveLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.saveLabel.TextUseParentText = true;
            this.saveLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // wideSetupImg
            // 
            this.wideSetupImg.DatabaseKey = "Setup.xWideSetupPlatform";
            this.wideSetupImg.IdentifierForControl = "Setup.xWideSetupPlatform";
            this.wideSetupImg.Location = new System.Drawing.Point(0, 81);
            this.wideSetupImg.Name = "wideSetupImg";
            this.wideSetupImg.Size = new System.Drawing.Size(884, 679);
            this.wideSetupImg.StaticContentControl = false;
            this.wideSetupImg.TabIndex = 52;
            // 
            // yellowReflect
            // 
            this.yellowReflect.DatabaseKey = "Common.LargeYellowReflection";
            this.yellowReflect.IdentifierForControl = "Common.LargeYellowReflection";
            this.yellowReflect.Location = new System.Drawing.Point(910, 182);
            this.yellowReflect.Name = "yellowReflect";
            this.yellowReflect.Size = new System.Drawing.Size(94, 29);
            this.yellowReflect.StaticContentControl = false;
            this.yellowReflect.TabIndex = 54;
            // 
            // blueReflection1
            // 
            this.blueReflection1.DatabaseKey = "Common.SmallBlueReflection";
            this.blueReflection1.IdentifierForControl = "Common.SmallBlueReflection";
            this.blueReflection1.Location = new System.Drawing.Point(924, 307);
            this.blueReflection1.Name = "blueReflection1";
            this.blueReflection1.Size = new System.Drawing.Size(67, 29);
            this.blueReflection1.StaticContentControl = false;
            this.blueReflection1.TabIndex = 55;
            // 
            // blueReflection2
            // 
            this.blueReflection2.DatabaseKey = "Common.SmallBlueReflection";
            this.blueReflection2.IdentifierForControl = "Common.SmallBlueReflection";
            this.blueReflection2.Location = new System.Drawing.Point(924, 442);
            this.blueReflection2.Name = "blueReflection2";
            this.blueReflection2.Size = new System.Drawing.Size(67, 29);
            this.blueReflection2.StaticContentControl = false;
            this.blueReflection2.TabIndex = 56;
            // 
            // FormColumnHeader
            // 
            this.FormColumnHeader.DatabaseKey = "FormInstallModules.SingleTitleBkg";
            this.FormColumnHeader.IdentifierForControl = "FormInstallModules.SingleTitleBkg";
            this.FormColumnHeader.Location = new System.Drawing.Point(18, 107);
            this.FormColumnHeader.Name = "FormColumnHeader";
            this.FormColumnHeader.Size = new System.Drawing.Size(796, 48);
            this.FormColumnHeader.StaticContentControl = false;
            this.FormColumnHeader.TabIndex = 91;
            this.FormColumnHeader.Load += new System.EventHandler(this.FormColumnHeader_Load);
            // 
            // verticalLine2
            // 
            this.verticalLine2.DatabaseKey = "Setup.HorizontalLine";
            this.verticalLine2.Location = new System.Drawing.Point(671, 114);
            this.verticalLine2.Name = "verticalLine2";
            this.verticalLine2.Size = new System.Drawing.Size(1, 38);
            this.verticalLine2.TabIndex = 93;
            // 
            // _trackBar
            // 
            this._trackBar.BarKey = "TrackBarCen.VerticalBackground";
            this._trackBar.DrawBarToLength = true;
            this._trackBar.FireMouseEvents = false;
            this._trackBar.HideKnob = false;
            this._trackBar.IdentifierForControl = null;
            this._trackBar.KnobKey = "TrackBarCen.VerticalKnob";
            this._trackBar.LocalizedCoordsLanguage = "";
            this._trackBar.Location = new System.Drawing.Point(823, 162);
            this._trackBar.Maximum = 100;
            this._trackBar.Minimum = 0;
            this._trackBar.Name = "_trackBar";
            this._trackBar.OverlapsPeers = true;
            this._trackBar.PositionTextBackgroundVisible = true;
            this._trackBar.PositionTextBorderVisible = true;
            this._trackBar.Size = new System.Drawing.Size(51, 458);
            this._trackBar.StaticContentControl = true;
            this._trackBar.TabIndex = 97;
            this._trackBar.Value = 50;
            this._trackBar.ValueModified += new System.EventHandler(this.trackBar_ValueModified);
            // 
            // tableBack
            // 
            this.tableBack.DatabaseKey = "FormInstallModules.TableBack";
            this.tableBack.IdentifierForControl = "FormInstallModules.TableBack";
            this.tableBack.Location = new System.Drawing.Point(18, 107);
            this.tableBack.Name = "tableBack";
            this.tableBack.Size = new System.Drawing.Size(797, 568);
            this.tableBack.StaticContentControl = false;
            this.tableBack.TabIndex = 108;
            // 
            // packageInfoCtrl8
            // 
            this.packageInfoCtrl8.Activate = null;
            this.packageInfoCtrl8.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl8.Delete = null;
            this.packageInfoCtrl8.Expire = null;
            this.packageInfoCtrl8.IdentifierForControl = null;
            this.packageInfoCtrl8.Loaded = null;
            this.packageInfoCtrl8.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl8.Location = new System.Drawing.Point(19, 611);
            this.packageInfoCtrl8.Name = "packageInfoCtrl8";
            this.packageInfoCtrl8.SeqNum = null;
            this.packageInfoCtrl8.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl8.StaticContentControl = true;
            this.packageInfoCtrl8.Status = null;
            this.packageInfoCtrl8.TabIndex = 96;
            // 
            // packageInfoCtrl7
            // 
            this.packageInfoCtrl7.Activate = null;
            this.packageInfoCtrl7.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl7.Delete = null;
            this.packageInfoCtrl7.Expire = null;
            this.packageInfoCtrl7.IdentifierForControl = null;
            this.packageInfoCtrl7.Loaded = null;
            this.packageInfoCtrl7.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl7.Location = new System.Drawing.Point(19, 546);
            this.packageInfoCtrl7.Name = "packageInfoCtrl7";
            this.packageInfoCtrl7.SeqNum = null;
            this.packageInfoCtrl7.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl7.StaticContentControl = true;
            this.packageInfoCtrl7.Status = null;
            this.packageInfoCtrl7.TabIndex = 95;
            // 
            // packageInfoCtrl6
            // 
            this.packageInfoCtrl6.Activate = null;
            this.packageInfoCtrl6.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl6.Delete = null;
            this.packageInfoCtrl6.Expire = null;
            this.packageInfoCtrl6.IdentifierForControl = null;
            this.packageInfoCtrl6.Loaded = null;
            this.packageInfoCtrl6.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl6.Location = new System.Drawing.Point(19, 481);
            this.packageInfoCtrl6.Name = "packageInfoCtrl6";
            this.packageInfoCtrl6.SeqNum = null;
            this.packageInfoCtrl6.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl6.StaticContentControl = true;
            this.packageInfoCtrl6.Status = null;
            this.packageInfoCtrl6.TabIndex = 67;
            // 
            // packageInfoCtrl5
            // 
            this.packageInfoCtrl5.Activate = null;
            this.packageInfoCtrl5.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl5.Delete = null;
            this.packageInfoCtrl5.Expire = null;
            this.packageInfoCtrl5.IdentifierForControl = null;
            this.packageInfoCtrl5.Loaded = null;
            this.packageInfoCtrl5.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl5.Location = new System.Drawing.Point(19, 416);
            this.packageInfoCtrl5.Name = "packageInfoCtrl5";
            this.packageInfoCtrl5.SeqNum = null;
            this.packageInfoCtrl5.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl5.StaticContentControl = true;
            this.packageInfoCtrl5.Status = null;
            this.packageInfoCtrl5.TabIndex = 61;
            // 
            // packageInfoCtrl4
            // 
            this.packageInfoCtrl4.Activate = null;
            this.packageInfoCtrl4.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl4.Delete = null;
            this.packageInfoCtrl4.Expire = null;
            this.packageInfoCtrl4.IdentifierForControl = null;
            this.packageInfoCtrl4.Loaded = null;
            this.packageInfoCtrl4.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl4.Location = new System.Drawing.Point(19, 351);
            this.packageInfoCtrl4.Name = "packageInfoCtrl4";
            this.packageInfoCtrl4.SeqNum = null;
            this.packageInfoCtrl4.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl4.StaticContentControl = true;
            this.packageInfoCtrl4.Status = null;
            this.packageInfoCtrl4.TabIndex = 60;
            // 
            // packageInfoCtrl3
            // 
            this.packageInfoCtrl3.Activate = null;
            this.packageInfoCtrl3.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl3.Delete = null;
            this.packageInfoCtrl3.Expire = null;
            this.packageInfoCtrl3.IdentifierForControl = null;
            this.packageInfoCtrl3.Loaded = null;
            this.packageInfoCtrl3.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl3.Location = new System.Drawing.Point(19, 286);
            this.packageInfoCtrl3.Name = "packageInfoCtrl3";
            this.packageInfoCtrl3.SeqNum = null;
            this.packageInfoCtrl3.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl3.StaticContentControl = true;
            this.packageInfoCtrl3.Status = null;
            this.packageInfoCtrl3.TabIndex = 59;
            // 
            // packageInfoCtrl2
            // 
            this.packageInfoCtrl2.Activate = null;
            this.packageInfoCtrl2.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl2.Delete = null;
            this.packageInfoCtrl2.Expire = null;
            this.packageInfoCtrl2.IdentifierForControl = null;
            this.packageInfoCtrl2.Loaded = null;
            this.packageInfoCtrl2.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl2.Location = new System.Drawing.Point(19, 221);
            this.packageInfoCtrl2.Name = "packageInfoCtrl2";
            this.packageInfoCtrl2.SeqNum = null;
            this.packageInfoCtrl2.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl2.StaticContentControl = true;
            this.packageInfoCtrl2.Status = null;
            this.packageInfoCtrl2.TabIndex = 58;
            // 
            // packageInfoCtrl1
            // 
            this.packageInfoCtrl1.Activate = null;
            this.packageInfoCtrl1.BackColor = System.Drawing.SystemColors.Control;
            this.packageInfoCtrl1.Delete = null;
            this.packageInfoCtrl1.Expire = null;
            this.packageInfoCtrl1.IdentifierForControl = null;
            this.packageInfoCtrl1.Loaded = null;
            this.packageInfoCtrl1.LocalizedCoordsLanguage = "";
            this.packageInfoCtrl1.Location = new System.Drawing.Point(19, 156);
            this.packageInfoCtrl1.Name = "packageInfoCtrl1";
            this.packageInfoCtrl1.SeqNum = null;
            this.packageInfoCtrl1.Size = new System.Drawing.Size(794, 63);
            this.packageInfoCtrl1.StaticContentControl = true;
            this.packageInfoCtrl1.Status = null;
            this.packageInfoCtrl1.TabIndex = 57;
            // 
            // FormViewPackageInfo
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this._trackBar);
            this.Controls.Add(this.packageInfoCtrl8);
            this.Controls.Add(this.packageInfoCtrl7);
            this.Controls.Add(this.packageInfoCtrl6);
            this.Controls.Add(this.packageInfoCtrl5);
            this.Controls.Add(this.packageInfoCtrl4);
            this.Controls.Add(this.packageInfoCtrl3);
            this.Controls.Add(this.packageInfoCtrl2);
            this.Controls.Add(this.packageInfoCtrl1);
            this.Controls.Add(this.verticalLine2);
            this.Controls.Add(this.PagePrevButton);
            this.Controls.Add(this.PageNextButton);
            this.Controls.Add(this.PackageStatusLbl);
            this.Controls.Add(this.ModuleNameLbl);
            this.Controls.Add(this.FormColumnHeader);
            this.Controls.Add(this.tableBack);
            this.Controls.Add(this.blueReflection2);
            this.Controls.Add(this.blueReflection1);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.saveLabel);
            this.Controls.Add(this.yellowReflect);
            this.Controls.Add(this.navigationBackground);
            this.Controls.Add(this.wideSetupImg);
            this.Controls.Add(this.mainBox);
            this.Name = "FormViewPackageInfo";
            this.Text = "FormSetupBorderInstallNav";
            this.Controls.SetChildIndex(this.mainBox, 0);
            this.Controls.SetChildIndex(this.wideSetupImg, 0);
            this.Controls.SetChildIndex(this.navigationBackground, 0);
            this.Controls.SetChildIndex(this.yellowReflect, 0);
            this.Controls.SetChildIndex(this.saveLabel, 0);
            this.Controls.SetChildIndex(this.saveButton, 0);
            this.Controls.SetChildIndex(this.blueReflection1, 0);
            this.Controls.SetChildIndex(this.blueReflection2, 0);
            this.Controls.SetChildIndex(this.tableBack, 0);
            this.Controls.SetChildIndex(this.FormColumnHeader, 0);
            this.Controls.SetChildIndex(this.ModuleNameLbl, 0);
            this.Controls.SetChildIndex(this.PackageStatusLbl, 0);
            this.Controls.SetChildIndex(this.PageNextButton, 0);
            this.Controls.SetChildIndex(this.PagePrevButton, 0);
            this.Controls.SetChildIndex(this.verticalLine2, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl1, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl2, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl3, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl4, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl5, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl6, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl7, 0);
            this.Controls.SetChildIndex(this.packageInfoCtrl8, 0);
            this.Controls.SetChildIndex(this._trackBar, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private Velneto.RetailPlatform.Gui.WinForm.ImageBox mainBox;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel ModuleNameLbl;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel PackageStatusLbl;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton PageNextButton;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton PagePrevButton;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox navigationBackground;
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton saveButton;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel saveLabel;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox wideSetupImg;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox yellowReflect;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox blueReflection1;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox blueReflection2;
        private packageInfoCtrl[] _packageInfoList;
        private packageInfoCtrl packageInfoCtrl1 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl2 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl3 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl4 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl5 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl6 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl7 = new packageInfoCtrl();
        private packageInfoCtrl packageInfoCtrl8 = new packageInfoCtrl();
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox FormColumnHeader;
        private Velneto.RetailPlatform.Gui.WinForm.BorderPanel verticalLine2;
        private Velneto.RetailPlatform.Gui.WinForm.KioskTrackBarEx _trackBar;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox tableBack;

    }
}
