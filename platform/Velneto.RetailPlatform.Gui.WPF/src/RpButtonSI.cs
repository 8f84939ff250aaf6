using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Velneto.RetailPlatform.Media;

namespace Velneto.RetailPlatform.Gui.WPF
{
    /// <summary>A button showing the text of a text key beside an optional path graphic.</summary>
    public class RpButtonSI : Button
    {
        private readonly TextBlock _text = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Uniform stretch keeps the graphic's proportions at a height of 24. The right margin of 6
        /// separates it from the text.
        /// </summary>
        private readonly Path _path = new Path { Fill = Brushes.White, Stretch = Stretch.Uniform, Height = 24, Margin = new Thickness(0, 0, 6, 0) };
        private string _textKey;

        public RpButtonSI()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_path);
            panel.Children.Add(_text);
            Content = panel;
        }

        public string TextKey
        {
            get { return _textKey; }
            set
            {
                _textKey = value;
                // The text is looked up only when the key is set, so later changes to the texts
                // show only after the key is set again. A null key shows no text.
                _text.Text = value == null ? string.Empty : MediaSupport.Instance.GetTextString(value);
            }
        }

        public Geometry PathData
        {
            get { return _path.Data; }
            set { _path.Data = value; }
        }
    }
}
