using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Velneto.RetailPlatform.Media;

namespace Velneto.RetailPlatform.GUI
{
    /// <summary>
    /// Markup extension giving the text of a text key (Path) as a wrapped text block of the given Width.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class KSPTextBindingExtension : MarkupExtension
    {
        public string Path { get; set; }

        public double Width { get; set; } = double.NaN;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new TextBlock
            {
                Text = MediaSupport.Instance.GetTextString(Path),
                Width = Width,
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center
            };
        }
    }
}
