namespace Velneto.RetailPlatform.Imaging.Transforms
{
    /// <summary>How a render keeps the processing edits it applies for archiving; None keeps none.</summary>
    public enum ArchivableProcessEditsMode
    {
        None
    }

    /// <summary>What a render reports about the archivable processing edits it applied.</summary>
    public class ArchivableProcessEditsImageInfo
    {
    }
}
