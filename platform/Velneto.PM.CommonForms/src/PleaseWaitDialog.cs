using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.CommonForms
{
    /// <summary>
    /// A small borderless box, shown modeless on top while blocking work runs, with one line of
    /// text given by database key.
    /// </summary>
    public class PleaseWaitDialog : Form
    {
        private ImageBox background;
        private TransparentLabel label;

        public PleaseWaitDialog()
        {
            this.background = new ImageBox();
            this.label = new TransparentLabel();
            // Layout is held while the controls are set up; ResumeLayout(false) does not force a
            // layout pass.
            this.SuspendLayout();
            this.background.DatabaseKey = "Dialog.Background.PleaseWait";
            this.background.Dock = DockStyle.Fill;
            this.label.Location = new Point(20, 40);
            this.label.Size = new Size(360, 70);
            this.label.FontCategory = TextCategory.HeadingMedium;
            this.label.ForeColor = Color.FromArgb(72, 72, 72);
            this.label.TextAlign = ContentAlignment.MiddleCenter;
            this.ClientSize = new Size(400, 150);
            this.Controls.Add(this.label);
            // Controls added earlier sit higher in the z-order, so the label is added before the
            // filling background to stay on top of it.
            this.Controls.Add(this.background);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "PleaseWaitDialog";
            this.ResumeLayout(false);
        }

        /// <summary>Shows the text of that database key.</summary>
        public void SetLabelText(string textDatabaseKey)
        {
            label.TextDatabaseKey = textDatabaseKey;
            label.Text = MediaSupport.Instance.GetTextString(textDatabaseKey);
            // Repaints at once, so the new text appears even if the UI thread goes straight back
            // to blocking work.
            label.Update();
        }
    }
}
