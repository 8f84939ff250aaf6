using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// A modal kiosk dialog: a background image, a message (by key, or as text) and one image
    /// button with its label per comma-separated key. ButtonPressed is the 0-based index of the
    /// button that closed it, or -1; the box sets no DialogResult.
    /// </summary>
    public class KioskMessageBox : Form
    {
        public KioskMessageBox()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(600, 360);
            TextColor = Color.Black;
            ButtonPressed = -1;
        }

        public Color TextColor { get; set; }
        public string BackgroundDatabaseKey { get; set; }
        public string MessageDatabaseKey { get; set; }
        public string MessageText { get; set; }
        public string ButtonDatabaseKeys { get; set; }
        public string LabelDatabaseKeys { get; set; }
        public int ButtonPressed { get; set; }
        /// <summary>A message longer than its space makes the box taller instead of being cut.</summary>
        public bool AllowLabelToExpand { get; set; }

        /// <summary>Shows the box until a button closes it; DialogResult stays None (Mono's ShowDialog makes an unset result Cancel).</summary>
        public new DialogResult ShowDialog()
        {
            base.ShowDialog();
            DialogResult = DialogResult.None;
            return DialogResult;
        }

        protected override void OnLoad(EventArgs e)
        {
            Controls.Clear();
            ImageBox background = new ImageBox { DatabaseKey = BackgroundDatabaseKey, Dock = DockStyle.Fill };
            TransparentLabel message = new TransparentLabel { Bounds = new Rectangle(30, 30, 540, 180), ForeColor = TextColor };
            message.Text = MessageText ?? MediaSupport.Instance.GetTextString(MessageDatabaseKey);
            Controls.Add(message);
            int extra = AllowLabelToExpand ? Math.Max(0, message.GetPreferredSize(new Size(540, 0)).Height - message.Height) : 0;
            message.Height += extra;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + extra);
            string[] buttons = (ButtonDatabaseKeys ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] labels = (LabelDatabaseKeys ?? string.Empty).Split(',');
            for (int i = 0; i < buttons.Length; i++)
            {
                int index = i;
                int left = 30 + i * (540 / buttons.Length);
                ImageButton button = new ImageButton { DatabaseKey = buttons[i].Trim(), Bounds = new Rectangle(left, 230 + extra, 120, 60), Name = "button" + i };
                button.Click += delegate { ButtonPressed = index; Close(); };
                TransparentLabel label = new TransparentLabel { Bounds = new Rectangle(left, 295 + extra, 120, 30), ForeColor = TextColor, TextAlign = ContentAlignment.TopCenter };
                label.Text = i < labels.Length ? MediaSupport.Instance.GetTextString(labels[i].Trim()) : string.Empty;
                Controls.Add(button);
                Controls.Add(label);
            }
            Controls.Add(background);
            base.OnLoad(e);
        }
    }
}
