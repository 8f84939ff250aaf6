/*
 * Sizes and loads the toggle button's graphic from the thumbnail element in its XAML layout. The
 * graphic's bounds are read from Width and Height setters in the element's style, or else from its
 * laid-out size, and are then enlarged until both sides reach 120. Styles and fonts held in the
 * base class's dependency properties are copied onto the named image and text elements when the
 * control renders or its font category changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.FileSelection
{
    #region KmToggleButton Class
    /// <summary>
    /// Interaction logic for KmToggleButton.xaml
    /// </summary>
    /// <remarks>
    /// Note - The layout for this control is in the file 'KmToggleButton.xaml'
    /// </remarks>
    public partial class KmToggleButton : KmToggleButtonBase
    {
        #region KmToggleButton() constructor
        public KmToggleButton()
            : base()
        {
            InitializeComponent();

            // The first UpdateGraphicImage call happens on Loaded. Before layout, the image's
            // ActualWidth is 0, so without style setters the size is Empty and the base method
            // would return early.
            _thumbnailImage.Loaded +=
                (sender, e) =>
                {
                    UpdateGraphicImage(ButtonGraphicImagePath);
                };
        }
        #endregion Constructor

        #region ButtonGraphicActualSize
        protected override System.Windows.Size ButtonGraphicActualSize
        {
            get
            {
                // Both sides start at -1, meaning unknown. The style's Width setter fills
                // longestSide and its Height setter fills shortestSide, each cast to Double.
                double longestSide = -1;
                double shortestSide = -1;
                if (_thumbnailImage.Style != null)
                {
                    foreach (Setter setter in _thumbnailImage.Style.Setters)
                    {
                        if (setter.Property.Name.Equals("Width"))
                        {
                            longestSide = (Double)setter.Value;
                        }
                        else if (setter.Property.Name.Equals("Height"))
                        {
                            shortestSide = (Double)setter.Value;
                        }
                    }
                }
                if (longestSide < 0 && shortestSide < 0)
                {
                    double actualWidth = double.NaN;
                    // Double.Equals treats NaN as equal to NaN, so this branch runs only when
                    // ActualWidth is a number.
                    if (!actualWidth.Equals(_thumbnailImage.ActualWidth))
                    {
                        bool actualHeightIsValid = !double.NaN.Equals(_thumbnailImage.ActualHeight) && 1 <= _thumbnailImage.ActualHeight;
                        bool actualWidthIsValid = 1 <= _thumbnailImage.ActualWidth;
                        if (actualHeightIsValid && actualWidthIsValid)
                        {
                            longestSide = _thumbnailImage.ActualWidth;
                            shortestSide = _thumbnailImage.ActualHeight;
                        }
                    }
                }
                // If either side is unknown, no size can be given.
                if (longestSide < 0 || shortestSide < 0)
                {
                    return System.Windows.Size.Empty;
                }

                // A zero side skips the scaling and is returned as zero.
                if (0 < longestSide && 0 < shortestSide)
                {
                    // Both sides grow together until each is at least 120. For example, 40x30
                    // becomes 60x45, then 90x67, then 135x100, and finally 202x150.
                    while (longestSide < 120 || shortestSide < 120)
                    {
                        longestSide = Math.Max(longestSide + 1, Math.Floor(longestSide * 1.5));
                        shortestSide = Math.Max(shortestSide + 1, Math.Floor(shortestSide * 1.5));
                    }
                }

                return new System.Windows.Size(longestSide, shortestSide);
            }
        }
        #endregion ButtonGraphicActualSize

        #region OnRender
        /// <summary>
        /// When implemented in a derived class, participates in rendering operations that are directed by the layout system.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // The style is assigned only when it differs, so each render does not reapply the same
            // style.
            if (_thumbnailImage != null && _thumbnailImage.Style != this.ButtonGraphicStyle)
            {
                _thumbnailImage.Style = this.ButtonGraphicStyle;
            }
            if (_text != null && _text.Style != this.ButtonTextBlockStyle)
            {
                _text.Style = this.ButtonTextBlockStyle;
            }
            base.OnRender(drawingContext);
        }
        #endregion OnRender

        #region OnFontChanged
        protected override void OnFontChanged(System.Drawing.Font font, DependencyProperty property)
        {
            // The font must be applied before calling the base method, which disposes it.
            UpdateTextBlockFontProperties(_text, font);
            base.OnFontChanged(font, property);
        }
        #endregion OnFontChanged 
    }
    #endregion KmToggleButton Class
}
