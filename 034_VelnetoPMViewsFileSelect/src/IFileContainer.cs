/*
 * Describes a group of files: ID, display text, thumbnail, plus a settable file count and searched
 * flag.
 */
namespace Velneto.PM.Views.FileSelect
{
    public interface IFileContainer
    {
        object Data { get; }
        
        long ID { get; }
        int FileCount { set; get; }
        string DisplayText { get; }
        string ThumbnailFileName { get; set; }
        bool IsSearched { set; get; }
    }
}
