using System;

namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>A product's input: the edited image it is made from.</summary>
    [Serializable]
    public class ProductEdits
    {
        public ProductEdits(ImageEdits source)
        {
            Source = source;
        }

        public ImageEdits Source { get; private set; }
    }
}
