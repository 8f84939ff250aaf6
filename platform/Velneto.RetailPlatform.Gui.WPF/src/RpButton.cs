using System.Windows.Controls;

namespace Velneto.RetailPlatform.Gui.WPF
{
    /// <summary>The kiosk's push button.</summary>
    public class RpButton : Button
    {
    }
}
