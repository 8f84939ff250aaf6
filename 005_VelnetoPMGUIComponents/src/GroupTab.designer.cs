namespace Velneto.PM.GUIComponents
{
    partial class GroupTab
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
            if (disposing)
            {
                _background.DoubleClick -= new System.EventHandler(_button_Click);
                _background.Click -= new System.EventHandler(_button_Click);
                _label.DoubleClick -= new System.EventHandler(_label_Click);
                _label.Click -= new System.EventHandler(_label_Click);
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
            this._background = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this._label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // _background
            // 
            this._background.DatabaseKey = "GroupNameTab.GroupByFolderUnSelected";
            this._background.Dock = System.Windows.Forms.DockStyle.Fill;
            this._background.Location = new System.Drawing.Point(0, 0);
            this._background.Name = "_background";
            this._background.Size = new System.Drawing.Size(150, 60);
            this._background.TabIndex = 1;
            this._background.TabStop = false;
            this._background.DoubleClick += new System.EventHandler(this._button_Click);
            this._background.Click += new System.EventHandler(this._button_Click);
            // 
            // _label
            // 
            this._label.DatabaseKey = "GroupName.GroupByFolder";
            this._label.Font = new System.Drawing.Font("Arial", 10F);
            this._label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button2;
            this._label.ForeColor = System.Drawing.Color.White;
            this._label.IdentifierForControl = null;
            this._label.Location = new System.Drawing.Point(31, 17);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(98, 39);
            this._label.StaticContentControl = true;
            this._label.TabIndex = 2;
            this._label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._label.TextAlignLocked = false;
            this._label.TextColorKey = null;
            this._label.TextDatabaseKey = "GroupName.GroupByFolder";
            this._label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button2;
            this._label.TextMargin = 0;
            this._label.TextOpacity = ((byte)(255));
            this._label.TextTrimming = System.Drawing.StringTrimming.Word;
            this._label.TextUseParentText = false;
            this._label.Trimming = System.Drawing.StringTrimming.Word;
            this._label.DoubleClick += new System.EventHandler(this._label_Click);
            this._label.Click += new System.EventHandler(this._label_Click);
            // 
            // GroupTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._label);
            this.Controls.Add(this._background);
            this.Name = "GroupTab";
            this.Size = new System.Drawing.Size(150, 60);
            this.ResumeLayout(false);

        }

        #endregion

        private Velneto.RetailPlatform.Gui.WinForm.ImageBox _background;
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel _label;
    }
}
