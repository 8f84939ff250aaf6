/*
 * Provides a button whose background image path, graphic thumbnail and text font are driven by
 * dependency properties. Changes to the background tag or to IsChecked call Update, which asks
 * MediaSupport for the background path for the Normal or PressedDown state. A change to the
 * graphic path calls UpdateGraphicImage, which decodes a thumbnail sized to the derived class's
 * ButtonGraphicActualSize and caches it. A change to the text category resolves a font and passes
 * it to OnFontChanged. Mouse down shows the pressed state, and mouse up flips IsChecked.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.FileSelection
{
    #region KmToggleButtonBase Class
    /// <summary>
    /// Provides a base class for a toggle button that shows a background image, a graphic and text.
    /// </summary>
    public class KmToggleButtonBase : Button
    {
        #region Static
        /// <summary>
        /// The properties are registered with RegisterAttached but are read and written through the
        /// instance wrappers below.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundImageTagProperty =
            DependencyProperty.RegisterAttached("ButtonBackgroundImageTag",//name
                                                typeof(System.String),//type
                                                typeof(KmToggleButtonBase),//ownerType
                                                 new PropertyMetadata(new PropertyChangedCallback(OnBackgroundImageTagPropertyChanged)));//PropertyMetadata

        private static void OnBackgroundImageTagPropertyChanged(DependencyObject sender,
                                                                  DependencyPropertyChangedEventArgs e)
        {
            var button = (KmToggleButtonBase)sender;
            button.Update(false);
        }

        public static readonly DependencyProperty ButtonGraphicImagePathProperty =
            DependencyProperty.RegisterAttached("ButtonGraphicImagePath", //name
                                                typeof(System.String), //type
                                                typeof(KmToggleButtonBase),//ownerType
                                                new PropertyMetadata(new PropertyChangedCallback(OnButtonGraphicImagePathPropertyChanged)));//PropertyMetadata

        private static void OnButtonGraphicImagePathPropertyChanged(DependencyObject sender,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            // A null value is not a string, so clearing the path leaves the current bitmap in
            // place.
            if (!(e.NewValue is string))
            {
                return;
            }
            var button = (KmToggleButtonBase)sender;
            button.UpdateGraphicImage((string)e.NewValue);
        }

        public static readonly DependencyProperty ButtonGraphicBitmapImageProperty =
            DependencyProperty.RegisterAttached("ButtonGraphicBitmapImage",
                                                typeof(System.Windows.Media.Imaging.BitmapImage),
                                                typeof(KmToggleButtonBase));
        public static readonly DependencyProperty ButtonGraphicStyleProperty =
            DependencyProperty.RegisterAttached("ButtonGraphicStyle",
                                                typeof(System.Windows.Style),
                                                typeof(KmToggleButtonBase));
        public static readonly DependencyProperty ButtonTextCategoryNameProperty =
            DependencyProperty.RegisterAttached("ButtonTextCategoryName",//name
                                                typeof(System.String),//type
                                                typeof(KmToggleButtonBase),//ownerType
                                                new PropertyMetadata(new PropertyChangedCallback(OnButtonTextCategoryNamePropertyChanged)));

        private static void OnButtonTextCategoryNamePropertyChanged(DependencyObject sender,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            var button = (KmToggleButtonBase)sender;
            // The name must match a TextCategory member exactly. A null value fails this check and
            // is logged and ignored rather than parsed.
            if (!Enum.GetNames(typeof(TextCategory)).Contains((string)e.NewValue))
            {
                button.Log.LogDebug("OnButtonTextCategoryNamePropertyChanged() - there is no TextCategory named '{0}'. Ignored.", e.NewValue);
                return;
            }
            TextCategory category = (TextCategory)Enum.Parse(typeof(TextCategory), (string)e.NewValue);
            // The font returned here is passed to OnFontChanged, and the base override disposes
            // it.
            System.Drawing.Font font = MediaSupport.Instance.GetFontForCategory(category);
            button.OnFontChanged(font, e.Property);
        }
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.RegisterAttached("ButtonText",
                                                typeof(System.String),
                                                typeof(KmToggleButtonBase));
        public static readonly DependencyProperty ButtonTextBlockStyleProperty =
            DependencyProperty.RegisterAttached("ButtonTextBlockStyle",
                                                typeof(System.Windows.Style),
                                                typeof(KmToggleButtonBase));
        #endregion Static

        #region Properties
        public string ButtonBackgroundImageTag
        {
            get
            {
                return (string)GetValue(ButtonBackgroundImageTagProperty);
            }
            set
            {
                this.SetValue(ButtonBackgroundImageTagProperty, value);
            }
        }

        public string ButtonGraphicImagePath
        {
            get
            {
                return (string)GetValue(ButtonGraphicImagePathProperty);
            }
            set
            {
                this.SetValue(ButtonGraphicImagePathProperty, value);
            }
        }

        public BitmapImage ButtonGraphicBitmapImage
        {
            get
            {
                return (BitmapImage)GetValue(ButtonGraphicBitmapImageProperty);
            }
            set
            {
                this.SetValue(ButtonGraphicBitmapImageProperty, value);
            }
        }

        public Style ButtonGraphicStyle
        {
            get
            {
                return (Style)GetValue(ButtonGraphicStyleProperty);
            }
            set
            {
                this.SetValue(ButtonGraphicStyleProperty, value);
            }
        }

        public string ButtonTextCategoryName
        {
            get
            {
                return (string)GetValue(ButtonTextCategoryNameProperty);
            }
            set
            {
                this.SetValue(ButtonTextCategoryNameProperty, value);
            }
        }

        public string ButtonText
        {
            get
            {
                return (string)GetValue(ButtonTextProperty);
            }
            set
            {
                this.SetValue(ButtonTextProperty, value);
            }
        }

        public Style ButtonTextBlockStyle
        {
            get
            {
                return (Style)GetValue(ButtonTextBlockStyleProperty);
            }
            set
            {
                this.SetValue(ButtonTextBlockStyleProperty, value);
            }
        }
        #endregion Properties

        #region LoggingSource
        /// <summary>
        /// Derived classes can override this to change the source name given to the lazily created
        /// logger.
        /// </summary>
        protected virtual string LoggingSource
        {
            get
            {
                return "KmToggleButtonBase";
            }
        }
        #endregion LoggingSource

        #region Log
        private ILoggingHelper _log = null;
        /// <summary>
        /// The logger is created on first use, so an overridden LoggingSource is already in effect
        /// and is not read during construction.
        /// </summary>
        protected ILoggingHelper Log
        {
            get
            {
                if (_log == null)
                {
                    _log = new LoggingHelper(LoggingSource);
                }
                return _log;
            }
        }
        #endregion Log

        #region ButtonGraphicActualSize
        /// <summary>
        /// The base returns Empty, which makes UpdateGraphicImage do nothing. A derived class must
        /// supply real bounds for any graphic to load.
        /// </summary>
        protected virtual Size ButtonGraphicActualSize
        {
            get
            {
                return System.Windows.Size.Empty;
            }
        }
        #endregion ButtonGraphicActualSize

        #region UpdateGraphicImage
        /// <summary>
        /// Returns early when the path is null, the file does not exist, or no bounds are known. A
        /// cached thumbnail for the path is used as is, without being resized.
        /// </summary>
        protected virtual void UpdateGraphicImage(string path)
        {
            if (path == null)
            {
                return;
            }
            if (!File.Exists(path))
            {
                return;
            }

            Size bounds = ButtonGraphicActualSize;
            if (bounds == Size.Empty)
            {
                return;
            }

            BitmapImage image = ThumbnailCache.GetThumbnail(path);
            if (image == null)
            {
                try
                {
                    // DelayCreation lets the frame's Width and Height be read for the aspect-ratio
                    // test without decoding the full image.
                    BitmapFrame frame = BitmapFrame.Create(new Uri(path), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    // The bounds are read again through the property rather than from the bounds
                    // value computed above.
                    double boundsRatio = ButtonGraphicActualSize.Height / ButtonGraphicActualSize.Width;
                    double imageRatio = frame.Height / frame.Width;
                    // For example, with bounds of 202x150 (ratio about 0.74) and an image of
                    // 400x200 (ratio 0.5), the image is short and fat. It is decoded 202 wide, and
                    // its height follows the aspect ratio to 101.
                    bool isShortAndFat = imageRatio < boundsRatio;
                    image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(path);
                    if (isShortAndFat)
                    {
                        // Only one decode dimension is set so that WPF keeps the image's aspect
                        // ratio for the other.
                        image.DecodePixelWidth = (int)Math.Round(bounds.Width);
                    }
                    else
                    {
                        image.DecodePixelHeight = (int)Math.Round(bounds.Height);
                    }
                    image.EndInit();
                }
                catch (Exception except)
                {
                    // On failure the bitmap property is set to null below, which clears any
                    // graphic shown before.
                    image = null;
                    StringBuilder description = new StringBuilder();
                    description.Append("UpdateGraphicImage - exception creating a thumbnail bitmap image for '");
                    description.Append(path);
                    description.AppendLine("'.");
                    description.Append(except);
                    Log.LogErr(description.ToString());
                }
                if (image != null)
                {
                    ThumbnailCache.AddThumbnail(path, image, true);
                }
            }
            ButtonGraphicBitmapImage = image;
        }
        #endregion UpdateGraphicImage
        #region Update
        /// <summary>
        /// The pressed state wins while the mouse is down. Otherwise the checked state selects
        /// PressedDown and the unchecked state selects Normal, so a checked button keeps its
        /// pressed look.
        /// </summary>
        protected void Update(bool isPressedDown)
        {
            Log.LogDebug("Update() - isPressedDown:{0}, IsChecked:{1}", isPressedDown, this.IsChecked);
            ButtonGraphicType graphicType = ButtonGraphicType.Normal;
            if (isPressedDown)
            {
                graphicType = ButtonGraphicType.PressedDown;
            }
            else  
            {
                graphicType = this.IsChecked ? ButtonGraphicType.PressedDown : ButtonGraphicType.Normal;
            }
            Log.LogDebug("Update() - state:{0}", graphicType);
            // The background path comes from the tag and the state. A null tag is passed on as it
            // is.
            this.BackgroundImageSource = MediaSupport.Instance.GetButtonPath(this.ButtonBackgroundImageTag, graphicType);
        }
        #endregion Update

        #region OnFontChanged
        protected virtual void OnFontChanged(System.Drawing.Font font, DependencyProperty property)
        {
            // Derived overrides must finish using the font before calling this, because the font
            // is released here.
            font.Dispose();
        }
        #endregion OnFontChanged 
        #region UpdateTextBlockFontProperties
        protected void UpdateTextBlockFontProperties(TextBlock block, System.Drawing.Font font)
        {
            block.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);
            block.FontWeight = font.Bold ? FontWeights.Bold : FontWeights.Normal;
            block.FontStyle = font.Italic ? FontStyles.Italic : FontStyles.Normal;
            try
            {
                FontSizeConverter converter = new FontSizeConverter();
                // The point size is converted to device-independent pixels at 96 per inch. For
                // example, 12pt becomes 16.
                object convertedFontSize = converter.ConvertFromString(font.Size.ToString() + "pt");
                block.FontSize = Convert.ToDouble(convertedFontSize);
            }
            catch (Exception err)
            {
                // If the conversion fails, the family, weight and style are already applied and
                // only the size keeps its earlier value.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat("UpdateTextBlockFontProperties - failed to convert from the font size of '{0}' to a font size in pixels.", font.Size);
                sb.Append(Environment.NewLine);
                sb.AppendLine(err.ToString());
                Log.LogWarn(sb.ToString());
            }
        }
        #endregion UpdateTextBlockFontProperties 
        #region IsChecked property
        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                this.SetValue(IsCheckedProperty, value);
            }
        }
        /// <summary>
        /// The metadata gives only a callback, so the default is false.
        /// </summary>
        public readonly static DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached("IsChecked", typeof(bool), typeof(KmToggleButtonBase), new PropertyMetadata(new PropertyChangedCallback(OnIsCheckedPropertyChanged)));

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Log.LogDebug("OnMouseDown() - IsChecked:{0}", IsChecked);
            // This override does not call the base method. It only shows the pressed background,
            // and the state is not toggled yet.
            Update(true);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Log.LogDebug("OnMouseUp() - IsChecked:{0}", IsChecked);
            // The callback for IsChecked calls Update(false), which replaces the pressed look with
            // the background for the new state.
            this.IsChecked = !this.IsChecked;
        }

        private static void OnIsCheckedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var button = (KmToggleButtonBase)sender;
            button.Update(false);
        }
        #endregion IsChecked property
        #region BackgroundImageSource property
        public string BackgroundImageSource
        {
            get
            {
                return (string)GetValue(BackgroundImageSourceProperty);
            }
            set
            {
                this.SetValue(BackgroundImageSourceProperty, value);
            }
        }
        /// <summary>
        /// Update sets this property. No change callback is registered, so it only stores the path.
        /// </summary>
        public readonly static DependencyProperty BackgroundImageSourceProperty = DependencyProperty.RegisterAttached("BackgroundImageSource", typeof(string), typeof(KmToggleButtonBase));
        #endregion BackgroundImageSource property
    }
    #endregion KmToggleButtonBase Class
}
