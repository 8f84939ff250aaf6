/*
 * Allows the multi panel setup workflow button to launch only while the "MountedPhotoPanels"
 * application is enabled.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.EnablerManagement;

namespace Velneto.PM.Views.Setup.MultiPanelXL
{
    public class SetupMultiPanelButtonController : Velneto.PM.Views.SelectionViews.GenericWorkflowButtonController
    {
        public SetupMultiPanelButtonController(Navigator navigator) : base(navigator)
        {
        }

        public override bool CanLaunchUIP()
        {
            return EnablerManager.IsApplicationEnabled("MountedPhotoPanels");
        }
    }
}
