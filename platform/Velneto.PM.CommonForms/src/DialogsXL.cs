using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.CommonForms
{
    /// <summary>
    /// The "please wait" box of the XL screens.
    /// </summary>
    public class PleaseWaitDialogXL : PleaseWaitDialog
    {
        public PleaseWaitDialogXL()
        {
            // Scales the form and all its controls by 1.5 once, at construction. For example, the
            // 400x150 base box becomes 600x225. A second call would multiply again.
            Scale(new SizeF(1.5f, 1.5f));
        }
    }

    /// <summary>
    /// The XL progress box: a message by text key, a progress bar and a Cancel button that raises
    /// CancelPressed and closes the box.
    /// </summary>
    public class ProgressDialogXL : Form
    {
        private readonly TransparentLabel _message = new TransparentLabel { Bounds = new Rectangle(30, 30, 540, 120), TextAlign = ContentAlignment.MiddleCenter };
        private readonly ProgressBar _progress = new ProgressBar { Bounds = new Rectangle(30, 170, 540, 30) };

        public event EventHandler CancelPressed;

        public ProgressDialogXL()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(600, 300);
            ImageButton cancel = new ImageButton { DatabaseKey = "Dialog.Button.Cancel", Bounds = new Rectangle(240, 220, 120, 60), Name = "cancel" };
            cancel.Click += delegate
            {
                // Raised before Close, so handlers still see the box open.
                if (CancelPressed != null)
                    CancelPressed(this, EventArgs.Empty);
                Close();
            };
            Controls.Add(_message);
            Controls.Add(_progress);
            Controls.Add(cancel);
        }

        public int ProgressValue
        {
            get { return _progress.Value; }
        }

        public void SetMessageTextDatabaseKey(string key)
        {
            _message.Text = MediaSupport.Instance.GetTextString(key);
        }

        public void SetProgressMinimum(int value)
        {
            _progress.Minimum = value;
        }

        public void SetProgressMaximum(int value)
        {
            _progress.Maximum = value;
        }

        public void SetProgressValue(int value)
        {
            // ProgressBar.Value throws outside Minimum..Maximum, so the value is clamped first.
            // With 0..100, 150 becomes 100 and -5 becomes 0.
            _progress.Value = Math.Max(_progress.Minimum, Math.Min(value, _progress.Maximum));
        }
    }
}
