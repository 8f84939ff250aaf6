namespace Velneto.RetailPlatform.BusinessObjects.CCLCOMDefs
{
    /// <summary>The paper surface of a print product, as the product tables store it (an int).</summary>
    public enum MediaSurface
    {
        SurfaceNotPresent,
        LowGloss,
        UltraGloss,
        Matte,
        MatteB1_3R,
        MatteB2_5R,
        MatteB3_4R,
        LUSTER_ARCHIVA,
        SemiGloss,
        SemiGlossBorderless,
        Silk,
        MatteBorderless,
        Metallic
    }
}
