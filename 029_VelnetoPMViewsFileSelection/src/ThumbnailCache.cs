namespace Velneto.PM.Views.FileSelection
{
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Thumbnail cache
    /// </summary>
    internal class ThumbnailCache
    {
        /// <summary>
        /// The cached thumbnails keyed by file name.
        /// </summary>
        private static Dictionary<string, object> _thumbnails;

        /// <summary>
        /// Destroys the <see cref="ThumbnailCache"/> class.
        /// </summary>
        ~ThumbnailCache()
        {
        }

        /// <summary>
        /// Gets the thumbnail dictionary.
        /// </summary>
        /// <value>The thumbnail dictionary.</value>
        static Dictionary<string, object> Thumbnails
        {
            get
            {
                // The dictionary is created on first use and again after Clear sets it to null;
                // this check has no lock.
                if (ThumbnailCache._thumbnails == null)
                {
                    ThumbnailCache._thumbnails = new Dictionary<string, object>();
                }

                return ThumbnailCache._thumbnails;
            }
        }

        /// <summary>
        /// Returns the thumbnail for the specified file name or <c>null</c> if its not in the cache.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>The thumbnail or <c>null</c> if its not in the cache.</returns>
        public static BitmapImage GetThumbnail(string fileName)
        {
            // A null file name throws from the dictionary rather than returning null.
            if (Thumbnails.ContainsKey(fileName) == false)
            {
                return null;
            }

            return Thumbnails[fileName] as BitmapImage;
        }

        /// <summary>
        /// Adds a thumbnail to the cache.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="bmp">The BMP.</param>
        /// <param name="replaceExisting">if set to <c>true</c> [replace existing].</param>
        public static void AddThumbnail(string fileName, BitmapImage bmp, bool replaceExisting)
        {
            // Without replaceExisting the first thumbnail stored for a name is kept and later ones
            // are dropped.
            if (replaceExisting == false &&
                Thumbnails.ContainsKey(fileName))
            {
                return;
            }

            Thumbnails[fileName] = bmp;
        }

        /// <summary>
        /// Clears the <see cref="ThumbnailCache"/>.
        /// </summary>
        public static void Clear()
        {
            if (_thumbnails != null)
            {
                _thumbnails.Clear();
                // The field is set to null after clearing, so the next use builds a new empty
                // dictionary.
                _thumbnails = null;
            }
        }
    }
}
