namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// The base of the kiosk's XL (1920x1080) views.
    /// </summary>
    public class KioskFormBaseXL : KioskFormBase
    {
        public KioskFormBaseXL()
        {
            ClientSize = new System.Drawing.Size(1920, 1080);
        }

        public KioskFormBaseXL(ViewSettings viewSettings) : base(viewSettings)
        {
            ClientSize = new System.Drawing.Size(1920, 1080);
        }
    }
}
