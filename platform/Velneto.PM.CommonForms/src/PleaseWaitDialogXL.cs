namespace Velneto.PM.CommonForms
{
    /// <summary>The XL (1920x1080) screens' name for the please-wait box.</summary>
    public class PleaseWaitDialogXL : PleaseWaitDialog
    {
    }
}
