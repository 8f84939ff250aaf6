using System.ComponentModel;

namespace Velneto.PM.Views.FileSelect
{
    // IFileSearcher and IFileSelector are only used by FileSelectView and its subviews. They were
    // created to make searching and selecting files in P.M. testable.
    public interface IFileSearcher : IModelLifecycle, INotifyPropertyChanged, ICollectionChanged
    {
        /// <summary>
        /// Whatever the searcher is looking through; the searcher sets what it finds.
        /// </summary>
        object Data { get; set; }
        
        bool IsSearching { get; }

        int HighResolutionCopyProgress { get; }

        FileOrganization FilesOrganizedBy { get; }

        /// <summary>
        /// Asks for the files of the chosen container.
        /// </summary>
        void FileContainerSelected(IFileContainer fileContainer);
        void StopGettingFiles();
    }
}
