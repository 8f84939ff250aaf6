using System.Windows.Controls;

namespace Velneto.RetailPlatform.Gui.WPF
{
    /// <summary>The kiosk's text block.</summary>
    public class RpTextBlock : TextBlock
    {
    }
}
