using System.Windows.Forms;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Media;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Kiosk form navigator that shows a shutter between view navigations.
    /// </summary>
    public class BralarenNavigator: KioskFormNavigator
    {
        /// <summary>
        /// Flag to determine whether ContainerShutter will be displayed on next navigation
        /// </summary>
        private bool _showShutter = true;

        public BralarenNavigator(string name):base(name)
        {
        }

		/// <summary>
		/// Disables the "showShutter" flag for the next time navigation occurs. 
		/// This flag is automatically reset to show shutter after every navigate.
		/// </summary>
		/// 
		public void DontShowShutterOnNextNavigate()
		{
			_showShutter = false;
		}


        /// <summary>
        /// Performs validation and navigates to the node that has the "nextNode" name.
        /// BralarenNavigator overrides the base method and adds functionality to pop up and
        /// hide (on completion) a shutter that intervenes between view navigation
        /// </summary>
        /// <param name="nextNode">Name of the node to navigate to.</param>
        public override void Navigate(string nextNode)
        {
            // The flag covers one navigation only; it is set back to true afterwards so a single
            // DontShowShutterOnNextNavigate call skips exactly one shutter.
            if (_showShutter)
                ShowContainerShutter();

            base.Navigate(nextNode);

            // The shutter is not hidden here; HideContainerShutter has to be called once the new
            // view is ready.
            _showShutter = true;
        }

        /// <summary>
        /// Performs validation and navigates to the node that has the "nextNode" name.
        /// BralarenNavigator overrides the base method and adds functionality to pop up and
        /// hide (on completion) a shutter that intervenes between view navigation
        /// </summary>
        /// <param name="nextNode">Name of the node to navigate to.</param>
        public override void Redirect(string nextNode)
        {
            if (_showShutter)
                ShowContainerShutter();

            base.Redirect(nextNode);

            _showShutter = true;
        }

        private delegate void ShutterDelegate();

        public void ShowContainerShutter()
        {
            // Looks up the container of the current task; with none found nothing is shown.
            IBralarenFormContainer container = ((IBralarenViewManager)ViewManager).GetFormContainer(CurrentState.TaskId);
            if (container != null)
            {
                // Re-enters itself on the UI thread so the container is only touched from the
                // thread that owns it.
                if (UIPManager.InvokeControl.InvokeRequired)
                {
                    UIPManager.InvokeControl.Invoke(new ShutterDelegate(ShowContainerShutter), null);
                    return;
                }
                container.ShowBackgroundImageBox();
            }
        }

        public void HideContainerShutter()
        {
            IBralarenFormContainer container = ((IBralarenViewManager)ViewManager).GetFormContainer(CurrentState.TaskId);
            if (container != null)
            {
                if (UIPManager.InvokeControl.InvokeRequired)
                {
                    UIPManager.InvokeControl.Invoke(new ShutterDelegate(HideContainerShutter), null);
                    return;
                }
                container.HideBackgroundImageBox();
            }
        }
    }
}
