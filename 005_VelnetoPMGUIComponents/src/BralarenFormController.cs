using System;
using System.Windows.Forms;
using Velneto.RetailPlatform.Device;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Base Controller with additional functionality for use with Velneto Platform forms
    /// </summary>
    public class BralarenFormController : Microsoft.ApplicationBlocks.UIProcess.KioskFormController, Velneto.PM.GUIComponents.BralarenFormBase.IController
    {
        #region "Private Methods"

        #region "StartMediaDetection"
        /// <summary>
        /// Starts media detection on the available reader devices.
        /// </summary>
        private void StartMediaDetection()
        {
            // without a media detection device there is nothing to start
            if (_mediaDetection == null)
            {
                return;
            }

            // Only these three reader kinds are considered; DeviceHelper narrows them to the ones
            // actually present.
            string devicesRequested = "USBREADERDEVICE,CDROMREADERDEVICE,CAMERACARDREADERDEVICE";

            // The list is split on commas, so no name here may contain a comma itself.
            var devices = new Velneto.PM.AppObjects.DeviceHelper().DeviceAvailable(devicesRequested.Split(new char[] { ',' }));
            
            // The available devices go back to the detection device as one comma-separated string;
            // an empty result gives an empty string.
            var deviceString = String.Join(",", devices);
            //starts the media detection
            _mediaDetection.StartMediaDetection(null, deviceString);
            //adds itself to the listener
            IMediaDetectEvents mediaEvents = _mediaDetection as IMediaDetectEvents;
            // Subscribing after StartMediaDetection means a detection raised in between is not
            // seen by this controller.
            mediaEvents.MediaDetectedEvent += events_MediaDetectedEvent;
        }
        #endregion

        #region "StopMediaDetection"
        /// <summary>
        /// Stops the media detection and removes itself from the listener.
        /// </summary>
        private void StopMediaDetection()
        {
            //remove itself from the device and stops the device
            IMediaDetectEvents mediaEvents = _mediaDetection as IMediaDetectEvents;
            // This assumes _mediaDetection is not null; unlike StartMediaDetection there is no
            // guard here.
            mediaEvents.MediaDetectedEvent -= events_MediaDetectedEvent;
            _mediaDetection.StopMediaDetection();
        }
        #endregion

        #region "events_MediaDetectedEvent"
        /// <summary>
        /// Handles the Media Detected event.
        /// </summary>
        protected void events_MediaDetectedEvent()
        {
            // Detection is stopped before MediaDetected is raised, so one inserted medium produces
            // at most one notification until EnteringForm runs again.
            this.StopMediaDetection();
            if (MediaDetected != null)
            {
                // Subscribers run while detection is already stopped and this handler is already
                // unsubscribed.
                MediaDetected();
            }
        }
        #endregion

        #endregion; // "Private Methods"

        #region "Properties"

        /// <summary>
        /// Occurs when Media is Detected.
        /// </summary>
        public event Velneto.PM.GUIComponents.BralarenFormBase.MediaDetection MediaDetected;

        private Microsoft.ApplicationBlocks.UIProcess.ViewSettings _viewSettings;
        /// <summary>
        /// Gets or sets the ViewSettings for this controller instance.
        /// </summary>
        public virtual Microsoft.ApplicationBlocks.UIProcess.ViewSettings vs
        {
            get { return this._viewSettings; }
            set { this._viewSettings = value; }
        }
        #endregion

        private IMediaDetectionDevice _mediaDetection;

        #region "Constructor"
        /// <summary>
        /// Default Constructor to initialize a new instance of the FormController.
        /// </summary>
        /// <param name="navigator">Represents the <see cref="Navigator"/> instance used for the Controller.</param>
        public BralarenFormController(Microsoft.ApplicationBlocks.UIProcess.Navigator navigator ) : base(navigator)
        {
            // An empty device array makes the index throw, and that case also lands in the catch
            // below.
            try
            {
                IDevice[] CDDevice;
                // MLS 634 3/23/09 - if the dev could not be found _mediaDetection will be null.
                CDDevice = Velneto.RetailPlatform.DeviceManager.DeviceManager.Instance.GetDevices(typeof(IMediaDetectionDevice));
                // Only the first media detection device found is used.
                _mediaDetection = (IMediaDetectionDevice)CDDevice[0];
            }
            catch (Exception e)
            {
                // A null _mediaDetection makes StartMediaDetection do nothing, so a form without a
                // reader still opens.
                _mediaDetection = null;
            }
        }
        #endregion

        #region "EnteringForm"
        /// <summary>
        /// This method runs when the form is entered.
        /// </summary>
        public virtual void EnteringForm()
        {
            // Each entry subscribes again; detection must have stopped (through a detected medium)
            // before re-entry, or the handler is attached twice.
            StartMediaDetection();
        }
        #endregion
    }
}
