namespace Velneto.PM.AppObjects
{
    /// <summary>One custom output profile offered on the setup screen; TextTag is its label's text key.</summary>
    public class CustomOutputProfileInfo
    {
        public string TextTag { get; set; }
    }
}
