using System.Windows.Media.Imaging;
using Velneto.PM.Views.FileSelect.Tasks;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// A single picture that can be shown as a thumbnail and copied at full size for printing.
    /// </summary>
    public interface IFile
    {
        object Data { get; }

        long ID { get; }
        // These values are to sort the files. As of now only Album and event files are sorted for lastPrints/recentPrints
        // These values correspond to DateTime.Ticks broken into a lo and hi part because the webservice does not pass
        // datetimes in their native form
        long SortDate { get; }
        long SortFileContainerID { get; }
        
        int FileContainerIndex { get; }
        string DisplayText { get; }
        string ThumbnailFileName { get; }
        string HighResolutionFileName { get; }
        Rotation ThumbnailRotation { get; }
        // this is used externally to indicate that we are downloading a file
        int HighResolutionCopyProgress { get; }
        /// <summary>
        /// Returns the download as a queued task so progress can be watched; CopyHighResolutionFile
        /// is the blocking form.
        /// </summary>
        ITask CopyHighResolutionFileAsync();
        void CopyHighResolutionFile();
    }
}
