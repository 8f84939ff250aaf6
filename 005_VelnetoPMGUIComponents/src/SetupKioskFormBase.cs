using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
    /// <summary>Base of the setup screens that draw their own panel: SetupKioskFormPanelBase with its border panel hidden.</summary>
    public class SetupKioskFormBase : SetupKioskFormPanelBase
    {
        public SetupKioskFormBase()
        {
        }

        public SetupKioskFormBase(ViewSettings viewSettings)
            : base(viewSettings)
        {
            BorderPanelVisible = false;
        }
    }
}
