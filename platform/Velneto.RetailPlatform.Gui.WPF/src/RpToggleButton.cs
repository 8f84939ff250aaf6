using System.Windows.Controls.Primitives;

namespace Velneto.RetailPlatform.Gui.WPF
{
    /// <summary>The kiosk's toggle button; RpIsSelected is its checked state.</summary>
    public class RpToggleButton : ToggleButton
    {
        public bool RpIsSelected
        {
            get { return IsChecked == true; }
            set { IsChecked = value; }
        }
    }
}
