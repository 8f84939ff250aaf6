using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Velneto.RetailPlatform.Gui.WPF
{
    /// <summary>
    /// An image file decoded to fit a width and height (keeping its aspect), for thumbnails.
    /// </summary>
    public class RpBitmapImage
    {
        public ImageSource Source { get; private set; }

        public RpBitmapImage(Uri uri, double width, double height)
        {
            BitmapFrame frame = BitmapFrame.Create(uri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = uri;
            image.CacheOption = BitmapCacheOption.OnLoad;
            if (frame.PixelWidth * height > frame.PixelHeight * width)
                image.DecodePixelWidth = (int)width;
            else
                image.DecodePixelHeight = (int)height;
            image.EndInit();
            image.Freeze();
            Source = image;
        }
    }
}
