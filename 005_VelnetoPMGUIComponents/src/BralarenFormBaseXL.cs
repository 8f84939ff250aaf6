using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Device;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// The 1920x1080 Bralaren view. While StartCheckingForMediaGone runs, a timer checks every
    /// Interval ms whether the current capture device's medium (its first input drive) is still
    /// there, and calls MediaRemoved once when it is gone.
    /// </summary>
    public class BralarenFormBaseXL : BralarenFormBase, IKioskViewTransition3, IKioskPreviousHandler
    {
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and MediaRemoved can touch controls
        /// directly. The 1000 ms default holds until Interval is set.
        /// </summary>
        private readonly Timer _mediaGoneTimer = new Timer { Interval = 1000 };

        public BralarenFormBaseXL()
        {
            ClientSize = new System.Drawing.Size(1920, 1080);
            _mediaGoneTimer.Tick += MediaGoneTimer_Tick;
        }

        public BralarenFormBaseXL(ViewSettings viewSettings) : base(viewSettings)
        {
            ClientSize = new System.Drawing.Size(1920, 1080);
            _mediaGoneTimer.Tick += MediaGoneTimer_Tick;
        }

        public int Interval
        {
            set { _mediaGoneTimer.Interval = value; }
        }

        public void ConfigureContainerGuiElements()
        {
            Refresh();
        }

        public void StartCheckingForMediaGone()
        {
            _mediaGoneTimer.Start();
        }

        public void StopCheckingForMediaGone()
        {
            _mediaGoneTimer.Stop();
        }

        public virtual void KioskViewRemoved()
        {
            StopCheckingForMediaGone();
        }

        protected virtual void MediaRemoved()
        {
        }

        private void MediaGoneTimer_Tick(object sender, EventArgs e)
        {
            string name = Velneto.RetailPlatform.DeviceManager.DeviceManager.CurrentCaptureDevice;
            IFileCaptureDevice device = string.IsNullOrEmpty(name) ? null : Velneto.RetailPlatform.DeviceManager.DeviceManager.Instance.GetDevice(name) as IFileCaptureDevice;
            // Only the first entry of the comma-separated list is watched: "E:\, F:\" checks
            // "E:\".
            string drive = device == null || device.InputDrives == null ? null : device.InputDrives.Split(',')[0].Trim();
            // With no current device, a device that isn't a file-capture device, or no drive,
            // nothing is checked and the timer keeps running.
            if (!string.IsNullOrEmpty(drive) && !Directory.Exists(drive))
            {
                // Stopping before the call makes MediaRemoved run once per start, even when it
                // takes longer than the interval.
                StopCheckingForMediaGone();
                MediaRemoved();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _mediaGoneTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
