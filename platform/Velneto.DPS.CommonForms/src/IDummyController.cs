using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.CommonForms
{
    /// <summary>A controller of a screen without a face: it decides and navigates on as soon as its node is reached.</summary>
    public interface IDummyController
    {
        void SetViewSettings(ViewSettings vs);
        void ThinkAndNavigate(ViewSettings viewSettings);
    }

    /// <summary>
    /// The empty view of an IDummyController node: once shown it gives the controller its view
    /// settings and lets it decide where to go (after the container has finished showing it).
    /// </summary>
    public class FormDPSDummy : KioskFormBase, IKioskViewTransition
    {
        public FormDPSDummy()
        {
            ButtonPlatformVisible = false;
            MessageVisible = false;
            Name = "FormDPSDummy";
        }

        public FormDPSDummy(ViewSettings viewSettings) : base(viewSettings)
        {
            ButtonPlatformVisible = false;
            MessageVisible = false;
            Name = "FormDPSDummy";
        }

        public override bool PreviousVisible
        {
            get { return false; }
        }

        public override bool StartOverVisible
        {
            get { return false; }
        }

        public void KioskViewActivated()
        {
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(ThinkAndNavigate));
            else
                ThinkAndNavigate();
        }

        private void ThinkAndNavigate()
        {
            IDummyController controller = Controller as IDummyController;
            if (controller == null)
                return;
            controller.SetViewSettings(ViewSettings);
            controller.ThinkAndNavigate(ViewSettings);
        }
    }
}
