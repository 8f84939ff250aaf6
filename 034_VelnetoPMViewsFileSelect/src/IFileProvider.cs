using System.ComponentModel;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// Reports overall full-size download state through property change notifications.
    /// </summary>
    public interface IFileProvider : INotifyPropertyChanged
    {
        bool IsDownloadingHighResolutionFiles { get; }
        int HighResolutionCopyProgress { get; }
        // allows a client to stop querying us for files and to stop downloading
        void StopGettingFiles();
    }
}
