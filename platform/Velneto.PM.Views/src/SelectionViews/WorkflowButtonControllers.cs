using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.EnablerManagement;
using Velneto.RetailPlatform.Config;

namespace Velneto.PM.Views.SelectionViews
{
    /// <summary>A menu button that starts the workflow its launch name names (a navigate value from the menu's node).</summary>
    public class GenericWorkflowButtonController : ControllerBase, ILaunchUIP, ILaunchNameAssignable
    {
        protected string _launchName;

        public GenericWorkflowButtonController(Navigator navigator) : base(navigator)
        {
        }

        public string LaunchName
        {
            set { _launchName = value; }
        }

        public virtual bool CanLaunchUIP()
        {
            return true;
        }

        public virtual void LaunchUIP()
        {
            Navigate(_launchName);
        }
    }

    /// <summary>
    /// A menu button offered only while its module is activated: the application enabler named by
    /// the Module value of PMViewsSettings\WorkflowButtons\&lt;controller class name&gt;. A button
    /// with no module named there belongs to no module and is always offered.
    /// </summary>
    public class ModuleActivatedWorkflowButtonController : GenericWorkflowButtonController
    {
        public const string WorkflowButtonsKey = @"PMViewsSettings\WorkflowButtons";

        public ModuleActivatedWorkflowButtonController(Navigator navigator) : base(navigator)
        {
        }

        public override bool CanLaunchUIP()
        {
            string module = Cfg.GetString(WorkflowButtonsKey + "\\" + GetType().Name, "Module", "");
            return string.IsNullOrEmpty(module) || EnablerManager.IsApplicationEnabled(module);
        }
    }
}
