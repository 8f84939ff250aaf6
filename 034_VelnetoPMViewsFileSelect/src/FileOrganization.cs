namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// How a searcher's files are grouped: by folder on a drive, or by album of a photo service.
    /// </summary>
    public enum FileOrganization
    {
        Directory,
        Album
    }

    /// <summary>
    /// A picture's turn as the EXIF orientation gives it; the same values as WPF's Rotation, so
    /// the file model loads without WPF.
    /// </summary>
    public enum Rotation
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3
    }
}
