using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.CommonForms
{
    /// <summary>
    /// The modal status box of a server request: a heading, the server's name and its answer
    /// (text keys or plain text), a pass/fail status and one button, which closes the box with
    /// Cancel while it shows the icon named by SetRespondWithCancelIfIconIs, else with OK.
    /// </summary>
    public class FormNetworkTestConnectionDialog : Form
    {
        private readonly TransparentLabel heading = new TransparentLabel();
        private readonly TransparentLabel serverLabel = new TransparentLabel();
        private readonly TransparentLabel serverData = new TransparentLabel();
        private readonly TransparentLabel status = new TransparentLabel();
        private readonly ImageButton button = new ImageButton();
        private readonly TransparentLabel buttonLabel = new TransparentLabel();
        /// <summary>
        /// Null until SetRespondWithCancelIfIconIs is called. It is compared with the button's icon
        /// key at click time, so changing the icon afterwards changes the result.
        /// </summary>
        private string cancelIcon;

        public FormNetworkTestConnectionDialog(string labelKey, bool testConnection)
        {
            heading.Name = "heading";
            heading.Location = new Point(20, 20);
            heading.Size = new Size(560, 40);
            heading.FontCategory = TextCategory.HeadingMedium;
            SetText(heading, labelKey);
            serverLabel.Name = "serverLabel";
            serverLabel.Location = new Point(20, 80);
            serverLabel.Size = new Size(200, 30);
            // The server label shows only for a connection test; the server data is shown either
            // way.
            serverLabel.Visible = testConnection;
            serverData.Name = "serverData";
            serverData.Location = new Point(230, 80);
            serverData.Size = new Size(350, 60);
            status.Name = "status";
            status.Location = new Point(20, 150);
            status.Size = new Size(560, 30);
            button.Name = "button";
            button.Location = new Point(250, 200);
            button.Size = new Size(100, 50);
            // Hidden until ShowDialogButton(true), so the box cannot be closed by the user while
            // the request runs.
            button.Visible = false;
            // The result is chosen when the button is clicked, not when it is shown.
            button.Click += delegate { DialogResult = button.DatabaseKey == cancelIcon ? DialogResult.Cancel : DialogResult.OK; Close(); };
            buttonLabel.Name = "buttonLabel";
            buttonLabel.Location = new Point(200, 255);
            buttonLabel.Size = new Size(200, 30);
            buttonLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.AddRange(new Control[] { heading, serverLabel, serverData, status, button, buttonLabel });
            ClientSize = new Size(600, 300);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "FormNetworkTestConnectionDialog";
        }

        public void SetFulfillServerLabel(string key) { SetText(serverLabel, key); }
        public void SetFulfillServerData(string keyOrText) { SetText(serverData, keyOrText); }
        public void SetDialogButtonIcon(string key) { button.DatabaseKey = key; }
        public void SetDialogButtonLabel(string key) { SetText(buttonLabel, key); }
        public void SetRespondWithCancelIfIconIs(string key) { cancelIcon = key; }

        public void ShowDialogButton(bool show)
        {
            // The button and its label are always shown or hidden together.
            button.Visible = buttonLabel.Visible = show;
        }

        public void SetFulfillServerStatus(bool success)
        {
            // The status text is looked up by key like the other labels; the colour shows pass or
            // fail even without text.
            SetText(status, success ? "Common.Passed" : "Common.Failed");
            status.ForeColor = success ? Color.Green : Color.Red;
        }

        /// <summary>
        /// The key is kept on the label as well as its text. Plain text that is not a key shows
        /// unchanged only if the lookup returns an unknown key as is, as PopUpHelp assumes.
        /// </summary>
        private static void SetText(TransparentLabel label, string keyOrText)
        {
            label.TextDatabaseKey = keyOrText;
            label.Text = MediaSupport.Instance.GetTextString(keyOrText);
        }
    }
}
