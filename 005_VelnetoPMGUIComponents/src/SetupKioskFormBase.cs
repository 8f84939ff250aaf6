using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Base for setup screens that draw their own panel: SetupKioskFormPanelBase's confirmation
    /// and start-over handling without its border panel.
    /// </summary>
    public class SetupKioskFormBase : SetupKioskFormPanelBase
    {
        public SetupKioskFormBase()
        {
        }

        public SetupKioskFormBase(ViewSettings viewSettings)
            : base(viewSettings)
        {
            this.BorderPanelVisible = false;
        }
    }

    /// <summary>The XL (1920x1080) setup screen base; its forms set their own size.</summary>
    public class SetupKioskFormBaseXL : SetupKioskFormBase
    {
        public SetupKioskFormBaseXL()
        {
        }

        public SetupKioskFormBaseXL(ViewSettings viewSettings)
            : base(viewSettings)
        {
        }
    }
}
