using System.Windows.Controls;

namespace Velneto.RetailPlatform.Gui.WPF.MultiPanelCropEditor
{
    /// <summary>Shows a multi-panel product's layout over its picture (the preview).</summary>
    public class MultiPanelCropEditor : UserControl
    {
    }

    /// <summary>The editable crop view of a multi-panel product.</summary>
    public class MultiPanelCropEditor2 : MultiPanelCropEditor
    {
    }
}
