namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
    partial class FormMultiPanelProductCompositionXL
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

    #region BRALAREN generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.WPF_Host = new System.Windows.Forms.Integration.ElementHost();
            this._container = new MultiPanelProductCompositionContainer();
            this.SuspendLayout();
            // 
            // WPF_Host
            // 
            this.WPF_Host.BackColor = System.Drawing.SystemColors.Control;
            this.WPF_Host.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.WPF_Host.Location = new System.Drawing.Point(0, 90);
            this.WPF_Host.Name = "WPF_Host";
            this.WPF_Host.Size = new System.Drawing.Size(1920, 956);
            this.WPF_Host.TabIndex = 1;
            this.WPF_Host.Text = "elementHost1";
            this.WPF_Host.Child = this._container;
            // 
            // FormMultiPanelProductCompositionXL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ButtonPlatformVisible = false;
            this.ClientSize = new System.Drawing.Size(1904, 1042);
            this.Controls.Add(this.WPF_Host);
            this.Name = "FormMultiPanelProductCompositionXL";
            this.Text = "FormMultiPanelProductCompositionXL";
            this.Controls.SetChildIndex(this.WPF_Host, 0);
            this.ResumeLayout(false);

        }

    #endregion

        private System.Windows.Forms.Integration.ElementHost WPF_Host;
        private MultiPanelProductCompositionContainer _container;
    }
}
