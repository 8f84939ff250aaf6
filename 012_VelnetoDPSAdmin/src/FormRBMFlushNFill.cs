/*
 * Setup form with a Done button and a download button beside its label, while Cancel stays hidden.
 * A Done click goes to the attached controller through MyController. A download click navigates
 * straight away with the "download" event and does not go through the controller.
 */
namespace Velneto.DPS.Admin
{
    using Velneto.RetailPlatform.Gui.WinForm;
    using Velneto.RetailPlatform.Media;
    using Microsoft.ApplicationBlocks.UIProcess;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormRBMFlushNFill : FormSetupBase, IKioskViewTransition
    {
        private IContainer components;
        private ImageButton btnDownload;
        private TransparentLabel transparentLabel1;

        public FormRBMFlushNFill(ViewSettings vs) : base(vs)
        {
            this.InitializeComponent();
        }

        public void KioskViewActivated()
        {
        }

        protected override void btnCancel_Click(object sender, EventArgs e)
        {
            this.MyController.Cancel();
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            base.Navigator.Navigate("download");
        }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            this.MyController.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex(…, 0) moves a control to the front, so the last one called,
        /// transparentLabel1, ends on top of the z-order; the client size 0x400 by 0x300 is 1024 by
        /// 768.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDownload = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabel1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            base.SuspendLayout();
            this.lblTitle.DatabaseKey = "FormRBMFlushNFill.Title";
            this.lblTitle.TextDatabaseKey = "FormRBMFlushNFill.Title";
            this.lblSave.DatabaseKey = "CommonForm.Button.Done";
            this.lblSave.Text = "DoneBtn";
            this.lblSave.TextDatabaseKey = "CommonForm.Button.Done";
            this.btnCancel.Visible = false;
            this.lblCancel.Visible = false;
            this.btnDownload.DatabaseKey = "Setup.btnInstall";
            this.btnDownload.FontCategory = (TextCategory) 12;
            this.btnDownload.Hilighted = false;
            this.btnDownload.IdentifierForControl = null;
            this.btnDownload.Location = new System.Drawing.Point(0xb6, 0xae);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(0x55, 0x55);
            this.btnDownload.StaticContentControl = true;
            this.btnDownload.TabIndex = 0x13a;
            this.btnDownload.Text = null;
            this.btnDownload.TextAlignLocked = false;
            this.btnDownload.TextColorKey = null;
            this.btnDownload.TextDatabaseKey = "";
            this.btnDownload.TextFontCategory = (TextCategory) 12;
            this.btnDownload.TextMargin = 0;
            this.btnDownload.TextOpacity = 0xff;
            this.btnDownload.TextTrimming = StringTrimming.Word;
            this.btnDownload.TextUseParentText = false;
            this.btnDownload.Trimming = StringTrimming.Word;
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
            this.transparentLabel1.DatabaseKey = "FormRBMFlushNFill.lblDownload";
            this.transparentLabel1.Font = new System.Drawing.Font("Arial", 10f);
            this.transparentLabel1.FontCategory = (TextCategory) 3;
            this.transparentLabel1.ForeColor = System.Drawing.Color.White;
            this.transparentLabel1.IdentifierForControl = null;
            this.transparentLabel1.Location = new System.Drawing.Point(0x121, 0xae);
            this.transparentLabel1.Name = "transparentLabel1";
            this.transparentLabel1.Size = new System.Drawing.Size(0x201, 0x55);
            this.transparentLabel1.StaticContentControl = true;
            this.transparentLabel1.TabIndex = 0x13b;
            this.transparentLabel1.Text = "label";
            this.transparentLabel1.TextAlignLocked = false;
            this.transparentLabel1.TextColorKey = null;
            this.transparentLabel1.TextDatabaseKey = "FormRBMFlushNFill.lblDownload";
            this.transparentLabel1.TextFontCategory = (TextCategory) 3;
            this.transparentLabel1.TextMargin = 0;
            this.transparentLabel1.TextOpacity = 0xff;
            this.transparentLabel1.TextTrimming = StringTrimming.Word;
            this.transparentLabel1.TextUseParentText = true;
            this.transparentLabel1.Trimming = StringTrimming.Word;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x400, 0x300);
            base.Controls.Add(this.transparentLabel1);
            base.Controls.Add(this.btnDownload);
            base.Name = "FormRBMFlushNFill";
            this.Text = "FormRBMFlushNFill";
            base.Controls.SetChildIndex(this.btnSave, 0);
            base.Controls.SetChildIndex(this.btnCancel, 0);
            base.Controls.SetChildIndex(this.lblSave, 0);
            base.Controls.SetChildIndex(this.lblCancel, 0);
            base.Controls.SetChildIndex(this.rule, 0);
            base.Controls.SetChildIndex(this.lblTitle, 0);
            base.Controls.SetChildIndex(this.btnDownload, 0);
            base.Controls.SetChildIndex(this.transparentLabel1, 0);
            base.ResumeLayout(false);
        }

        public FormRBMFlushNFill.IFormRBMFlushNFillController MyController
        {
            get
            {
                // If the attached controller does not implement the nested interface, this cast
                // throws InvalidCastException on the first Done click.
                return (FormRBMFlushNFill.IFormRBMFlushNFillController) base.Controller;
            }
        }

        public interface IFormRBMFlushNFillController
        {
            void Save();
            void Cancel();
        }
    }
}
