using System.Drawing;
using System.Reflection;
using Microsoft.ApplicationBlocks.UIProcess;
using System.Windows.Forms;


namespace Velneto.PM.Views.FileSelect.Forms
{
    /// <summary>
    /// This looks hokey but the progress bar in the kiosk form base is
    /// visible all the time and it was getting in the way of the message
    /// </summary>
    public class ProgressDialog : KioskProgressBox
    {
        /// <summary>
        /// Ensures the bar is moved only once, although the setup can run more than once.
        /// </summary>
        private bool _progressBarLocationChanged;
        protected override void SetupButtonsAndCoordinates()
        {
            if(!_progressBarLocationChanged)
            {
                _progressBarLocationChanged = true;
                //PATCH A BAD BUTTERFLY PROGRESS BAR
                var type = typeof(KioskProgressBox);
                // Reaches the base class's private field by name; if it is renamed or missing,
                // nothing is moved.
                var fi = type.GetField("_progress", BindingFlags.Instance | BindingFlags.NonPublic);
                if(fi != null)
                {
                    var progressBar = fi.GetValue(this) as ProgressBar;
                    if(progressBar != null)
                    {
                        // Moves the bar up 30 pixels, e.g. from Y 200 to Y 170.
                        progressBar.Location = new Point(progressBar.Location.X, progressBar.Location.Y - 30);
                    }
                }
            }
            base.SetupButtonsAndCoordinates();
        }
    }
}
