using System.Drawing;

namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>Something that can be drawn as an image.</summary>
    public interface IRenderable
    {
        /// <summary>The image, scaled so that its longer side is at most maxSize pixels.</summary>
        Image GetImage(uint maxSize);
    }
}
