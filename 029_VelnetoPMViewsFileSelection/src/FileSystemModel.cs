/*
 * Supplies folders and files from the local file system to FileProviderBase, starting from a
 * DriveInfo. Browsing a folder turns each subdirectory into a FileContainer whose ID is its full
 * path and whose Parent is the listed folder. Loading a folder's files runs as a chain of queued
 * tasks. One task per extension fills a shared FileInfo list, and a sort task orders that list by
 * full path. When the sort finishes, it queues one task per file; each builds the view item and
 * reports it through the callback, and the task for the last file raises the end-of-fill
 * notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velneto.PM.Views.FileSelection.Tasks;

namespace Velneto.PM.Views.FileSelection
{
    public class FileSystemModel : FileProviderBase<DriveInfo>, IComparer<FileInfo>
    {
        #region Private
        #region Methods
        /// <summary>
        /// Builds but does not queue a task that appends every file in dir matching the extension
        /// to the shared fileInfos list; the caller sets the task's Parent and queues it.
        /// </summary>
        private ITask CreateTaskAddFiles(DirectoryInfo dir, string fileExtension, List<FileInfo> fileInfos)
        {
            Task<List<FileInfo>> addFileInfoTask = new Task<List<FileInfo>>(t =>
                {
                    #region Enter
                    // if the task has been canceled, stop doing this because the user has
                    // likely navigated to a different directory.
                    if (t.Status != TaskStatus.Active)
                        return;
                    #endregion

                    // The extension works with or without a leading dot: "pdf" and ".pdf" both
                    // give the pattern "*.pdf".
                    IEnumerable<FileInfo> fileInfosForExtension = dir.EnumerateFiles("*." + fileExtension.TrimStart(new char[] { '.' }));
                    
                    foreach (FileInfo fileInfo in fileInfosForExtension)
                    {
                        // Every extension task appends to this same list, which the sort task
                        // reads later.
                        fileInfos.Add(fileInfo);
                    }
                }, 70, fileInfos);
            addFileInfoTask.Name = string.Format("Get {0} Files", fileExtension);

            return addFileInfoTask;
        }
        #endregion Methods
        #region Properties
        protected override string LoggingSource
        {
            get
            {
                return "FileSelectorControl.FileSystemModel";
            }
        }
        #endregion Properties
        #endregion Private
        #region Public
        #region Methods
        /// <summary>
        /// Without a DriveInfo, this logs an error and returns a container whose name, ID and
        /// parent are all null. Otherwise the root directory's name and full path form a parentless
        /// root container.
        /// </summary>
        protected override IFileContainer GetRootFileContainer()
        {
            if (_providerData == null)
            {
                Log.LogErr("GetRootFileContainer - the provider data (DriveInfo) is null. No file system information was provided.");
                return new FileContainer(null, null, null);
            }
            else
                return new FileContainer(_providerData.RootDirectory.Name, _providerData.RootDirectory.FullName, null);
        }

        /// <summary>
        /// Accepts an existing container, a DriveInfo or a path string, and lists only the
        /// immediate subdirectories. For a drive or a path, a new parentless container is made to
        /// serve as the children's Parent.
        /// </summary>
        protected override List<IFileContainer> GetFileContainers(object data)
        {
            IFileContainer currentFileContainer = null;
            DirectoryInfo dirInfo = null;
            if (data is IFileContainer)
            {
                currentFileContainer = (IFileContainer)data;
                // A container's ID is the full directory path, so the folder can be opened again
                // from it directly.
                dirInfo = new DirectoryInfo(currentFileContainer.ID);
            }
            else if (data is DriveInfo)
            {
                dirInfo = ((DriveInfo)data).RootDirectory;
                currentFileContainer = new FileContainer(dirInfo.Name, dirInfo.FullName, null);
            }
            else if (data is string)
            {
                dirInfo = new DirectoryInfo(data as string);
                currentFileContainer = new FileContainer(dirInfo.Name, dirInfo.FullName, null);
            }
            IEnumerable<DirectoryInfo> directoryInfos = dirInfo.EnumerateDirectories();
            List<IFileContainer> fileContainerList = new List<IFileContainer>();
            foreach (DirectoryInfo di in directoryInfos)
            {
                // Each child keeps the current container as its Parent, and CreateLocationStack
                // later walks that chain upward.
                fileContainerList.Add(new FileContainer(di.Name, di.FullName, currentFileContainer));
            }
            return fileContainerList;
        }

        /// <summary>
        /// Only queues work: the method returns once the extension tasks and the sort task are
        /// added, and files arrive later from the per-file tasks.
        /// </summary>
        protected override void AddFiles(ITask parent, IFileContainer fileContainer, List<IFile> files, Action<IFile> fileReadyCallback)
        {
            #region Enter
            Log.LogDebug("AddFiles - enter.");
            #endregion

            DirectoryInfo dir = new DirectoryInfo(fileContainer.ID);
            List<FileInfo> fileInfos = new List<FileInfo>();

            List<ITask> addTasks = new List<ITask>();
            // Add a task to get all the file names for each file extension.
            foreach (string fileExtension in FileExtensions)
            {
                ITask addFilesTask = CreateTaskAddFiles(dir, fileExtension, fileInfos);
                addFilesTask.Parent = parent;
                addTasks.Add(addFilesTask);
            }

            // Add a task to sort all the file names.
            Task<List<FileInfo>> sortTask = new Task<List<FileInfo>>(t =>
                {
                    #region Enter
                    Log.LogDebug("AddFiles:sortTask - task enter.");
                    #endregion

                    ((ITask<List<FileInfo>>)t).TaskState.Sort(this);

                    #region Exit
                    Log.LogDebug("AddFiles:sortTask - task exit.");
                    #endregion
                }, 70, fileInfos);
            // The sort has to see the list after all extension tasks have filled it, so it is
            // added last in the same batch; Sort(this) orders the list through Compare below.
            sortTask.Name = "Sort File Names";
            sortTask.Parent = parent;
            // The handler runs on every status change of the sort task but acts only on Completed
            // or TimedOut. Only at that point does it build one task per file from the sorted
            // list.
            sortTask.TaskStatusChanged += st =>
                    {
                        #region Enter
                        if (st.Status != TaskStatus.Completed && st.Status != TaskStatus.TimedOut)
                            return;
                        Log.LogDebug("AddFiles:sortTask.TaskEnded - event enter.");
                        #endregion

                        // Get the last file info and save it.
                        FileInfo lastFileInfo = null;
                        // The final entry is remembered so its per-file task can raise the end
                        // notification. For an empty folder this stays null, and no per-file task
                        // is queued.
                        if (0 < ((ITask<List<FileInfo>>)st).TaskState.Count)
                            lastFileInfo = ((ITask<List<FileInfo>>)st).TaskState[((ITask<List<FileInfo>>)st).TaskState.Count - 1];
                        
                        // Create tasks to get a thumbnail for each file name.
                        List<ITask> getThumbnailTasks = new List<ITask>();
                        foreach (FileInfo fileInfo in ((ITask<List<FileInfo>>)st).TaskState)
                        {
                            Task<FileInfo> getThumbnailTask = new Task<FileInfo>(t =>
                                {
                                    #region Enter
                                    Log.LogDebug("AddFiles:getThumbnailTask - task enter.");
                                    #endregion

                                    // A task that is no longer Active builds no view item at all.
                                    if (t.Status != TaskStatus.Active)
                                    {
                                        #region Exit - Task Canceled
                                        Log.LogDebug("AddFiles:getThumbnailTask - TASK CANCELED task exit.");
                                        #endregion
                                        return;
                                    }

                                    ITask<FileInfo> task = t as ITask<FileInfo>;

                                    #region Build ViewItem
                                    // Create an object that holds on to everything we need to show on screen.
                                    IFile file = new File<string>(
                                                                    task.TaskState.Name,
                                                                    task.TaskState.FullName,
                                                                    fileContainer.ID,
                                                                    task.TaskState.FullName
                                                                 );
                                    // The high-resolution source is the local file itself, so it
                                    // is marked Downloaded with no fetch.
                                    file.HighResolutionFileName = task.TaskState.FullName;
                                    file.HighResolutionDownloadStatus = DownloadStatus.Downloaded;
                                    // Files already in SelectedFiles show as selected again when a
                                    // folder is reopened.
                                    file.IsSelected = SelectedFiles.Contains(file);
                                    files.Add(file);
                                    #endregion Build ViewItem

                                    #region Callback For File Ready
                                    // The status is checked again here: a task canceled while its
                                    // item was being built has already added the item to files but
                                    // skips the callback.
                                    if (t.Status == TaskStatus.Active && fileReadyCallback != null)
                                        fileReadyCallback.Invoke(file);
                                    #endregion Callback For File Ready
                                    
                                    #region Tell GUI Done
                                    // If this is the last item in the list...
                                    if (task.TaskState.Equals(lastFileInfo))
                                        // Tell the world we have finished filling in the container.
                                        RaiseEndSetSelectedFileContainer(fileContainer);
                                    #endregion Tell GUI Done

                                    #region Exit
                                    Log.LogDebug("AddFiles:getThumbnailTask - task exit.");
                                    #endregion
                                }, 70, fileInfo);
                            getThumbnailTask.Name = "Get Thumbnail";
                            // Each per-file task takes the sort task, not the caller's parent
                            // task, as its Parent.
                            getThumbnailTask.Parent = st;
                            getThumbnailTasks.Add(getThumbnailTask);
                        }

                        // Add the tasks for getting thumbnails.
                        Tasks.AddTasks(getThumbnailTasks);

                        #region Exit
                        Log.LogDebug("AddFiles:sortTask.TaskEnded - event exit.");
                        #endregion
                    };
            sortTask.Parent = parent;
            addTasks.Add(sortTask);

            // Add the tasks that get the file names
            Tasks.AddTasks(addTasks);

            #region Exit
            Log.LogDebug("AddFiles - exit.");
            #endregion
        }

        /// <summary>
        /// Builds the breadcrumb from the root to the current folder. It collects names while
        /// walking up the Parent links, skips the parentless root (whose name is replaced by
        /// locationStackRoot), then reverses the list. Example: the chain C:\ → Docs → Work with
        /// root label "Computer" first collects [Work, Docs, Computer] and returns [Computer, Docs,
        /// Work].
        /// </summary>
        protected override List<string> CreateLocationStack(string locationStackRoot, List<string> existingLocationStack, IFileContainer currentContainer)
        {
            List<string> locationStack = new List<string>();
            IFileContainer fc = currentContainer;
            while (fc != null)
            {
                if(fc.Parent != null)
                locationStack.Add(fc.Name);
                fc = fc.Parent;
            }
            locationStack.Add(locationStackRoot);
            locationStack.Reverse();
            return locationStack;
        }
        #endregion Methods
        #region IComparer
        /// <summary>
        /// Orders files by full path using culture-sensitive string.Compare; files in one folder
        /// therefore sort by name.
        /// </summary>
        public int Compare(FileInfo x, FileInfo y)
        {
            return string.Compare(x.FullName, y.FullName);
        }
        #endregion IComparer

        #endregion Public
    }
}
