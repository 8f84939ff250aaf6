using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Velneto.RetailPlatform.Gui.WPF
{
    /// <summary>An image file decoded to fit within the given width and height.</summary>
    public class RpBitmapImage
    {
        public RpBitmapImage(Uri uri, double width, double height)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole file at EndInit, so the file is not held open afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = uri;
            // Only one side is set, so the decoder keeps the aspect ratio. For example, 800 by 600
            // decodes at width 800.
            if (width > 0 && width >= height)
                image.DecodePixelWidth = (int)width;
            else if (height > 0)
                image.DecodePixelHeight = (int)height;
            image.EndInit();
            // A frozen image cannot change and can be used from other threads.
            image.Freeze();
            Source = image;
        }

        public ImageSource Source { get; private set; }
    }
}
