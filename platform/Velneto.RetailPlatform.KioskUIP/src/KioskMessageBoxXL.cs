namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>The XL (1920x1080) screens' name for the kiosk message box.</summary>
    public class KioskMessageBoxXL : KioskMessageBox
    {
    }
}
