using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// Decoded thumbnails kept by file name (or by file name and size).
    /// </summary>
    internal static class ThumbnailCache
    {
        private static readonly Dictionary<string, BitmapImage> _thumbnails = new Dictionary<string, BitmapImage>();

        /// <summary>
        /// The cached thumbnail, or null.
        /// </summary>
        public static BitmapImage GetThumbnail(string fileName)
        {
            lock (_thumbnails)
            {
                BitmapImage bmp;
                return _thumbnails.TryGetValue(fileName, out bmp) ? bmp : null;
            }
        }

        /// <summary>
        /// Without replaceExisting the first thumbnail stored for a name is kept.
        /// </summary>
        public static void AddThumbnail(string fileName, BitmapImage bmp, bool replaceExisting)
        {
            lock (_thumbnails)
            {
                if (!replaceExisting && _thumbnails.ContainsKey(fileName))
                {
                    return;
                }
                _thumbnails[fileName] = bmp;
            }
        }
    }
}
