using System;
using System.Windows.Forms;
using Velneto.RetailPlatform.Media;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// The base of kiosk views: a borderless 1024x768 form shown inside its task's container. It
    /// tells the container which navigation buttons it wants and passes their clicks, after its
    /// Verify* checks, to its controller.
    /// </summary>
    public class KioskFormBase : Form, IView, IKioskNavigationPanelSettings
    {
        public KioskFormBase()
        {
            // Views are borderless and always start at 1024x768.
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new System.Drawing.Size(1024, 768);
            ButtonPlatformVisible = true;
            MessageVisible = true;
            ActionEnabled = true;
        }

        public KioskFormBase(ViewSettings viewSettings) : this()
        {
            ViewSettings = viewSettings;
            // Without settings, AudioKey and MessageTextKey stay null.
            if (viewSettings != null)
            {
                AudioKey = viewSettings.Navigator.GetAttribute("AudioKey", null);
                MessageTextKey = viewSettings.Navigator.GetAttribute("MessageTextKey", null);
            }
        }

        public ViewSettings ViewSettings { get; internal set; }

        public virtual string ViewName
        {
            // Falls back to the form's Name when there are no ViewSettings.
            get { return ViewSettings != null ? ViewSettings.Name : Name; }
        }

        /// <summary>The view's controller, given by the view manager.</summary>
        public object Controller { get; set; }

        /// <summary>The navigator of the view's controller.</summary>
        public Navigator Navigator
        {
            // Null when the controller is not a ControllerBase.
            get { ControllerBase controller = Controller as ControllerBase; return controller != null ? controller.Navigator : null; }
        }

        public bool DebugMode { get; set; }
        public bool ButtonPlatformVisible { get; set; }
        public bool MessageVisible { get; set; }
        public string AudioKey { get; set; }
        public string MessageTextKey { get; set; }
        public string MessageText { get; set; }
        public string ScreenTitleTextKey { get; set; }

        public virtual bool PreviousVisible { get { return true; } }
        public virtual string PreviousTextKey { get { return "KioskFormBase.Previous"; } }
        public virtual string PreviousBtnKey { get { return "KioskFormBase.PreviousButton"; } }
        public virtual bool StartOverVisible { get { return true; } }
        public virtual string StartOverTextKey { get { return "KioskFormBase.StartOver"; } }
        public virtual string StartOverBtnKey { get { return "KioskFormBase.StartOverButton"; } }
        public virtual bool ActionEnabled { get; set; }

        /// <summary>Called before the view is shown; its answer tells the container whether to show it.</summary>
        public virtual ViewChange InitializeKioskFormView()
        {
            // The default, None, asks for no change.
            return ViewChange.None;
        }

        protected virtual bool VerifyStartOver()
        {
            return true;
        }

        protected virtual bool VerifyPrevious()
        {
            return true;
        }

        /// <summary>Plays the view's audio prompt: the sound file that AudioKey names.</summary>
        public void PlayAudio()
        {
            // An empty key, a null lookup or a missing file plays nothing and raises no error.
            // SoundPlayer.Play does not wait for the sound to end.
            string file = string.IsNullOrEmpty(AudioKey) ? null : MediaSupport.Instance.GetMultiMedia(AudioKey);
            if (file != null && System.IO.File.Exists(file))
                new System.Media.SoundPlayer(file).Play();
        }

        public virtual void HandlePrevious()
        {
            KioskFormController controller = Controller as KioskFormController;
            // VerifyPrevious runs only when there is a KioskFormController. A false answer cancels
            // the step.
            if (controller != null && VerifyPrevious())
                controller.HandlePrevious();
        }

        public virtual bool HandleStartOver()
        {
            IKioskStartOverHandler handler = Controller as IKioskStartOverHandler;
            // Returns false when there is no handler, when VerifyStartOver fails, or when the
            // handler declines. The handler is never called after a failed check.
            return handler != null && VerifyStartOver() && handler.HandleStartOver();
        }

        /// <summary>
        /// Action and timeout have no Verify step and go straight to the controller.
        /// </summary>
        public virtual void HandleAction()
        {
            KioskFormController controller = Controller as KioskFormController;
            if (controller != null)
                controller.HandleAction();
        }

        public virtual void HandleTimeout()
        {
            KioskFormController controller = Controller as KioskFormController;
            if (controller != null)
                controller.HandleTimeout();
        }
    }
}
