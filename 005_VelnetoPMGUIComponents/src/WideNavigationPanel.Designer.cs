namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Navigation panel with previous, start over and action buttons.
    /// </summary>
    partial class WideNavigationPanel
    {
        // Required designer variable.
        /// <summary>background of type Velneto.RetailPlatform.Gui.WinForm.ImageBox.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox background;

        /// <summary>leftButton of type Velneto.RetailPlatform.Gui.WinForm.ImageButton.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton leftButton;

        /// <summary>leftReflect of type Velneto.RetailPlatform.Gui.WinForm.ImageBox.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox leftReflect;

        /// <summary>rightReflect of type Velneto.RetailPlatform.Gui.WinForm.ImageBox.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox rightReflect;

        /// <summary>rightButton of type Velneto.RetailPlatform.Gui.WinForm.ImageButton.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton rightButton;

        /// <summary>leftLabel of type Velneto.RetailPlatform.Gui.WinForm.TransparentLabel.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel leftLabel;

        /// <summary>rightLabel of type Velneto.RetailPlatform.Gui.WinForm.TransparentLabel.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel rightLabel;

        /// <summary>actionReflect of type Velneto.RetailPlatform.Gui.WinForm.ImageBox.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox actionReflect;

        /// <summary>actionButton of type Velneto.RetailPlatform.Gui.WinForm.ImageButton.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageButton actionButton;

        /// <summary>actionLabel of type Velneto.RetailPlatform.Gui.WinForm.TransparentLabel.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel actionLabel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.background.Dispose();
                this.leftButton.Dispose();
                this.leftReflect.Dispose();
                this.rightReflect.Dispose();
                this.rightButton.Dispose();
                this.leftLabel.Dispose();
                this.rightLabel.Dispose();
                this.actionReflect.Dispose();
                this.actionButton.Dispose();
                this.actionLabel.Dispose();

                this.leftButton.Click -= new System.EventHandler(this.leftButton_Click);
                this.rightButton.Click -= new System.EventHandler(this.rightButton_Click);
                this.actionButton.Click -= new System.EventHandler(this.actionButton_Click);
                if (components != null)
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.background = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.leftButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.leftReflect = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.rightReflect = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.rightButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.leftLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.rightLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.actionReflect = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.actionButton = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.actionLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // background
            // 
            this.background.DatabaseKey = "WideNavigationPanel.background";
            this.background.Dock = System.Windows.Forms.DockStyle.Fill;
            this.background.Location = new System.Drawing.Point(0, 0);
            this.background.Name = "background";
            this.background.Size = new System.Drawing.Size(320, 168);
            this.background.TabIndex = 0;
            // 
            // leftButton
            // 
            this.leftButton.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Interface;
            this.leftButton.AudioKey = "AUDIO_NAVIGATIONBUTTON";
            this.leftButton.DatabaseKey = "Navigate.Previous";
            this.leftButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NavigationButtonFont;
            this.leftButton.Hilighted = false;
            this.leftButton.Location = new System.Drawing.Point(137, 23);
            this.leftButton.Name = "leftButton";
            this.leftButton.Size = new System.Drawing.Size(77, 77);
            this.leftButton.TabIndex = 1;
            this.leftButton.Text = "imageButton1";
            this.leftButton.TextAlignLocked = false;
            this.leftButton.TextColorKey = null;
            this.leftButton.TextDatabaseKey = null;
            this.leftButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NavigationButtonFont;
            this.leftButton.TextMargin = 0;
            this.leftButton.TextOpacity = 255;
            this.leftButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.leftButton.TextUseParentText = false;
            this.leftButton.Trimming = System.Drawing.StringTrimming.Word;
            this.leftButton.Click += new System.EventHandler(this.leftButton_Click);
            // 
            // leftReflect
            // 
            this.leftReflect.DatabaseKey = "Common.SmallBlueReflection";
            this.leftReflect.Location = new System.Drawing.Point(142, 94);
            this.leftReflect.Name = "leftReflect";
            this.leftReflect.Size = new System.Drawing.Size(67, 29);
            this.leftReflect.TabIndex = 2;
            // 
            // rightReflect
            // 
            this.rightReflect.DatabaseKey = "Common.SmallBlueReflection";
            this.rightReflect.Location = new System.Drawing.Point(235, 94);
            this.rightReflect.Name = "rightReflect";
            this.rightReflect.Size = new System.Drawing.Size(67, 29);
            this.rightReflect.TabIndex = 3;
            // 
            // rightButton
            // 
            this.rightButton.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Interface;
            this.rightButton.AudioKey = "AUDIO_NAVIGATIONBUTTON";
            this.rightButton.DatabaseKey = "Navigate.StartOver";
            this.rightButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NavigationButtonFont;
            this.rightButton.Hilighted = false;
            this.rightButton.Location = new System.Drawing.Point(230, 23);
            this.rightButton.Name = "rightButton";
            this.rightButton.Size = new System.Drawing.Size(77, 77);
            this.rightButton.TabIndex = 4;
            this.rightButton.Text = "imageButton1";
            this.rightButton.TextAlignLocked = false;
            this.rightButton.TextColorKey = null;
            this.rightButton.TextDatabaseKey = null;
            this.rightButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NavigationButtonFont;
            this.rightButton.TextMargin = 0;
            this.rightButton.TextOpacity = 255;
            this.rightButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.rightButton.TextUseParentText = false;
            this.rightButton.Trimming = System.Drawing.StringTrimming.Word;
            this.rightButton.Click += new System.EventHandler(this.rightButton_Click);
            // 
            // leftLabel
            // 
            this.leftLabel.DatabaseKey = "ICE_BTN_PREVIOUS";
            this.leftLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.leftLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.leftLabel.ForeColor = System.Drawing.Color.White;
            this.leftLabel.Location = new System.Drawing.Point(129, 103);
            this.leftLabel.Name = "leftLabel";
            this.leftLabel.Size = new System.Drawing.Size(93, 56);
            this.leftLabel.TabIndex = 5;
            this.leftLabel.Text = "transparentLabel1";
            this.leftLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.leftLabel.TextAlignLocked = false;
            this.leftLabel.TextColorKey = null;
            this.leftLabel.TextDatabaseKey = "ICE_BTN_PREVIOUS";
            this.leftLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.leftLabel.TextMargin = 0;
            this.leftLabel.TextOpacity = 255;
            this.leftLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.leftLabel.TextUseParentText = true;
            this.leftLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // rightLabel
            // 
            this.rightLabel.DatabaseKey = "ICE_BTN_STARTOVER";
            this.rightLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.rightLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.rightLabel.ForeColor = System.Drawing.Color.White;
            this.rightLabel.Location = new System.Drawing.Point(222, 103);
            this.rightLabel.Name = "rightLabel";
            this.rightLabel.Size = new System.Drawing.Size(93, 56);
            this.rightLabel.TabIndex = 6;
            this.rightLabel.Text = "transparentLabel1";
            this.rightLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.rightLabel.TextAlignLocked = false;
            this.rightLabel.TextColorKey = null;
            this.rightLabel.TextDatabaseKey = "ICE_BTN_STARTOVER";
            this.rightLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.rightLabel.TextMargin = 0;
            this.rightLabel.TextOpacity = 255;
            this.rightLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.rightLabel.TextUseParentText = true;
            this.rightLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // actionReflect
            // 
            this.actionReflect.DatabaseKey = "Common.LargeYellowReflection";
            this.actionReflect.Location = new System.Drawing.Point(24, 103);
            this.actionReflect.Name = "actionReflect";
            this.actionReflect.Size = new System.Drawing.Size(94, 28);
            this.actionReflect.TabIndex = 7;
            // 
            // actionButton
            // 
            this.actionButton.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Interface;
            this.actionButton.DatabaseKey = "Navigate.Action.Done";
            this.actionButton.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NavigationButtonFont;
            this.actionButton.Hilighted = false;
            this.actionButton.Location = new System.Drawing.Point(19, 4);
            this.actionButton.Name = "actionButton";
            this.actionButton.Size = new System.Drawing.Size(104, 104);
            this.actionButton.TabIndex = 8;
            this.actionButton.Text = "imageButton1";
            this.actionButton.TextAlignLocked = false;
            this.actionButton.TextColorKey = null;
            this.actionButton.TextDatabaseKey = null;
            this.actionButton.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NavigationButtonFont;
            this.actionButton.TextMargin = 0;
            this.actionButton.TextOpacity = 255;
            this.actionButton.TextTrimming = System.Drawing.StringTrimming.Word;
            this.actionButton.TextUseParentText = false;
            this.actionButton.Trimming = System.Drawing.StringTrimming.Word;
            this.actionButton.Click += new System.EventHandler(this.actionButton_Click);
            // 
            // actionLabel
            // 
            this.actionLabel.DatabaseKey = "ICE_DONE";
            this.actionLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.actionLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.actionLabel.ForeColor = System.Drawing.Color.White;
            this.actionLabel.Location = new System.Drawing.Point(11, 110);
            this.actionLabel.Name = "actionLabel";
            this.actionLabel.Size = new System.Drawing.Size(120, 56);
            this.actionLabel.TabIndex = 9;
            this.actionLabel.Text = "transparentLabel1";
            this.actionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.actionLabel.TextAlignLocked = false;
            this.actionLabel.TextColorKey = null;
            this.actionLabel.TextDatabaseKey = "ICE_DONE";
            this.actionLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.actionLabel.TextMargin = 0;
            this.actionLabel.TextOpacity = 255;
            this.actionLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.actionLabel.TextUseParentText = true;
            this.actionLabel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // WideNavigationPanel
            // 
            this.Controls.Add(this.actionLabel);
            this.Controls.Add(this.rightLabel);
            this.Controls.Add(this.leftLabel);
            this.Controls.Add(this.actionButton);
            this.Controls.Add(this.rightButton);
            this.Controls.Add(this.leftButton);
            this.Controls.Add(this.actionReflect);
            this.Controls.Add(this.rightReflect);
            this.Controls.Add(this.leftReflect);
            this.Controls.Add(this.background);
            this.Name = "WideNavigationPanel";
            this.Size = new System.Drawing.Size(320, 168);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
