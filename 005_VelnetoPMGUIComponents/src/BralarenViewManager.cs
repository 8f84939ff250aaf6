/*
 * Creates BralarenFormContainer objects as the kiosk form containers and looks them up again by
 * task id as IBralarenFormContainer, which is how the navigator reaches a container's background
 * image box.
 */
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Specialization
    /// </summary>
    public class BralarenViewManager : KioskFormViewManager, IBralarenViewManager
    {
        public BralarenViewManager(NodeSettings[] settings)
            : base(settings)
        {
        }

        protected override KioskFormContainer CreateKioskFormContainer(ViewSettings[] viewSettings, Navigator navigator)
        {
            KioskFormContainer kfc = new BralarenFormContainer(viewSettings, navigator);
            // The first container created becomes UIPManager's invoke control and later ones leave
            // it unchanged, so cross-thread calls made through it run on that first container's
            // thread.
            if (UIPManager.InvokeControl == null)
            {
                UIPManager.InvokeControl = kfc;
            }
            return kfc;
        }

        public IBralarenFormContainer GetFormContainer(System.Guid taskId)
        {
            // Returns null when the container does not implement IBralarenFormContainer.
            IBralarenFormContainer ikfc = _activeKioskFormContainers[taskId] as IBralarenFormContainer;
            return ikfc;
        }
    }
}
