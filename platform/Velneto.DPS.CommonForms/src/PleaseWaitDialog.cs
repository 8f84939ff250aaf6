namespace Velneto.DPS.CommonForms
{
    /// <summary>The please-wait box under the name the DPS screens use: the PM one.</summary>
    public class PleaseWaitDialog : Velneto.PM.CommonForms.PleaseWaitDialog
    {
    }
}
