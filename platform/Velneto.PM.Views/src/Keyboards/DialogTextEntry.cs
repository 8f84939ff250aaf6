using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.Views.Keyboards
{
    /// <summary>The modal text-entry dialog: one line of at most maxLength characters, OK or Cancel.</summary>
    public class DialogTextEntry : Form
    {
        private readonly TextBox entry = new TextBox();

        protected DialogTextEntry(string text, int maxLength)
        {
            entry.Name = "entry";
            entry.Location = new Point(20, 20);
            entry.Size = new Size(560, 30);
            entry.MaxLength = maxLength;
            entry.Text = text;
            ImageButton ok = new ImageButton { Name = "okButton", DatabaseKey = "Dialog.Button.Continue", Bounds = new Rectangle(140, 70, 120, 50), Text = MediaSupport.Instance.GetTextString("Common.OK") };
            ok.Click += delegate { DialogResult = DialogResult.OK; Close(); };
            ImageButton cancel = new ImageButton { Name = "cancelButton", DatabaseKey = "Dialog.Button.Cancel", Bounds = new Rectangle(340, 70, 120, 50), Text = MediaSupport.Instance.GetTextString("Common.Cancel") };
            cancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            Controls.AddRange(new Control[] { entry, ok, cancel });
            ClientSize = new Size(600, 140);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Name = "DialogTextEntry";
        }

        /// <summary>Shows the text for editing; on OK the builder holds the new text.</summary>
        public static DialogResult DoSingleLineTextDialog(IWin32Window owner, StringBuilder text, int maxLength)
        {
            // entry.Text is read inside the using block, before the dialog is disposed.
            using (DialogTextEntry dialog = new DialogTextEntry(text.ToString(), maxLength))
            {
                DialogResult result = dialog.ShowDialog(owner);
                // The builder changes only on OK; any other result leaves the caller's text as it
                // was.
                if (result == DialogResult.OK)
                {
                    // Cleared in place rather than replaced, so the caller's own builder holds the
                    // result. A null builder throws above, before anything is shown.
                    text.Length = 0;
                    text.Append(dialog.entry.Text);
                }
                return result;
            }
        }
    }

    /// <summary>The XL (1920x1080) screens' name for the same dialog.</summary>
    public class DialogTextEntryXL : DialogTextEntry
    {
        private DialogTextEntryXL() : base("", 0)
        {
        }
    }
}
