using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.Views.OnlineHelp
{
    /// <summary>
    /// A modal help box for a problem: the text of "key.errorCode" when that text exists, else the
    /// text of key, with the substitutions filled in; OK closes it.
    /// </summary>
    public class PopUpHelp : Form
    {
        private ImageBox background;
        private TransparentLabel lblHelp;
        private ImageButton btnOK;
        private TransparentLabel lblOK;

        public PopUpHelp(string key, int errorCode, string[] subs)
        {
            this.background = new ImageBox();
            this.lblHelp = new TransparentLabel();
            this.btnOK = new ImageButton();
            this.lblOK = new TransparentLabel();
            this.SuspendLayout();
            this.background.DatabaseKey = "Dialog.Background.Alert";
            this.background.Dock = DockStyle.Fill;
            this.lblHelp.Bounds = new Rectangle(30, 30, 540, 220);
            this.lblHelp.FontCategory = TextCategory.GenericParagraph;
            this.lblHelp.ForeColor = Color.White;
            this.lblHelp.Text = HelpText(key, errorCode, subs);
            this.btnOK.DatabaseKey = "Dialog.Button.OK";
            this.btnOK.Bounds = new Rectangle(240, 260, 120, 60);
            this.btnOK.Click += delegate { DialogResult = DialogResult.OK; Close(); };
            this.lblOK.TextDatabaseKey = "Common.OK";
            this.lblOK.Bounds = new Rectangle(240, 322, 120, 28);
            this.lblOK.ForeColor = Color.White;
            this.lblOK.TextAlign = ContentAlignment.TopCenter;
            this.ClientSize = new Size(600, 360);
            // The background is added last so it lies beneath the text and the button.
            this.Controls.Add(this.lblOK);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblHelp);
            this.Controls.Add(this.background);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "PopUpHelp";
            this.ResumeLayout(false);
        }

        private static string HelpText(string key, int errorCode, string[] subs)
        {
            // For example, key "Help.Printer" with errorCode 12 looks up "Help.Printer.12" first.
            string codeKey = key + "." + errorCode;
            string text = MediaSupport.Instance.GetTextString(codeKey);
            // An unknown key is taken to come back unchanged from the lookup; then the general
            // text for key is used.
            if (text == codeKey)
                text = MediaSupport.Instance.GetTextString(key);
            // Texts are formatted only when there are substitutions, so braces in other texts are
            // shown as they are.
            if (subs != null && subs.Length > 0)
            {
                try
                {
                    // The string[] passes as the params object[], so each string fills its own
                    // placeholder, {0}, {1} and so on.
                    text = string.Format(text, subs);
                }
                catch (FormatException)
                {
                }
            }
            return text;
        }
    }
}
