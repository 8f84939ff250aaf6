/*
 * Implements a button that acts as a toggle: a mouse press shows the pressed background, and
 * releasing it flips IsChecked, whose change callback works out the background again from
 * IsChecked. The background path comes from MediaSupport, chosen by ButtonBackgroundImageTag and
 * the pressed or default state. An optional graphic is decoded from ButtonGraphicImagePath at the
 * size a subclass reports, going through ThumbnailCache. Setting ButtonTextCategoryName looks up a
 * font and hands it to OnFontChanged, where a subclass can apply it to its text through
 * UpdateTextBlockFontProperties. Every change callback casts the sender to this class.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.Views.FileSelect
{
	public class KmToggleButtonBase : Button
	{
		/// <summary>
		/// Changing the tag works out the background again through Update(false), so the image
		/// follows the current IsChecked state.
		/// </summary>
		public static readonly DependencyProperty ButtonBackgroundImageTagProperty =
			DependencyProperty.RegisterAttached(
				"ButtonBackgroundImageTag",
				typeof(string),
				typeof(KmToggleButtonBase),
				new PropertyMetadata(OnBackgroundImageTagPropertyChanged));

		public static readonly DependencyProperty ButtonGraphicImagePathProperty =
			DependencyProperty.RegisterAttached(
				"ButtonGraphicImagePath",
				typeof(string),
				typeof(KmToggleButtonBase),
				new PropertyMetadata(OnButtonGraphicImagePathPropertyChanged));

		private static void OnBackgroundImageTagPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			KmToggleButtonBase playButton = (KmToggleButtonBase)sender;
			playButton.Update(false);
		}

		private static void OnButtonGraphicImagePathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Null and other non-string values are ignored, so clearing the path keeps the bitmap
			// that was already loaded.
			if (!(e.NewValue is string))
			{
				return;
			}

			KmToggleButtonBase playButton = (KmToggleButtonBase)sender;
			playButton.UpdateGraphicImage((string)e.NewValue);
		}

		/// <summary>
		/// Holds the bitmap set by UpdateGraphicImage; it has no change callback and can also be
		/// set directly.
		/// </summary>
		public static readonly DependencyProperty ButtonGraphicBitmapImageProperty =
			DependencyProperty.RegisterAttached(
				"ButtonGraphicBitmapImage",
				typeof(BitmapImage),
				typeof(KmToggleButtonBase));

		public static readonly DependencyProperty ButtonGraphicStyleProperty =
			DependencyProperty.RegisterAttached(
				"ButtonGraphicStyle",
				typeof(Style),
				typeof(KmToggleButtonBase));

		public static readonly DependencyProperty ButtonTextCategoryNameProperty =
			DependencyProperty.RegisterAttached(
				"ButtonTextCategoryName",
				typeof(string),
				typeof(KmToggleButtonBase),
				new PropertyMetadata(OnButtonTextCategoryNamePropertyChanged));

		public static readonly DependencyProperty ButtonTextProperty =
			DependencyProperty.RegisterAttached(
				"ButtonText",
				typeof(string),
				typeof(KmToggleButtonBase));

		public static readonly DependencyProperty ButtonTextBlockStyleProperty =
			DependencyProperty.RegisterAttached(
				"ButtonTextBlockStyle",
				typeof(Style),
				typeof(KmToggleButtonBase));

		private static void OnButtonTextCategoryNamePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			KmToggleButtonBase button = (KmToggleButtonBase)sender;

			// The name must match a TextCategory member exactly, case included; null fails this
			// check too, and numeric strings that Enum.Parse would otherwise accept are turned
			// away here.
			if (!Enum.GetNames(typeof(TextCategory)).Contains((string)e.NewValue))
			{
				button.Log.LogDebug(
					"OnButtonTextCategoryNamePropertyChanged() - there is no TextCategory named '{0}'. Ignored.",
					e.NewValue);
				return;
			}

			TextCategory category = (TextCategory)Enum.Parse(typeof(TextCategory), (string)e.NewValue);

			System.Drawing.Font font = MediaSupport.Instance.GetFontForCategory(category);
			// The font is handed to OnFontChanged, whose base implementation disposes it.
			button.OnFontChanged(font, e.Property);
		}

		/// <summary>
		/// Created on first access through Log, using the source name from the possibly overridden
		/// LoggingSource.
		/// </summary>
		private ILoggingHelper _log;

		protected virtual string LoggingSource
		{
			get
			{
				return "KmToggleButtonBase";
			}
		}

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

		public string ButtonBackgroundImageTag
		{
			get
			{
				return (string)GetValue(ButtonBackgroundImageTagProperty);
			}
			set
			{
				SetValue(ButtonBackgroundImageTagProperty, value);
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
				SetValue(ButtonGraphicImagePathProperty, value);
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
				SetValue(ButtonGraphicBitmapImageProperty, value);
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
				SetValue(ButtonGraphicStyleProperty, value);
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
				SetValue(ButtonTextCategoryNameProperty, value);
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
				SetValue(ButtonTextProperty, value);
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
				SetValue(ButtonTextBlockStyleProperty, value);
			}
		}

		/// <summary>
		/// The base returns Size.Empty, which makes UpdateGraphicImage stop before loading
		/// anything, so a subclass must report the graphic's laid-out size for an image to appear.
		/// </summary>
		protected virtual Size ButtonGraphicActualSize
		{
			get
			{
				return Size.Empty;
			}
		}

		protected virtual void UpdateGraphicImage(string path)
		{
			if (path == null)
			{
				return;
			}

			// A missing file leaves ButtonGraphicBitmapImage unchanged.
			if (!System.IO.File.Exists(path))
			{
				return;
			}

			Size buttonGraphicActualSize = ButtonGraphicActualSize;
			if (buttonGraphicActualSize == Size.Empty)
			{
				return;
			}

			// The cache lookup uses only the path, so a bitmap decoded at one size is reused for
			// every button showing the same file.
			BitmapImage bitmap = ThumbnailCache.GetThumbnail(path);

			if (bitmap == null)
			{
				// DelayCreation lets the frame report its dimensions without decoding the whole
				// image.
				BitmapFrame frame = BitmapFrame.Create(
					new Uri(path),
					BitmapCreateOptions.DelayCreation,
					BitmapCacheOption.None);

				double actualSizeRatio = ButtonGraphicActualSize.Height / ButtonGraphicActualSize.Width;
				double frameRatio = frame.Height / frame.Width;

				// Decoding along the side that constrains the fit keeps the image inside the box
				// with its aspect ratio intact. For a 100x50 box (ratio 0.5), a 400x100 image
				// (0.25) decodes at width 100, giving 100x25, while a 200x200 image (1.0) decodes
				// at height 50, giving 50x50.
				bool usePixelWidth = frameRatio < actualSizeRatio;

				bitmap = new BitmapImage();
				bitmap.BeginInit();
				bitmap.UriSource = new Uri(path);
				if (usePixelWidth)
				{
					bitmap.DecodePixelWidth = (int)Math.Round(buttonGraphicActualSize.Width);
				}
				else
				{
					bitmap.DecodePixelHeight = (int)Math.Round(buttonGraphicActualSize.Height);
				}
				bitmap.EndInit();

				ThumbnailCache.AddThumbnail(path, bitmap, true);
			}

			ButtonGraphicBitmapImage = bitmap;
		}

		protected void Update(bool isPressedDown)
		{
			Log.LogDebug("Update() - isPressedDown:{0}, IsChecked:{1}", isPressedDown, this.IsChecked);

			ButtonGraphicType state = ButtonGraphicType.Default;
			// Either a held mouse button or a checked state shows the pressed image.
			if (isPressedDown)
			{
				state = ButtonGraphicType.Pressed;
			}
			else
			{
				state = IsChecked ? ButtonGraphicType.Pressed : ButtonGraphicType.Default;
			}

			Log.LogDebug("Update() - state:{0}", state);

			// A null or empty path from GetButtonPath is dropped by the BackgroundImageSource
			// setter, so the previous background stays.
			BackgroundImageSource = MediaSupport.Instance.GetButtonPath(ButtonBackgroundImageTag, state);
		}

		/// <summary>
		/// Overrides receive the font looked up for ButtonTextCategoryName; the base only disposes
		/// it.
		/// </summary>
		protected virtual void OnFontChanged(System.Drawing.Font font, DependencyProperty property)
		{
			font.Dispose();
		}

		protected void UpdateTextBlockFontProperties(TextBlock block, System.Drawing.Font font)
		{
			block.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);
			block.FontWeight = (font.Bold ? FontWeights.Bold : FontWeights.Normal);
			block.FontStyle = (font.Italic ? FontStyles.Italic : FontStyles.Normal);
			try
			{
				FontSizeConverter converter = new FontSizeConverter();
				// The pt suffix makes the converter turn points into device-independent pixels at
				// 96 per inch, so 12pt becomes 16.
				block.FontSize = Convert.ToDouble(converter.ConvertFromString(font.Size.ToString() + "pt"));
			}
			catch (Exception err)
			{
				// When conversion fails the size stays as it was, while family, weight and style
				// are already applied.
				System.Text.StringBuilder message = new System.Text.StringBuilder();
				message.AppendFormat("UpdateTextBlockFontProperties - failed to convert from the font size of '{0}' to a font size in pixels.", font.Size);
				message.Append(Environment.NewLine);
				message.AppendLine(err.ToString());

				Log.LogWarn(message.ToString());
			}
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			Log.LogDebug("OnMouseDown() - IsChecked:{0}", IsChecked);

			// Shows the pressed image at once; IsChecked does not change until the mouse is
			// released.
			Update(true);
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			Log.LogDebug("OnMouseUp() - IsChecked:{0}", IsChecked);

			// Flipping always changes the value, so OnIsCheckedPropertyChanged runs and redraws
			// without the pressed state.
			this.IsChecked = !this.IsChecked;
		}

		private static void OnIsCheckedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			KmToggleButtonBase button = (KmToggleButtonBase)sender;
			button.Update(false);
		}

		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.RegisterAttached(
				"IsChecked",
				typeof(bool),
				typeof(KmToggleButtonBase),
				new PropertyMetadata(OnIsCheckedPropertyChanged));

		public bool IsChecked
		{
			get
			{
				return (bool)GetValue(IsCheckedProperty);
			}
			set
			{
				SetValue(IsCheckedProperty, value);
			}
		}

		public static readonly DependencyProperty BackgroundImageSourceProperty =
			DependencyProperty.RegisterAttached(
				"BackgroundImageSource",
				typeof(string),
				typeof(KmToggleButtonBase));

		public string BackgroundImageSource
		{
			get
			{
				return (string)GetValue(BackgroundImageSourceProperty);
			}
			set
			{
				// Null or empty values are ignored rather than stored.
				if (String.IsNullOrEmpty(value))
				{
					return;
				}

				SetValue(BackgroundImageSourceProperty, value);
			}
		}
	}
}
