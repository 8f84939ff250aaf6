using System;
using System.Windows.Forms;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// The 1920x1080 message box. With AutoDismissSeconds set, it closes by itself after that
    /// time as if the button at AutoDismissButtonIndex had been pressed.
    /// </summary>
    public class KioskMessageBoxXL : KioskMessageBox
    {
        private Timer _autoDismiss;

        public KioskMessageBoxXL()
        {
            AutoDismissButtonIndex = -1;
        }

        public int AutoDismissButtonIndex { get; set; }
        public int AutoDismissSeconds { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (AutoDismissSeconds > 0)
            {
                _autoDismiss = new Timer { Interval = AutoDismissSeconds * 1000 };
                _autoDismiss.Tick += delegate
                {
                    _autoDismiss.Stop();
                    ButtonPressed = AutoDismissButtonIndex;
                    Close();
                };
                _autoDismiss.Start();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_autoDismiss != null)
                _autoDismiss.Dispose();
            base.OnFormClosed(e);
        }
    }
}
