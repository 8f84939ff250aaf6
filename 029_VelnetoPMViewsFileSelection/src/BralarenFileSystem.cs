using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;

namespace Velneto.PM.Views.FileSelection
{
    #region BralarenFileSystem Class
    #region BralarenFileSystem
    public class BralarenFileSystem
    {
        #region Events
        /// <summary>
        /// This event is raised after the value of the 'Folders' property has changed.  The event args CurrentFolder property
        /// holds the current folder at the time this event was raised.
        /// </summary>
        public event EventHandler<FolderChangedEventArgs> FoldersChanged;
        /// <summary>
        /// This event is raised after the value of the 'Files' property has changed.
        /// </summary>
        public event EventHandler<EventArgs> FilesChanged;
        /// <summary>
        /// This event is raised after the value of the 'SelectedFiles' property has changed.
        /// </summary>
        public event EventHandler<EventArgs> SelectedFilesChanged;
        #region class ProgressEventArgs<T>
        public class ProgressEventArgs<T> : EventArgs
        {
            public ProgressEventArgs(int completedCount, int totalCount, T completedObject)
            {
                this.CompletedCount = completedCount;
                this.TotalCount = totalCount;
                this.CompletedObject = completedObject;
            }
            public int CompletedCount
            {
                get;
                private set;
            }
            public int TotalCount
            {
                get;
                private set;
            }
            public T CompletedObject
            {
                get;
                private set;
            }
        }
        #endregion class ProgressEventArgs<T>
        #region class FolderChangedEventArgs
        public class FolderChangedEventArgs : EventArgs
        {
            public FolderChangedEventArgs(DirectoryInfo currentFolder)
            {
                this.CurrentFolder = currentFolder;
            }
            public DirectoryInfo CurrentFolder
            {
                get;
                private set;
            }
        }
        #endregion class FolderChangedEventArgs
        #endregion Events

        #region Fields (private)
        private List<string> _fileExtensions = null;

        /// <summary>
        /// The key is the DirectoryInfo hash code, which is not based on the path. A new
        /// DirectoryInfo for the same folder can therefore be listed again and cached under another
        /// key. Entries are never removed, and Clear does not empty this cache.
        /// </summary>
        private Dictionary<int, List<FileSystemInfo>> _folderCollection = new Dictionary<int, List<FileSystemInfo>>();
        
        private DirectoryInfo _currentFolder = null;

        private List<DirectoryInfo> _rootFolders = new List<DirectoryInfo>();
        private List<DirectoryInfo> _folders = new List<DirectoryInfo>();
        private List<FileInfo> _files = new List<FileInfo>();
        private List<FileInfo> _selectedFiles = new List<FileInfo>();

        private readonly object _syncRoot = new object();
        private int _folderRequest = 0;
        #endregion Fields (private)


        #region Properties

        #region CurrentFolder property
        /// <summary>
        /// Used to change the current folder of this file system
        /// When it is set to a new value, this file system will change its Folders and Files properties to contain only the folders that are
        /// in, and only the files that match this file system's FileExtensions.
        /// </summary>
        private DirectoryInfo CurrentFolder
        {
            get
            {
                return _currentFolder;
            }
            set
            {
                // This is a reference comparison, so setting a different DirectoryInfo for the
                // same folder still reloads it.
                if (_currentFolder == value)
                {
                    return;
                }
                _currentFolder = value;

                // A null folder means the root level. The drive roots are shown and the file list
                // is emptied.
                if (_currentFolder == null)
                {
                    ReplaceFolders(_rootFolders, null);
                    ReplaceFiles(null);
                    return;
                }
                // Folders and files share one cached list and are split by type here.
                int key = AddFoldersAndFiles(_currentFolder);
                // The FoldersChanged and FilesChanged handlers run on the thread-pool thread that
                // set this, so UI handlers have to marshal to the dispatcher.
                ReplaceFolders(_folderCollection[key].FindAll(x => x is DirectoryInfo).Select(fo => fo as DirectoryInfo).ToList(), _currentFolder);
                ReplaceFiles(_folderCollection[key].FindAll(x => x is FileInfo).Select(fi => fi as FileInfo).ToList());
            }
        }
        #endregion CurrentFolder property

        #region Folders property
        /// <summary>
        /// Contains the folders from the file system that are in the current file system folder
        /// </summary>
        public List<DirectoryInfo> Folders
        {
            get
            {
                return _folders;
            }
        }
        #endregion Folders property

        #region Files property
        /// <summary>
        /// Contains the files in the file system that are in the current folder and that match a file extension that
        /// this file system is configured to include
        /// </summary>
        public List<FileInfo> Files
        {
            get
            {
                return _files;
            }
        }
        #endregion Files property

        #region SelectedFiles property
        /// <summary>
        /// Contains a subset of the files that may be contained in the Files property.
        /// These are the files that are single-clicked by a user.
        /// </summary>
        public List<FileInfo> SelectedFiles
        {
            get
            {
                return _selectedFiles;
            }
        }
        #endregion SelectedFiles property

        #endregion Properties

        #region Methods
        #region AddfileExtensions
        /// <summary>
        /// Adds file extensions to include (e.g., 'png', 'bmp' or '*.jpeg'), leaving out any that start with another given three-letter extension.
        /// </summary>
        public void AddFileExtensions(params string[] extensions)
        {
            if (_fileExtensions == null)
            {
                _fileExtensions = new List<string>();
            }

            List<string> containableExtensions = new List<string>();
            if (extensions != null && 0 < extensions.Length)
            {
                // A single extension is always kept. Duplicates are not removed, and they are also
                // not compared against extensions already added.
                if (extensions.Length == 1)
                {
                    containableExtensions.AddRange(extensions);
                }
                else
                {
                    string wouldBeContainer = null;
                    string wouldBeContained = null;
                    for (int containerIndex = 0; containerIndex < extensions.Length; containerIndex++)
                    {
                        wouldBeContainer = extensions[containerIndex];
                        for (int containedIndex = 0; containedIndex < extensions.Length; containedIndex++)
                        {
                            if (containerIndex != containedIndex)
                            {
                                wouldBeContained = extensions[containedIndex];
                                // StartsWith is culture-sensitive and case-sensitive, and only
                                // contained entries of exactly three characters cause a drop. If
                                // the list has nulls, a null entry in the outer position throws
                                // here.
                                if (wouldBeContainer.StartsWith(wouldBeContained) && wouldBeContained.Length == 3)
                                {
                                    wouldBeContainer = null;
                                    break;
                                }
                            }
                        }
                        if (wouldBeContainer != null)
                        {
                            containableExtensions.Add(wouldBeContainer);
                        }
                    }
                }
            }

            _fileExtensions.AddRange(containableExtensions);
        }
        #endregion AddfileExtensions
        #region BeginAddDrives
        /// <summary>
        /// Retrieves root folders, sub-dirs and files, and raises the FoldersChanged event afterwards if there is no current folder.
        /// Asyncronous - will return before it is done executing.
        /// </summary>
        public void BeginAddDrives(params DriveInfo[] drives)
        {
            // A null or empty array raises ArgumentNullException in both cases.
            if (drives == null || drives.Length < 1)
            {
                throw new ArgumentNullException("drives");
            }

            ThreadPool.QueueUserWorkItem(
                (object notUsed) =>
                {
                    lock (_syncRoot)
                    {
                        // Every root is scanned and cached before the roots become visible. The
                        // FoldersChanged event comes only after that, and only if no folder is
                        // selected yet.
                        var roots = drives.Select(d => d.RootDirectory).ToList();
                        foreach (DirectoryInfo root in roots)
                        {
                            AddFoldersAndFiles(root);
                        }
                        // _rootFolders is shared with Clear without locking.
                        _rootFolders.AddRange(roots);
                        if (CurrentFolder == null)
                        {
                            ReplaceFolders(roots, CurrentFolder);
                        }
                    }
                }
            );
        }
        #endregion BeginAddDrives
        #region BeginSetCurrentFolder
        /// <summary>
        /// Sets the current folder and populates the files for the current folder.
        /// Asyncronous - will return before it is done executing.
        /// </summary>
        public void BeginSetCurrentFolder(DirectoryInfo folder)
        {
            // Each call is queued separately; only the most recent request is applied.
            int request = Interlocked.Increment(ref _folderRequest);
            ThreadPool.QueueUserWorkItem(
                (object notUsed) =>
                {
                    lock (_syncRoot)
                    {
                        if (request != _folderRequest)
                        {
                            return;
                        }
                        CurrentFolder = folder;
                    }
                }
            );
        }
        #endregion BeginSetCurrentFolder

        #region AddSelectedFiles
        /// <summary>
        /// Duplicates are matched by full path and ordinal comparison. The event fires even when
        /// nothing was added, and a null array throws.
        /// </summary>
        public void AddSelectedFiles(params FileInfo[] files)
        {
            FileInfo fi = null;
            foreach (FileInfo file in files)
            {
                fi = _selectedFiles.FirstOrDefault(x => x.FullName.Equals(file.FullName));
                if (fi == null)
                {
                    _selectedFiles.Add(file);
                }
            }
            RaiseSelectedFilesChanged();
        }
        #endregion AddSelectedFiles 
        #region RemoveSelectedFiles
        /// <summary>
        /// The event fires even if none of the files were selected.
        /// </summary>
        public void RemoveSelectedFiles(params FileInfo[] files)
        {
            FileInfo fi = null;
            foreach (FileInfo file in files)
            {
                fi = _selectedFiles.FirstOrDefault(x => x.FullName.Equals(file.FullName));
                if (fi != null)
                {
                    _selectedFiles.Remove(fi);
                }
            }
            RaiseSelectedFilesChanged();
        }
        #endregion RemoveSelectedFiles 

        #region Clear
        /// <summary>
        /// Removes all file extensions to include, all files, folders, and the current folder.
        /// Also raises the FoldersChanged event.  Use this to reset this file system prior to reusing it.
        /// </summary>
        public void Clear()
        {
            // The folder cache is kept, so folders already scanned come back with the file types
            // filtered at that earlier time. Setting _currentFolder directly skips the
            // CurrentFolder setter.
            _fileExtensions = null;
            _rootFolders.Clear();
            _currentFolder = null;
            ReplaceFolders(null, null);
            ReplaceFiles(null);
            _selectedFiles.Clear();
            RaiseSelectedFilesChanged();
        }
        #endregion Clear

        #region AddFoldersAndFiles (private)
        /// <summary>
        /// Retrieves folders, sub-dirs, and files in this file system.
        /// These are not returned until the Folders and Files properties are changed and events raised by this file system.
        /// </summary>
        private int AddFoldersAndFiles(DirectoryInfo folder)
        {
            // Returns the cache key, and scans only on a cache miss. Later extension changes do
            // not affect folders that are already cached.
            int key = folder.GetHashCode();
            if (_folderCollection.ContainsKey(key))
            {
                return key;
            }
            List<FileSystemInfo> folderItems = null;
            try
            {
                folderItems = folder.GetDirectories().Select(x => (FileSystemInfo)x).ToList();
            }
            catch
            {
                // Cannot access the subdirectories for the folder for some reason - no big deal
                folderItems = new List<FileSystemInfo>();
            }
            if (folderItems != null)
            {
                // Subfolders always come before files in the cached list.
                _folderCollection[key] = folderItems;
            }
            // With no extensions configured, every file is listed.
            if (_fileExtensions == null || _fileExtensions.Count < 1)
            {
                FileSystemInfo[] allFiles = null;
                try
                {
                    allFiles = folder.GetFiles();
                }
                catch
                {
                    allFiles = new FileSystemInfo[] { };
                }
                if (allFiles != null)
                {
                    _folderCollection[key].AddRange(allFiles);
                }
                return key;
            }

            string pattern = "";
            foreach (string ext in _fileExtensions)
            {
                if (ext != null && 1 <= ext.Length)
                {
                    FileSystemInfo[] typeFiles = null;
                    try
                    {
                        // Leading dots and asterisks are removed, so "png", ".png" and "*.png" all
                        // become "*.png". On Windows, a three-letter pattern like "*.jpg" also
                        // matches ".jpeg" files through the short-name match. That is the reason
                        // longer extensions that start with a listed three-letter one are dropped.
                        pattern = "*." + ext.TrimStart(new char[] { '.', '*' });
                        typeFiles = folder.GetFiles(pattern, SearchOption.TopDirectoryOnly);
                    }
                    catch
                    {
                        // Cannot access the files in the current folder for some reason - no big deal
                    }
                    if (typeFiles != null)
                    {
                        // A file matching two patterns is added twice.
                        _folderCollection[key].AddRange(typeFiles);
                    }
                }
            }
            return key;
        }
        #endregion AddFoldersAndFiles (private)

        #region RaiseFoldersChanged (private)
        /// <summary>
        /// invokes the method or methods registered to this file systems FoldersChanged event, if any are registered
        /// </summary>
        private void RaiseFoldersChanged(DirectoryInfo currentfolder)
        {
            if (FoldersChanged == null)
            {
                return;
            }
            // Each handler is invoked separately, and its exceptions are swallowed, so one failing
            // subscriber does not stop the others.
            foreach (Delegate handler in FoldersChanged.GetInvocationList())
            {
                EventHandler<FolderChangedEventArgs> changer = handler as EventHandler<FolderChangedEventArgs>;
                try
                {
                    changer.Invoke(this, new FolderChangedEventArgs(currentfolder));
                }
                catch
                {
                }
            }
        }
        #endregion RaiseFoldersChanged (private)
        #region RaiseFilesChanged (private)
        /// <summary>
        /// invokes the method or methods registered to this file systems FilesChanged event, if any are registered
        /// </summary>
        private void RaiseFilesChanged()
        {
            if (FilesChanged == null)
            {
                return;
            }
            foreach (Delegate handler in FilesChanged.GetInvocationList())
            {
                EventHandler<EventArgs> changer = handler as EventHandler<EventArgs>;
                try
                {
                    changer.Invoke(this, new EventArgs());
                }
                catch
                {
                }
            }
        }
        #endregion RaiseFilesChanged (private)
        #region RaiseSelectedFilesChanged (private)
        /// <summary>
        /// invokes the method or methods registered to this file systems SelectedFilesChanged event, if any are registered
        /// </summary>
        private void RaiseSelectedFilesChanged()
        {
            if (SelectedFilesChanged == null)
            {
                return;
            }
            foreach (Delegate handler in SelectedFilesChanged.GetInvocationList())
            {
                EventHandler<EventArgs> changer = handler as EventHandler<EventArgs>;
                try
                {
                    changer.Invoke(this, new EventArgs());
                }
                catch
                {
                }
            }
        }
        #endregion RaiseSelectedFilesChanged (private)
        #endregion Methods

        #region ReplaceFolders, ReplaceFiles
        /// <summary>
        /// The same list instance is cleared and refilled, so anyone holding Folders sees it change
        /// in place, even from another thread.
        /// </summary>
        private void ReplaceFolders(List<DirectoryInfo> folders, DirectoryInfo currentfolder)
        {
            this._folders.Clear();
            if (folders != null && 0 < folders.Count)
            {
                _folders.AddRange(folders);
            }
            this.RaiseFoldersChanged(currentfolder);
        }
        private void ReplaceFiles(List<FileInfo> files)
        {
            this._files.Clear();
            if (files != null && 0 < files.Count)
            {
                _files.AddRange(files);
            }
            this.RaiseFilesChanged();
        }
        #endregion ReplaceFolders, ReplaceFiles
    }
    #endregion BralarenFileSystem
    #endregion BralarenFileSystem Class
}
