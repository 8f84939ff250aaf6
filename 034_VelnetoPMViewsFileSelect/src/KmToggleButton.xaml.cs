using System;

using Velneto.RetailPlatform.Gui.WPF;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// Interaction logic for KmToggleButton.xaml
    /// </summary>
    public partial class KmToggleButton : KmToggleButtonBase
    {
        public KmToggleButton()
        {
            InitializeComponent();

            // The graphic is applied once the image is loaded, when its size can be worked out.
            _thumbnailImage.Loaded += (sender, e) =>
            {
                UpdateGraphicImage(ButtonGraphicImagePath);
            };
        }

        /// <summary>
        /// Width and Height setters in the image style take precedence. Otherwise the rendered size
        /// is used if both sides are at least 1. Size.Empty is returned when either width or
        /// height was not found.
        /// </summary>
        protected override System.Windows.Size ButtonGraphicActualSize
        {
            get
            {
                double width = -1;
                double height = -1;
                if (_thumbnailImage.Style != null)
                {
                    foreach (System.Windows.Setter setter in _thumbnailImage.Style.Setters)
                    {
                        if (setter.Property.Name.Equals("Width"))
                            width = (double)setter.Value;
                        else if (setter.Property.Name.Equals("Height"))
                            height = (double)setter.Value;
                    }
                }
                if ((width < 0) && (height < 0))
                {
                    // only use the actual size if the width and height setters were not present in the style
                    if (!Double.NaN.Equals(_thumbnailImage.ActualWidth))
                    {
                        if (!Double.NaN.Equals(_thumbnailImage.ActualHeight))
                        {
                            if (1.0 <= _thumbnailImage.ActualHeight)
                            {
                                if (1.0 <= _thumbnailImage.ActualWidth)
                                {
                                    width = _thumbnailImage.ActualWidth;
                                    height = _thumbnailImage.ActualHeight;
                                }
                            }
                        }
                    }
                }
                if ((width < 0) || (height < 0))
                {
                    // give this one a rough guess as to its encompassing size
                    return System.Windows.Size.Empty;
                }
                // Both sides grow by 1.5 (and by at least 1) and are floored until each is at least 120. For example,
                // 50x40 becomes 75x60, then 112x90, then 168x135.
                if ((0.0 < width) && (0.0 < height))
                {
                    // make it larger because the buttons need to be really big to touch (bigger-than-a-bread-box)
                    while ((width < 120.0) || (height < 120.0))
                    {
                        width = Math.Max(width + 1.0, Math.Floor(width * 1.5));
                        height = Math.Max(height + 1.0, Math.Floor(height * 1.5));
                    }
                }

                return new System.Windows.Size(width, height);
            }
        }

        /// <summary>
        /// Styles are reapplied during rendering, so changes to the button's style properties reach
        /// the inner image and text.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            if (_thumbnailImage != null)
            {
                if (_thumbnailImage.Style != ButtonGraphicStyle)
                {
                    _thumbnailImage.Style = ButtonGraphicStyle;
                }
            }
            if (_text != null)
            {
                if (_text.Style != ButtonTextBlockStyle)
                {
                    _text.Style = ButtonTextBlockStyle;
                }
            }
            base.OnRender(drawingContext);
        }

        protected override void OnFontChanged(System.Drawing.Font font,
            System.Windows.DependencyProperty property)
        {
            UpdateTextBlockFontProperties(_text, font);
            base.OnFontChanged(font, property);
        }
    }
}
