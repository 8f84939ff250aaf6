namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>
    /// How a scale is applied to an image placed in a layer. ClippedToFullSize scales the image
    /// so that it fills the layer and clips what lies outside it.
    /// </summary>
    public enum ScaleApplicationMode
    {
        ClippedToFullSize
    }
}
