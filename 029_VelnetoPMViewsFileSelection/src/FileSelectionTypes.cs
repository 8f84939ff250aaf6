namespace Velneto.PM.Views.FileSelection
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;

    /// <summary>A file a provider offers: equal to another when the IDs are equal.</summary>
    public interface IFile : INotifyPropertyChanged, IEquatable<IFile>
    {
        string Name { get; }
        string ID { get; }
        string OwnerID { get; }
        /// <summary>
        /// HighResolutionDownloadStatus is the status kept with this file name.
        /// </summary>
        string HighResolutionFileName { get; set; }
        DownloadStatus HighResolutionDownloadStatus { get; set; }
        object Thumbnail { get; }
        bool IsSelected { get; set; }
    }

    /// <summary>A folder or album.</summary>
    public interface IFileContainer
    {
        string Name { get; }
        string ID { get; }
        IFileContainer Parent { get; }
    }

    /// <summary>
    /// NotDownloaded is the default (0), so a status that was never set reads as NotDownloaded.
    /// </summary>
    public enum DownloadStatus
    {
        NotDownloaded,
        Downloaded,
        Error
    }

    /// <summary>Runs a method on the host's UI thread.</summary>
    public delegate void MainThreadInvoker(Delegate method, params object[] args);

    /// <summary>What the file selector asks of a file provider.</summary>
    public interface IFileProvider
    {
        /// <summary>
        /// Has the same shape as INotifyPropertyChanged.PropertyChanged, but IFileProvider does not
        /// inherit that interface.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
        event Action<IFileContainer> EndSetSelectedFileContainer;
        event Action<IFile> FileReady;
        ObservableCollection<IFile> SelectedFiles { get; }
        List<string> SelectedFilesNames { get; }
        string[] FileExtensions { get; set; }
        void Stop(bool includeHighResolutionDownloads);
        IFileContainer GetFileContainers(string locationStackRoot, object data);
        void SelectAll();
        void RemoveAllSelected();
        void BeginSetSelectedFileContainer(IFileContainer fileContainer);
    }

    /// <summary>
    /// Adds a GetFileContainers overload that takes typed data; the base one takes it as object.
    /// </summary>
    public interface IFileProvider<T> : IFileProvider
    {
        IFileContainer GetFileContainers(string locationStackRoot, T data);
    }

    /// <summary>A folder shown as a button: its name or a given label.</summary>
    public class FileSystemInfoWrapper
    {
        /// <summary>
        /// A null info gives empty text instead of throwing, and FileSystemObject is then null.
        /// </summary>
        public FileSystemInfoWrapper(FileSystemInfo fileSystemObject)
            : this(fileSystemObject, fileSystemObject == null ? string.Empty : fileSystemObject.Name)
        {
        }

        public FileSystemInfoWrapper(FileSystemInfo fileSystemObject, string text)
        {
            FileSystemObject = fileSystemObject;
            Text = text;
        }

        public FileSystemInfo FileSystemObject { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// Returns the label, which differs from the folder's own name when the two-argument
        /// constructor is given other text.
        /// </summary>
        public string Name { get { return Text; } }
    }
}
