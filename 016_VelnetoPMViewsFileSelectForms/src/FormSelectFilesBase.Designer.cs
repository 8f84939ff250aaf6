namespace Velneto.PM.Views.FileSelect.Forms
{
    partial class FormSelectFiles
    {
        #region Windows Form Designer generated code

        private System.Windows.Forms.Integration.ElementHost _fileSelectorHost;
        private FileSelector _fileSelector;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._fileSelectorHost = new System.Windows.Forms.Integration.ElementHost();
            this._fileSelector = new FileSelector();
            this.SuspendLayout();
            // 
            // _fileSelectorHost
            // 
            this._fileSelectorHost.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(232)))), ((int)(((byte)(233)))));
            this._fileSelectorHost.Location = new System.Drawing.Point(10, 104);
            this._fileSelectorHost.Name = "_fileSelectorHost";
            this._fileSelectorHost.Size = new System.Drawing.Size(888, 643);
            this._fileSelectorHost.TabIndex = 9;
            this._fileSelectorHost.Child = this._fileSelector;
            // 
            // FormSelectFiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this._fileSelectorHost);
            this.MessageTextKey = "WebApp.FileSelection.Instructions";
            this.Name = "FormSelectFiles";
            this.Text = "FormSelectFiles";
            this.Controls.SetChildIndex(this._fileSelectorHost, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
