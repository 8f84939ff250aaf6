namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// Lets automated tests find a control by a stable identifier and tell whether its content
    /// is static (the same on every run) or changes with the data shown.
    /// </summary>
    public interface IAutomatedTestingSupport
    {
        string IdentifierForControl { get; set; }

        bool StaticContentControl { get; set; }
    }
}
