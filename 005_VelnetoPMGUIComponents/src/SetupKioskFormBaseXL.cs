using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
    /// <summary>SetupKioskFormBase on the XL (1920x1080) screen.</summary>
    public class SetupKioskFormBaseXL : SetupKioskFormBase
    {
        public SetupKioskFormBaseXL()
        {
            ClientSize = new System.Drawing.Size(1920, 1080);
        }

        public SetupKioskFormBaseXL(ViewSettings viewSettings)
            : base(viewSettings)
        {
            ClientSize = new System.Drawing.Size(1920, 1080);
        }
    }
}
