using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// A modal kiosk progress dialog: a message by key, a progress bar (shown by ShowProgressBar)
    /// and one image button with its label per comma-separated key. ButtonPressed is the 0-based
    /// index of the button that closed it.
    /// </summary>
    public class KioskProgressBox : Form
    {
        private readonly ProgressBar _progress = new ProgressBar { Bounds = new Rectangle(30, 200, 540, 24), Visible = false };
        private readonly TransparentLabel _message = new TransparentLabel { Bounds = new Rectangle(30, 30, 540, 150), ForeColor = Color.Black };
        private string _messageDatabaseKey;

        public KioskProgressBox()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(600, 360);
            // -1 means the dialog closed without a button press.
            ButtonPressed = -1;
        }

        public string ButtonDatabaseKeys { get; set; }
        public string LabelDatabaseKeys { get; set; }
        public int ButtonPressed { get; set; }

        public string MessageDatabaseKey
        {
            get { return _messageDatabaseKey; }
            set
            {
                _messageDatabaseKey = value;
                _message.Text = MediaSupport.Instance.GetTextString(value);
            }
        }

        public void ShowProgressBar()
        {
            _progress.Visible = true;
        }

        public void SetProgress(int value, int maximum)
        {
            // ProgressBar rejects a negative Maximum and a Value outside Minimum..Maximum. For
            // example, (150, 100) gives 100, and (5, -3) gives Maximum 0 and Value 0.
            _progress.Maximum = Math.Max(maximum, 0);
            _progress.Value = Math.Max(_progress.Minimum, Math.Min(value, _progress.Maximum));
        }

        /// <summary>
        /// Places the message, the bar and the buttons; runs when the dialog loads.
        /// </summary>
        protected virtual void SetupButtonsAndCoordinates()
        {
            // Clearing first lets the layout be rebuilt without duplicate controls.
            Controls.Clear();
            Controls.Add(_message);
            Controls.Add(_progress);
            string[] buttons = (ButtonDatabaseKeys ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Empty label entries are kept so each label stays at its position. A button with no
            // label entry gets empty text.
            string[] labels = (LabelDatabaseKeys ?? string.Empty).Split(',');
            for (int i = 0; i < buttons.Length; i++)
            {
                // A copy per pass gives each handler its own index.
                int index = i;
                // Buttons share the 540-pixel width. With 3 buttons the step is 180, so they sit
                // at 30, 210 and 390.
                int left = 30 + i * (540 / buttons.Length);
                ImageButton button = new ImageButton { DatabaseKey = buttons[i].Trim(), Bounds = new Rectangle(left, 240, 120, 60), Name = "button" + i };
                button.Click += delegate { ButtonPressed = index; DialogResult = DialogResult.OK; Close(); };
                TransparentLabel label = new TransparentLabel { Bounds = new Rectangle(left, 305, 120, 30), TextAlign = ContentAlignment.TopCenter };
                label.Text = i < labels.Length ? MediaSupport.Instance.GetTextString(labels[i].Trim()) : string.Empty;
                Controls.Add(button);
                Controls.Add(label);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The controls exist before base.OnLoad raises Load, so Load handlers can find them.
            SetupButtonsAndCoordinates();
            base.OnLoad(e);
        }
    }
}
