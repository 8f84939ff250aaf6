namespace Velneto.DPS.Admin.RBMPackageInfo
{
    partial class FormViewPackageInfo
    {
        private System.ComponentModel.IContainer components = null;
        private Velneto.RetailPlatform.Gui.WinForm.SmoothScrollBox smoothScrollBox_packageData;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblPackageNameTitle;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblPackageStatusTitle;



        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                
            }
            base.Dispose(disposing);
        }

        
        private void InitializeComponent()
        {
            this.smoothScrollBox_packageData = new Velneto.RetailPlatform.Gui.WinForm.SmoothScrollBox();
            this.lblPackageNameTitle = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.lblPackageStatusTitle = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // smoothScrollBox_packageData
            // 
            this.smoothScrollBox_packageData.BorderAroundScrollList = 1;
            this.smoothScrollBox_packageData.BorderBetweenControls = 10;
            this.smoothScrollBox_packageData.BorderBetweenRows = 10;
            this.smoothScrollBox_packageData.HideScrollBar = false;
            this.smoothScrollBox_packageData.ImageKeyBackground = "FormOrderEntry.orderSummaryScrollbox";
            this.smoothScrollBox_packageData.ImageKeyDivider = "FormOrderSettings.ScrollboxLine";
            this.smoothScrollBox_packageData.ImageKeyDownButton = "CommonForm.btnScrollDown";
            this.smoothScrollBox_packageData.ImageKeyScrollBar = "FormLargeImageSet.Scrollbar";
            this.smoothScrollBox_packageData.ImageKeyScrollKnob = "CommonForm.btnScrollTracker";
            this.smoothScrollBox_packageData.ImageKeySelectionBox = "FormManageFilmProcessorLog.DisplayFieldCyan";
            this.smoothScrollBox_packageData.ImageKeyUpButton = "CommonForm.btnScrollUp";
            this.smoothScrollBox_packageData.Location = new System.Drawing.Point(20, 128);
            this.smoothScrollBox_packageData.Name = "smoothScrollBox_packageData";
            this.smoothScrollBox_packageData.NumberOfSelectedRow = -1;
            this.smoothScrollBox_packageData.PauseLayoutRedrawing = false;
            this.smoothScrollBox_packageData.ScrollingAmount = 1;
            this.smoothScrollBox_packageData.ScrollingAppearance = Velneto.RetailPlatform.Gui.WinForm.ScrollBarType.LowerRight;
            this.smoothScrollBox_packageData.ScrollingDirection = Velneto.RetailPlatform.Gui.WinForm.ScrollDirection.Vertical;
            this.smoothScrollBox_packageData.ScrollingSpeed = 0;
            this.smoothScrollBox_packageData.ScrollingSteps = 5;
            this.smoothScrollBox_packageData.Size = new System.Drawing.Size(983, 481);
            this.smoothScrollBox_packageData.TabIndex = 191;
            this.smoothScrollBox_packageData.UseDeselection = false;
            this.smoothScrollBox_packageData.UseDividers = true;
            this.smoothScrollBox_packageData.UseScrollWrap = false;
            this.smoothScrollBox_packageData.UseSelectedRow = false;
            this.smoothScrollBox_packageData.UseSelectionAlwaysVisible = false;
            this.smoothScrollBox_packageData.UseSlideScrolling = false;
            this.smoothScrollBox_packageData.UseSnapToGrid = true;
            this.smoothScrollBox_packageData.UseTopRowAlwaysSelected = false;
            // 
            // lblPackageNameTitle
            // 
            this.lblPackageNameTitle.DatabaseKey = "FormInstallModules.FeatureName";
            this.lblPackageNameTitle.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPackageNameTitle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ListHeader;
            this.lblPackageNameTitle.ForeColor = System.Drawing.Color.White;
            this.lblPackageNameTitle.IdentifierForControl = null;
            this.lblPackageNameTitle.Location = new System.Drawing.Point(21, 75);
            this.lblPackageNameTitle.Name = "lblPackageNameTitle";
            this.lblPackageNameTitle.Size = new System.Drawing.Size(446, 48);
            this.lblPackageNameTitle.StaticContentControl = true;
            this.lblPackageNameTitle.TabIndex = 198;
            this.lblPackageNameTitle.Text = "label";
            this.lblPackageNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPackageNameTitle.TextAlignLocked = false;
            this.lblPackageNameTitle.TextColorKey = null;
            this.lblPackageNameTitle.TextDatabaseKey = "FormInstallModules.FeatureName";
            this.lblPackageNameTitle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ListHeader;
            this.lblPackageNameTitle.TextMargin = 0;
            this.lblPackageNameTitle.TextOpacity = ((byte)(255));
            this.lblPackageNameTitle.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblPackageNameTitle.TextUseParentText = true;
            this.lblPackageNameTitle.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblPackageStatusTitle
            // 
            this.lblPackageStatusTitle.DatabaseKey = "FormInstallModules.Status";
            this.lblPackageStatusTitle.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPackageStatusTitle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ListHeader;
            this.lblPackageStatusTitle.ForeColor = System.Drawing.Color.White;
            this.lblPackageStatusTitle.IdentifierForControl = null;
            this.lblPackageStatusTitle.Location = new System.Drawing.Point(743, 75);
            this.lblPackageStatusTitle.Name = "lblPackageStatusTitle";
            this.lblPackageStatusTitle.Size = new System.Drawing.Size(200, 48);
            this.lblPackageStatusTitle.StaticContentControl = true;
            this.lblPackageStatusTitle.TabIndex = 200;
            this.lblPackageStatusTitle.Text = "label";
            this.lblPackageStatusTitle.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblPackageStatusTitle.TextAlignLocked = false;
            this.lblPackageStatusTitle.TextColorKey = null;
            this.lblPackageStatusTitle.TextDatabaseKey = "FormInstallModules.Status";
            this.lblPackageStatusTitle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ListHeader;
            this.lblPackageStatusTitle.TextMargin = 0;
            this.lblPackageStatusTitle.TextOpacity = ((byte)(255));
            this.lblPackageStatusTitle.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblPackageStatusTitle.TextUseParentText = true;
            this.lblPackageStatusTitle.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // FormViewPackageInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.lblPackageStatusTitle);
            this.Controls.Add(this.lblPackageNameTitle);
            this.Controls.Add(this.smoothScrollBox_packageData);
            this.Name = "FormViewPackageInfo";
            this.Text = "FormViewPackageInfo";
            this.Controls.SetChildIndex(this.platform, 0);
            this.Controls.SetChildIndex(this.VersionLabel, 0);
            this.Controls.SetChildIndex(this.smoothScrollBox_packageData, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.lblPackageNameTitle, 0);
            this.Controls.SetChildIndex(this.lblPackageStatusTitle, 0);
            this.ResumeLayout(false);

        }
    }
}
