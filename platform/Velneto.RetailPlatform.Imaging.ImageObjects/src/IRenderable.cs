using System.Drawing;
using Velneto.RetailPlatform.Imaging.Common;
using Velneto.RetailPlatform.Imaging.Transforms;

namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>Something that can be drawn as an image.</summary>
    public interface IRenderable
    {
        /// <summary>The image, scaled so that its longer side is at most maxSize pixels.</summary>
        Image GetImage(uint maxSize);

        /// <summary>True when GetChain gives the transforms that draw this object.</summary>
        bool SuppliesChain { get; }

        ITransform GetChain(string colorSpace, ImageSize res, string editExclusions);
    }
}
