namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A kiosk window or cell that carries a title, e.g. the name of the picture it shows.
    /// </summary>
    public interface ITopLevelKioskWindow
    {
        string Title { get; set; }
    }
}
