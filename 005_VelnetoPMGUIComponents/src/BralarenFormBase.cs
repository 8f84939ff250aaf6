using System;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// The base of Bralaren views that react to inserted media: when the view is shown it gives
    /// its controller the view settings and asks it to start watching for media; MediaInserted
    /// runs when the controller reports media.
    /// </summary>
    public class BralarenFormBase : KioskFormBase, IKioskViewTransition
    {
        public delegate void MediaDetection();

        public interface IController
        {
            void EnteringForm();
            event MediaDetection MediaDetected;
            ViewSettings vs { get; set; }
        }

        public BralarenFormBase()
        {
        }

        public BralarenFormBase(ViewSettings viewSettings) : base(viewSettings)
        {
        }

        public virtual void KioskViewActivated()
        {
            IController controller = Controller as IController;
            if (controller == null)
                return;
            controller.vs = ViewSettings;
            controller.MediaDetected -= MediaInserted;
            controller.MediaDetected += MediaInserted;
            controller.EnteringForm();
        }

        protected virtual void MediaInserted()
        {
        }
    }
}
