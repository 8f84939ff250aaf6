namespace Velneto.RetailPlatform.Imaging.Transforms
{
    /// <summary>One step of an image's render chain.</summary>
    public interface ITransform
    {
    }
}
