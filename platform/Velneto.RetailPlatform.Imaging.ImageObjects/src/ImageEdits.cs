using System;

namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>The edits made to one image, over the source the image comes from.</summary>
    [Serializable]
    public class ImageEdits
    {
        public ImageEdits(object source)
        {
            Source = source;
        }

        public object Source { get; private set; }
    }

    /// <summary>An image source read from a file.</summary>
    [Serializable]
    public class FileImageSource
    {
        public FileImageSource(string originalFileName)
        {
            OriginalFileName = originalFileName;
        }

        public string OriginalFileName { get; private set; }
    }
}
