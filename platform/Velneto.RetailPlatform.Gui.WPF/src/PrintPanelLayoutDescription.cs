using System.Collections.Generic;
using System.Windows;

namespace Velneto.RetailPlatform.Gui.WPF.MultiPanelCropEditor
{
    /// <summary>One print panel of a multi-panel layout: its print size and its trimmed area within the whole product, in inches.</summary>
    public class PrintPanel
    {
        public PrintPanel(Size printSizeInches, Rect trimmedAreaBoundsInches, string tag)
        {
            PrintSizeInches = printSizeInches;
            TrimmedAreaBoundsInches = trimmedAreaBoundsInches;
            Tag = tag;
        }

        public Size PrintSizeInches { get; private set; }
        public Rect TrimmedAreaBoundsInches { get; private set; }
        public string Tag { get; private set; }
    }

    /// <summary>The panels a crop editor draws over the picture.</summary>
    public class PrintPanelLayoutDescription
    {
        public PrintPanelLayoutDescription(List<PrintPanel> printPanels)
        {
            PrintPanels = printPanels;
        }

        public IEnumerable<PrintPanel> PrintPanels { get; private set; }
    }
}
