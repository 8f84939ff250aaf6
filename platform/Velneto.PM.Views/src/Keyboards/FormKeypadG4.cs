using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.Views.Keyboards
{
    /// <summary>
    /// A modal numeric keypad: digits, clear, OK and cancel. OK accepts the number only within
    /// MinValue..MaxValue, else it shows BadValueText and stays open; cancel asks
    /// CancelConfirmationMessage first when one is set. PasswordMode shows the digits as '*'.
    /// </summary>
    public class FormKeypadG4 : Form
    {
        private readonly TransparentLabel _instruction;
        private readonly TransparentLabel _display;
        private string _digits = "";

        public FormKeypadG4() : this(1f)
        {
        }

        protected FormKeypadG4(float scale)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = ScaleBy(new Size(360, 520), scale);
            // MinValue defaults to 0 and MaxValue to int.MaxValue, so any number entered is
            // accepted by default.
            MaxValue = int.MaxValue;
            // Starts true, so a close by any path other than an accepted OK counts as cancelled.
            WasCanceled = true;

            _instruction = new TransparentLabel { Name = "instruction", Bounds = ScaleBy(new Rectangle(10, 10, 340, 60), scale) };
            _display = new TransparentLabel { Name = "display", Bounds = ScaleBy(new Rectangle(10, 75, 340, 45), scale), TextAlign = ContentAlignment.MiddleRight };
            Controls.Add(_instruction);
            Controls.Add(_display);
            // Buttons 1 to 9, then Clear, 0 and OK, three per row. Column is i % 3 and row is i /
            // 3. For example, "0" (i = 10) sits at 125,370 before scaling.
            for (int i = 0; i < 12; i++)
            {
                string name = i < 9 ? (i + 1).ToString(CultureInfo.InvariantCulture) : i == 9 ? "Clear" : i == 10 ? "0" : "OK";
                ImageButton button = new ImageButton { Name = "button" + name, DatabaseKey = "Keypad.Button", Text = name, TextUseParentText = true };
                button.Bounds = ScaleBy(new Rectangle(10 + (i % 3) * 115, 130 + (i / 3) * 80, 105, 70), scale);
                // name is declared inside the loop, so each handler keeps its own key.
                button.Click += delegate { Press(name); };
                Controls.Add(button);
            }
            ImageButton cancel = new ImageButton { Name = "buttonCancel", DatabaseKey = "Dialog.Button.Cancel" };
            cancel.Bounds = ScaleBy(new Rectangle(10, 455, 340, 55), scale);
            cancel.Click += delegate { Cancel(); };
            Controls.Add(cancel);
        }

        public bool PasswordMode { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public string InstructionalText { get; set; }
        public string BadValueText { get; set; }
        public string CancelConfirmationMessage { get; set; }

        /// <summary>True unless the keypad was closed with an accepted number.</summary>
        public bool WasCanceled { get; private set; }

        public int EnteredValue { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            // Looked up at load, so InstructionalText must be set before showing.
            _instruction.Text = MediaSupport.Instance.GetTextString(InstructionalText);
            ShowDigits();
            base.OnLoad(e);
        }

        private void Press(string key)
        {
            if (key == "Clear")
                _digits = "";
            else if (key == "OK")
                Accept();
            else if (_digits.Length < 9)
                _digits += key;
            // Also redraws after a rejected OK, which has cleared the digits.
            ShowDigits();
        }

        private void Accept()
        {
            int value;
            // NumberStyles.None allows digits only. An empty entry fails to parse and gets the
            // same message as a value out of range.
            if (!int.TryParse(_digits, NumberStyles.None, CultureInfo.InvariantCulture, out value) || value < MinValue || value > MaxValue)
            {
                KioskMessageBox box = new KioskMessageBox();
                box.MessageDatabaseKey = BadValueText;
                box.ButtonDatabaseKeys = "Dialog.Button.Continue";
                box.LabelDatabaseKeys = "Common.OK";
                box.ShowDialog(this);
                // The keypad stays open with an empty entry after the message.
                _digits = "";
                return;
            }
            EnteredValue = value;
            WasCanceled = false;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel()
        {
            if (!string.IsNullOrEmpty(CancelConfirmationMessage))
            {
                KioskMessageBox box = new KioskMessageBox();
                box.MessageDatabaseKey = CancelConfirmationMessage;
                box.ButtonDatabaseKeys = "Dialog.Button.Continue,Dialog.Button.Cancel";
                box.LabelDatabaseKeys = "Common.Yes,Common.No";
                box.ShowDialog(this);
                // Only button 0, the Yes choice, goes on to cancel; any other button keeps the
                // keypad open.
                if (box.ButtonPressed != 0)
                    return;
            }
            WasCanceled = true;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ShowDigits()
        {
            // PasswordMode is read at each redraw, so a change shows on the next key.
            _display.Text = PasswordMode ? new string('*', _digits.Length) : _digits;
        }

        private static Size ScaleBy(Size size, float scale)
        {
            // Scaled sizes are truncated. For example, 105 at 1.5 gives 157.
            return new Size((int)(size.Width * scale), (int)(size.Height * scale));
        }

        private static Rectangle ScaleBy(Rectangle r, float scale)
        {
            return new Rectangle((int)(r.X * scale), (int)(r.Y * scale), (int)(r.Width * scale), (int)(r.Height * scale));
        }
    }

    /// <summary>The keypad for XL (1920x1080) screens: the same keypad, half as large again.</summary>
    public class FormKeypadG4XL : FormKeypadG4
    {
        public FormKeypadG4XL() : base(1.5f)
        {
        }
    }
}
