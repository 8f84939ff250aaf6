namespace Velneto.DPS.Admin
{
    partial class FormPictureDVDSetup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblEnable_DvdFormatPAL;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnEnable_DvdFormatPAL;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblEnable_DvdFormatNTSC;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnEnable_DvdFormatNTSC;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel dvdFormat_Label;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox_DvdFormat;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton imageToggleButton_EnablePMDVD;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lbl_EnablePMDVD;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox_EnablePMDVD;
        private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton imageToggleButton_EnableArchiveDVD;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel1;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
			this.lblEnable_DvdFormatPAL = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnEnable_DvdFormatPAL = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblEnable_DvdFormatNTSC = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnEnable_DvdFormatNTSC = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.dvdFormat_Label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageBox_DvdFormat = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageToggleButton_EnablePMDVD = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lbl_EnablePMDVD = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageBox_EnablePMDVD = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageToggleButton_EnableArchiveDVD = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.transparentLabel1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageBox1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.DatabaseKey = "Setup.PictureMovieDVD.lblTitle";
			this.lblTitle.TextDatabaseKey = "Setup.PictureMovieDVD.lblTitle";
			// 
			// rule
			// 
			this.rule.Visible = false;
			// 
			// lblEnable_DvdFormatPAL
			// 
			this.lblEnable_DvdFormatPAL.DatabaseKey = "PictureDVDSettings.lblDVDFormatPAL";
			this.lblEnable_DvdFormatPAL.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEnable_DvdFormatPAL.FontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.lblEnable_DvdFormatPAL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.lblEnable_DvdFormatPAL.IdentifierForControl = null;
			this.lblEnable_DvdFormatPAL.Location = new System.Drawing.Point(113, 268);
			this.lblEnable_DvdFormatPAL.Name = "lblEnable_DvdFormatPAL";
			this.lblEnable_DvdFormatPAL.Size = new System.Drawing.Size(225, 40);
			this.lblEnable_DvdFormatPAL.StaticContentControl = true;
			this.lblEnable_DvdFormatPAL.TabIndex = 203;
			this.lblEnable_DvdFormatPAL.Text = "ManualReleaseLbl";
			this.lblEnable_DvdFormatPAL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblEnable_DvdFormatPAL.TextAlignLocked = false;
			this.lblEnable_DvdFormatPAL.TextColorKey = null;
			this.lblEnable_DvdFormatPAL.TextDatabaseKey = "PictureDVDSettings.lblDVDFormatPAL";
			this.lblEnable_DvdFormatPAL.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.lblEnable_DvdFormatPAL.TextMargin = 0;
			this.lblEnable_DvdFormatPAL.TextOpacity = 255;
			this.lblEnable_DvdFormatPAL.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblEnable_DvdFormatPAL.TextUseParentText = true;
			this.lblEnable_DvdFormatPAL.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnEnable_DvdFormatPAL
			// 
			this.btnEnable_DvdFormatPAL.Checked = false;
			this.btnEnable_DvdFormatPAL.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnEnable_DvdFormatPAL.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.btnEnable_DvdFormatPAL.Hilighted = false;
			this.btnEnable_DvdFormatPAL.IdentifierForControl = null;
			this.btnEnable_DvdFormatPAL.Location = new System.Drawing.Point(57, 268);
			this.btnEnable_DvdFormatPAL.Name = "btnEnable_DvdFormatPAL";
			this.btnEnable_DvdFormatPAL.Size = new System.Drawing.Size(40, 40);
			this.btnEnable_DvdFormatPAL.StaticContentControl = true;
			this.btnEnable_DvdFormatPAL.TabIndex = 205;
			this.btnEnable_DvdFormatPAL.Text = null;
			this.btnEnable_DvdFormatPAL.TextAlignLocked = false;
			this.btnEnable_DvdFormatPAL.TextColorKey = null;
			this.btnEnable_DvdFormatPAL.TextDatabaseKey = null;
			this.btnEnable_DvdFormatPAL.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.btnEnable_DvdFormatPAL.TextMargin = 0;
			this.btnEnable_DvdFormatPAL.TextOpacity = 255;
			this.btnEnable_DvdFormatPAL.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnEnable_DvdFormatPAL.TextUseParentText = false;
			this.btnEnable_DvdFormatPAL.Trimming = System.Drawing.StringTrimming.Word;
			this.btnEnable_DvdFormatPAL.Click += new System.EventHandler(this.btnEnable_DvdFormatPAL_Click);
			// 
			// lblEnable_DvdFormatNTSC
			// 
			this.lblEnable_DvdFormatNTSC.DatabaseKey = "PictureDVDSettings.lblDVDFormatNTSC";
			this.lblEnable_DvdFormatNTSC.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEnable_DvdFormatNTSC.FontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.lblEnable_DvdFormatNTSC.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.lblEnable_DvdFormatNTSC.IdentifierForControl = null;
			this.lblEnable_DvdFormatNTSC.Location = new System.Drawing.Point(113, 212);
			this.lblEnable_DvdFormatNTSC.Name = "lblEnable_DvdFormatNTSC";
			this.lblEnable_DvdFormatNTSC.Size = new System.Drawing.Size(225, 40);
			this.lblEnable_DvdFormatNTSC.StaticContentControl = true;
			this.lblEnable_DvdFormatNTSC.TabIndex = 202;
			this.lblEnable_DvdFormatNTSC.Text = "AutoReleaseLbl";
			this.lblEnable_DvdFormatNTSC.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblEnable_DvdFormatNTSC.TextAlignLocked = false;
			this.lblEnable_DvdFormatNTSC.TextColorKey = null;
			this.lblEnable_DvdFormatNTSC.TextDatabaseKey = "PictureDVDSettings.lblDVDFormatNTSC";
			this.lblEnable_DvdFormatNTSC.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.lblEnable_DvdFormatNTSC.TextMargin = 0;
			this.lblEnable_DvdFormatNTSC.TextOpacity = 255;
			this.lblEnable_DvdFormatNTSC.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblEnable_DvdFormatNTSC.TextUseParentText = true;
			this.lblEnable_DvdFormatNTSC.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnEnable_DvdFormatNTSC
			// 
			this.btnEnable_DvdFormatNTSC.Checked = false;
			this.btnEnable_DvdFormatNTSC.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnEnable_DvdFormatNTSC.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.btnEnable_DvdFormatNTSC.Hilighted = false;
			this.btnEnable_DvdFormatNTSC.IdentifierForControl = null;
			this.btnEnable_DvdFormatNTSC.Location = new System.Drawing.Point(57, 212);
			this.btnEnable_DvdFormatNTSC.Name = "btnEnable_DvdFormatNTSC";
			this.btnEnable_DvdFormatNTSC.Size = new System.Drawing.Size(40, 40);
			this.btnEnable_DvdFormatNTSC.StaticContentControl = true;
			this.btnEnable_DvdFormatNTSC.TabIndex = 204;
			this.btnEnable_DvdFormatNTSC.Text = null;
			this.btnEnable_DvdFormatNTSC.TextAlignLocked = false;
			this.btnEnable_DvdFormatNTSC.TextColorKey = null;
			this.btnEnable_DvdFormatNTSC.TextDatabaseKey = null;
			this.btnEnable_DvdFormatNTSC.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.btnEnable_DvdFormatNTSC.TextMargin = 0;
			this.btnEnable_DvdFormatNTSC.TextOpacity = 255;
			this.btnEnable_DvdFormatNTSC.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnEnable_DvdFormatNTSC.TextUseParentText = false;
			this.btnEnable_DvdFormatNTSC.Trimming = System.Drawing.StringTrimming.Word;
			this.btnEnable_DvdFormatNTSC.Click += new System.EventHandler(this.btnEnable_DvdFormatNTSC_Click);
			// 
			// dvdFormat_Label
			// 
			this.dvdFormat_Label.DatabaseKey = "PictureDVDSettings.lblDVDFormat";
			this.dvdFormat_Label.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dvdFormat_Label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.dvdFormat_Label.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.dvdFormat_Label.IdentifierForControl = null;
			this.dvdFormat_Label.Location = new System.Drawing.Point(32, 168);
			this.dvdFormat_Label.Name = "dvdFormat_Label";
			this.dvdFormat_Label.Size = new System.Drawing.Size(456, 32);
			this.dvdFormat_Label.StaticContentControl = true;
			this.dvdFormat_Label.TabIndex = 201;
			this.dvdFormat_Label.Text = "transparentLabel2";
			this.dvdFormat_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.dvdFormat_Label.TextAlignLocked = false;
			this.dvdFormat_Label.TextColorKey = null;
			this.dvdFormat_Label.TextDatabaseKey = "PictureDVDSettings.lblDVDFormat";
			this.dvdFormat_Label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.dvdFormat_Label.TextMargin = 3;
			this.dvdFormat_Label.TextOpacity = 255;
			this.dvdFormat_Label.TextTrimming = System.Drawing.StringTrimming.Word;
			this.dvdFormat_Label.TextUseParentText = true;
			this.dvdFormat_Label.Trimming = System.Drawing.StringTrimming.Word;
			this.imageBox_DvdFormat.DatabaseKey = "CommonAdminForm.SetupPlatform4";
			this.imageBox_DvdFormat.Location = new System.Drawing.Point(32, 200);
			this.imageBox_DvdFormat.Name = "imageBox_DvdFormat";
			this.imageBox_DvdFormat.Size = new System.Drawing.Size(458, 120);
			this.imageBox_DvdFormat.TabIndex = 200;
			this.imageBox_DvdFormat.TabStop = false;
			// 
			// imageToggleButton_EnablePMDVD
			// 
			this.imageToggleButton_EnablePMDVD.Checked = false;
			this.imageToggleButton_EnablePMDVD.DatabaseKey = "CommonAdminForm.Checkbox";
			this.imageToggleButton_EnablePMDVD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.imageToggleButton_EnablePMDVD.Hilighted = false;
			this.imageToggleButton_EnablePMDVD.IdentifierForControl = null;
			this.imageToggleButton_EnablePMDVD.Location = new System.Drawing.Point(56, 96);
			this.imageToggleButton_EnablePMDVD.Name = "imageToggleButton_EnablePMDVD";
			this.imageToggleButton_EnablePMDVD.Size = new System.Drawing.Size(43, 43);
			this.imageToggleButton_EnablePMDVD.StaticContentControl = true;
			this.imageToggleButton_EnablePMDVD.TabIndex = 215;
			this.imageToggleButton_EnablePMDVD.Text = null;
			this.imageToggleButton_EnablePMDVD.TextAlignLocked = false;
			this.imageToggleButton_EnablePMDVD.TextColorKey = null;
			this.imageToggleButton_EnablePMDVD.TextDatabaseKey = null;
			this.imageToggleButton_EnablePMDVD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.imageToggleButton_EnablePMDVD.TextMargin = 0;
			this.imageToggleButton_EnablePMDVD.TextOpacity = 255;
			this.imageToggleButton_EnablePMDVD.TextTrimming = System.Drawing.StringTrimming.Word;
			this.imageToggleButton_EnablePMDVD.TextUseParentText = false;
			this.imageToggleButton_EnablePMDVD.Trimming = System.Drawing.StringTrimming.Word;
			this.imageToggleButton_EnablePMDVD.Click += new System.EventHandler(this.imageToggleButton_EnablePMDVD_Click);
			// 
			// lbl_EnablePMDVD
			// 
			this.lbl_EnablePMDVD.DatabaseKey = "PictureDVDSettings.lblEnable";
			this.lbl_EnablePMDVD.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbl_EnablePMDVD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.lbl_EnablePMDVD.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.lbl_EnablePMDVD.IdentifierForControl = null;
			this.lbl_EnablePMDVD.Location = new System.Drawing.Point(112, 96);
			this.lbl_EnablePMDVD.Name = "lbl_EnablePMDVD";
			this.lbl_EnablePMDVD.Size = new System.Drawing.Size(352, 43);
			this.lbl_EnablePMDVD.StaticContentControl = true;
			this.lbl_EnablePMDVD.TabIndex = 216;
			this.lbl_EnablePMDVD.Text = "HDDStorageEnableLbl";
			this.lbl_EnablePMDVD.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbl_EnablePMDVD.TextAlignLocked = false;
			this.lbl_EnablePMDVD.TextColorKey = null;
			this.lbl_EnablePMDVD.TextDatabaseKey = "PictureDVDSettings.lblEnable";
			this.lbl_EnablePMDVD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.lbl_EnablePMDVD.TextMargin = 0;
			this.lbl_EnablePMDVD.TextOpacity = 255;
			this.lbl_EnablePMDVD.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lbl_EnablePMDVD.TextUseParentText = true;
			this.lbl_EnablePMDVD.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageBox_EnablePMDVD
			// 
			this.imageBox_EnablePMDVD.DatabaseKey = "CommonAdminForm.SetupPlatform7";
			this.imageBox_EnablePMDVD.Location = new System.Drawing.Point(32, 80);
			this.imageBox_EnablePMDVD.Name = "imageBox_EnablePMDVD";
			this.imageBox_EnablePMDVD.Size = new System.Drawing.Size(458, 80);
			this.imageBox_EnablePMDVD.TabIndex = 217;
			this.imageBox_EnablePMDVD.TabStop = false;
			// 
			// imageToggleButton_EnableArchiveDVD
			// 
			this.imageToggleButton_EnableArchiveDVD.Checked = false;
			this.imageToggleButton_EnableArchiveDVD.DatabaseKey = "CommonAdminForm.Checkbox";
			this.imageToggleButton_EnableArchiveDVD.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.imageToggleButton_EnableArchiveDVD.Hilighted = false;
			this.imageToggleButton_EnableArchiveDVD.IdentifierForControl = null;
			this.imageToggleButton_EnableArchiveDVD.Location = new System.Drawing.Point(554, 96);
			this.imageToggleButton_EnableArchiveDVD.Name = "imageToggleButton_EnableArchiveDVD";
			this.imageToggleButton_EnableArchiveDVD.Size = new System.Drawing.Size(43, 43);
			this.imageToggleButton_EnableArchiveDVD.StaticContentControl = true;
			this.imageToggleButton_EnableArchiveDVD.TabIndex = 218;
			this.imageToggleButton_EnableArchiveDVD.Text = null;
			this.imageToggleButton_EnableArchiveDVD.TextAlignLocked = false;
			this.imageToggleButton_EnableArchiveDVD.TextColorKey = null;
			this.imageToggleButton_EnableArchiveDVD.TextDatabaseKey = null;
			this.imageToggleButton_EnableArchiveDVD.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SetupScreenButton;
			this.imageToggleButton_EnableArchiveDVD.TextMargin = 0;
			this.imageToggleButton_EnableArchiveDVD.TextOpacity = 255;
			this.imageToggleButton_EnableArchiveDVD.TextTrimming = System.Drawing.StringTrimming.Word;
			this.imageToggleButton_EnableArchiveDVD.TextUseParentText = false;
			this.imageToggleButton_EnableArchiveDVD.Trimming = System.Drawing.StringTrimming.Word;
			this.imageToggleButton_EnableArchiveDVD.Click += new System.EventHandler(this.imageToggleButton_EnableArchiveDVD_Click);
			// 
			// transparentLabel1
			// 
			this.transparentLabel1.DatabaseKey = "PictureDVDSettings.lblEnableArchiveDVD";
			this.transparentLabel1.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.transparentLabel1.FontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.transparentLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
			this.transparentLabel1.IdentifierForControl = null;
			this.transparentLabel1.Location = new System.Drawing.Point(610, 96);
			this.transparentLabel1.Name = "transparentLabel1";
			this.transparentLabel1.Size = new System.Drawing.Size(352, 43);
			this.transparentLabel1.StaticContentControl = true;
			this.transparentLabel1.TabIndex = 219;
			this.transparentLabel1.Text = "HDDStorageEnableLbl";
			this.transparentLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.transparentLabel1.TextAlignLocked = false;
			this.transparentLabel1.TextColorKey = null;
			this.transparentLabel1.TextDatabaseKey = "PictureDVDSettings.lblEnableArchiveDVD";
			this.transparentLabel1.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.DatabaseDefined;
			this.transparentLabel1.TextMargin = 0;
			this.transparentLabel1.TextOpacity = 255;
			this.transparentLabel1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.transparentLabel1.TextUseParentText = true;
			this.transparentLabel1.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageBox1
			// 
			this.imageBox1.DatabaseKey = "CommonAdminForm.SetupPlatform7";
			this.imageBox1.Location = new System.Drawing.Point(530, 80);
			this.imageBox1.Name = "imageBox1";
			this.imageBox1.Size = new System.Drawing.Size(458, 80);
			this.imageBox1.TabIndex = 220;
			this.imageBox1.TabStop = false;
			// 
			// FormPictureDVDSetup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.imageToggleButton_EnableArchiveDVD);
			this.Controls.Add(this.transparentLabel1);
			this.Controls.Add(this.imageBox1);
			this.Controls.Add(this.imageToggleButton_EnablePMDVD);
			this.Controls.Add(this.lbl_EnablePMDVD);
			this.Controls.Add(this.imageBox_EnablePMDVD);
			this.Controls.Add(this.lblEnable_DvdFormatPAL);
			this.Controls.Add(this.btnEnable_DvdFormatPAL);
			this.Controls.Add(this.lblEnable_DvdFormatNTSC);
			this.Controls.Add(this.btnEnable_DvdFormatNTSC);
			this.Controls.Add(this.dvdFormat_Label);
			this.Controls.Add(this.imageBox_DvdFormat);
			this.Name = "FormPictureDVDSetup";
			this.ShowInTaskbar = false;
			this.Text = "FormInstallDVDMusic";
			this.Controls.SetChildIndex(this.btnSave, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblSave, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.rule, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.Controls.SetChildIndex(this.imageBox_DvdFormat, 0);
			this.Controls.SetChildIndex(this.dvdFormat_Label, 0);
			this.Controls.SetChildIndex(this.btnEnable_DvdFormatNTSC, 0);
			this.Controls.SetChildIndex(this.lblEnable_DvdFormatNTSC, 0);
			this.Controls.SetChildIndex(this.btnEnable_DvdFormatPAL, 0);
			this.Controls.SetChildIndex(this.lblEnable_DvdFormatPAL, 0);
			this.Controls.SetChildIndex(this.imageBox_EnablePMDVD, 0);
			this.Controls.SetChildIndex(this.lbl_EnablePMDVD, 0);
			this.Controls.SetChildIndex(this.imageToggleButton_EnablePMDVD, 0);
			this.Controls.SetChildIndex(this.imageBox1, 0);
			this.Controls.SetChildIndex(this.transparentLabel1, 0);
			this.Controls.SetChildIndex(this.imageToggleButton_EnableArchiveDVD, 0);
			this.ResumeLayout(false);

        }

        #endregion

    }
}
