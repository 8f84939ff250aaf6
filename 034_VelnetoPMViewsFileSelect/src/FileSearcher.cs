/*
 * Base class for file searchers that collects file containers and files into lock-guarded lists
 * and reports high-resolution copy progress from a task queue. Data must be set before Init
 * creates the lists. The Queue property lazily obtains the queue and subscribes to its add and
 * complete events, where priority-100 tasks drive the progress counters. Deactivate drops this
 * searcher's own tasks at priorities 30, 40 and 41, unsubscribes, and clears everything, so Data
 * must be set and Init called again before the searcher is reused. Containers and files are
 * deduplicated by ID through the class's own equality comparers.
 */
using Velneto.PM.Views.FileSelect.Tasks;
using Velneto.RetailPlatform.Logging;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace Velneto.PM.Views.FileSelect
{
    public class FileSearcher : PropertyChangeNotifier, IFileSearcher, IEqualityComparer<IFileContainer>, IEqualityComparer<IFile>
    {
        // private fields
        private bool _isSearching;
        /// <summary>
        /// Starts at -1 and Init resets it to -1, so listeners can tell that no copy progress has
        /// been computed yet.
        /// </summary>
        private int _highResolutionCopyProgress = -1;
        /// <summary>
        /// Three separate locks: one for the file list, one for the container list, and one for the
        /// high-res added and completed counters.
        /// </summary>
        private object _filesSynchronizer = new object();
        private object _fileContainersSynchronizer = new object();
        private object _queueSynchronizer = new object();

        private ILoggingHelper _log;
        private string _tempDirectory;
        private TaskQueue _queue;

        // protected fields
        protected bool _isSearched;
        protected List<IFile> _files;
        protected List<IFileContainer> _fileContainers;
        protected int _highResCopyAddedCount;
        protected int _highResCopyCompletedCount;

        // load/ activate
        public virtual void Init()
        {
            // Deactivate sets Data to null, so it must be set again before each re-initialization.
            if (Data == null)
            {
                throw new InvalidOperationException("Must set the Data property before initializing.");
            }

            _isSearched = false;

            // AddFile, AddFileContainer and GetFileContainers dereference these lists, so they
            // need Init first and cannot run after Deactivate has nulled the lists.
            _files = new List<IFile>();
            _fileContainers = new List<IFileContainer>();

            _highResCopyAddedCount = 0;
            _highResCopyCompletedCount = 0;

            _isSearching = false;
            _highResolutionCopyProgress = -1;

        }
        public virtual void Activate()
        {
        }

        // deactivate/delete
        public virtual void Deactivate()
        {
            if (_queue != null)
            {
                // With ignorePriorities null, a task is removed only if it belongs to this
                // searcher and its priority is 30, 40 or 41. Active tasks among them are marked
                // canceled.
                _queue.ChangeCollection(tasks =>
                {
                    RemoveFileSearcherTasks(tasks, this, new int[] { 30, 40, 41 }, null);
                });                
                // The handlers are detached before the reference is dropped, so the queue stops
                // calling back into this instance. A later Queue access fetches the queue and
                // subscribes again.
                _queue.TaskAdded -= TaskQueue_TaskAdded;
                _queue.TaskCompleted -= TaskQueue_TaskCompleted;
                _queue = null;
            }
            if (_files != null)
            {
                _files.Clear();
                _files = null;
            }
            if (_fileContainers != null)
            {
                _fileContainers.Clear();
                _fileContainers = null;
            }

            _isSearching = false;
            Data = null;
        }
        public virtual void Delete()
        {
            Deactivate();
        }

        // properties
        public object Data { get; set; }
        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                if (_isSearching == value)
                {
                    return;
                }
                _isSearching = value;
                RaisePropertyChanged("IsSearching");
            }
        }
        public int HighResolutionCopyProgress
        {
            get { return _highResolutionCopyProgress; }
            set
            {
                if (_highResolutionCopyProgress == value)
                {
                    return;
                }
                _highResolutionCopyProgress = value;
                RaisePropertyChanged("HighResolutionCopyProgress");
            }
        }
        public virtual FileOrganization FilesOrganizedBy
        {
            get { throw new NotImplementedException("Derived class must implement this property."); }
        }

        // public methods
        public virtual void FileContainerSelected(IFileContainer fileContainer)
        {
        }
        public virtual void StopGettingFiles()
        {
            // Uses the ignore list instead of a match list: any of this searcher's tasks with a
            // positive priority other than 100, 101 or 50 is removed. For example, priority 40 is
            // removed and priority 100 is kept.
            Queue.ChangeCollection(tasks =>
            {
                Log.LogDebug("StopGettingFiles - removing tasks except high res done and file searching done.");
                RemoveFileSearcherTasks(tasks, this, matchPriorities: null, ignorePriorities: new int[] { 100, 101, 50 });
            });
        }

        // protected properties
        protected virtual string LoggingSource { get { return "FileSelect.FileSearcher"; } }
        protected ILoggingHelper Log
        {
            get
            {
                // Created on first use, so an override of LoggingSource decides the source name
                // used for every later log call.
                if (_log == null)
                {
                    _log = new LoggingHelper(LoggingSource);
                }
                return _log;
            }
        }
        protected TaskQueue Queue
        {
            get
            {
                if (_queue == null)
                {
                    _queue = TaskQueue.GetTaskQueue();

                    // A log is assigned only if the queue has none, so a log already set on the
                    // queue is kept.
                    if (_queue.Log == null)
                    {
                        _queue.Log = Log;
                    }

                    // Removing before adding leaves exactly one subscription per handler, even if
                    // the handlers were still attached.
                    _queue.TaskAdded -= TaskQueue_TaskAdded;
                    _queue.TaskAdded += TaskQueue_TaskAdded;
                    _queue.TaskCompleted -= TaskQueue_TaskCompleted;
                    _queue.TaskCompleted += TaskQueue_TaskCompleted;
                }
                return _queue;
            }
        }
        protected virtual void TaskQueue_TaskAdded(object sender, TaskQueue.TaskEventArgs e)
        {
            if (e.Task.Priority == 100)
            {
                lock (_queueSynchronizer)
                {
                    _highResCopyAddedCount++;
                    Log.LogDebug("TaskQueue_TaskAdded - high res copy task added. added count: {0}, completed count: {1}", _highResCopyAddedCount, _highResCopyCompletedCount);
                    // The percentage is completed over added, rounded. For example, 1 completed of
                    // 4 added gives 25, and 0 completed gives 0.
                    int progress = (int)Math.Round((((double)_highResCopyCompletedCount / (double)_highResCopyAddedCount) * 100));
                    // Keeps 100 for a finished batch only. For example, 199 of 200 is 99.5, which
                    // Math.Round turns into 100, so it is clamped to 99.
                    progress = (progress == 100 && _highResCopyCompletedCount < _highResCopyAddedCount) ? 99 : progress;
                    HighResolutionCopyProgress = progress;
                }
            }
        }
        protected virtual void TaskQueue_TaskCompleted(object sender, TaskQueue.TaskEventArgs e)
        {
            if (e.Task.Priority == 100)
            {
                lock (_queueSynchronizer)
                {
                    // A completion with no counted adds is ignored, such as a task added before
                    // subscription or after the counters were reset. This keeps the counters from
                    // going out of step.
                    if (_highResCopyAddedCount < 1)
                    {
                        return;
                    }
                    _highResCopyCompletedCount++;
                    Log.LogDebug("TaskQueue_TaskCompleted - high res copy task completed. added count: {0}, completed count: {1}", _highResCopyAddedCount, _highResCopyCompletedCount);
                    int progress = (int)Math.Round((((double)_highResCopyCompletedCount / (double)_highResCopyAddedCount) * 100));
                    progress = (progress == 100 && _highResCopyCompletedCount < _highResCopyAddedCount) ? 99 : progress;
                    HighResolutionCopyProgress = progress;
                    Log.LogDebug("TaskQueue_TaskCompleted - HighResolutionCopyProgress: {0}", HighResolutionCopyProgress);
                    // Once a batch finishes, both counters restart at zero so the next batch is
                    // measured on its own. HighResolutionCopyProgress stays at 100 until the next
                    // add recomputes it.
                    if (_highResCopyAddedCount == _highResCopyCompletedCount)
                    {
                        _highResCopyAddedCount = 0;
                        _highResCopyCompletedCount = 0;
                    }
                }
            }
        }

        // protected methods
        protected void AddFileContainer(IFileContainer container)
        {
            // The change notification is raised after the lock is released, so handlers never run
            // while the container lock is held.
            bool raiseAdd = false;
            lock (_fileContainersSynchronizer)
            {
                // Passing this as the comparer makes duplicates a matter of equal IDs, not object
                // identity.
                if (!_fileContainers.Contains(container, this))  // avoid multi-thread timing race by adding this here
                {
                    _fileContainers.Add(container);
                    raiseAdd = true;
                }
            }
            if (raiseAdd)
            {
                RaisePropertyCollectionChanged("FileContainers", NotifyCollectionChangedAction.Add, container);
            }
        }
        protected void AddFile(IFile file)
        {
            bool raiseAdd = false;
            lock (_filesSynchronizer)
            {
                if (!_files.Contains(file, this))  // avoid multi-thread timing race by adding this here
                {
                    _files.Add(file);
                    raiseAdd = true;
                }
                else
                {
                    // The logged "file count" is the file's container index plus one.
                    Log.LogErr("AddFile - file already exists, it will not be added." + Environment.NewLine +
                        "file count: '{0}'" + Environment.NewLine + "thumbnail file: '{1}'", file.FileContainerIndex + 1, file.ThumbnailFileName);
                }
            }
            if (raiseAdd)
            {
                RaisePropertyCollectionChanged("Files", NotifyCollectionChangedAction.Add, file);
            }
        }
        /// <summary>
        /// The base implementation only marks the container as searched. Overrides decide how files
        /// are found for the given index.
        /// </summary>
        protected virtual void SearchForFiles(IFileContainer fileContainer, int index)
        {
            fileContainer.IsSearched = true;
        }
        protected IEnumerable<IFileContainer> GetFileContainers()
        {
            // Copies the list under the lock, so callers can enumerate the result while other
            // threads keep adding containers.
            var fileContainers = new IFileContainer[] { };
            lock (_fileContainersSynchronizer)
            {
                fileContainers = new IFileContainer[_fileContainers.Count];
                _fileContainers.CopyTo(fileContainers);
            }
            return fileContainers.ToList();
        }
        protected void RemoveFileSearcherTasks(List<ITask> tasks, object owner, IEnumerable<int> matchPriorities, IEnumerable<int> ignorePriorities)
        {
            // Iterates over a copy because tasks is modified inside the loop. A null owner matches
            // tasks of every owner.
            var tasksArray = new ITask[tasks.Count];
            tasks.CopyTo(tasksArray);
            var priority = -1;
            var remove = false;
            foreach (var task in tasksArray)
            {
                if (owner == null || task.Owner == owner)
                {
                    priority = task.Priority;
                    // The match list overrides the ignore list. With both lists null, nothing is
                    // removed.
                    remove = ignorePriorities != null && !ignorePriorities.Contains(priority);  // if not in the ignore list it's not ignored
                    remove = matchPriorities != null && matchPriorities.Contains(priority) ? true : remove;  // but, if it's on the match list it's a match
                    remove = remove && 0 < priority;  // never allowed to remove priority overrides
                    if (remove)
                    {
                        // Only an Active task becomes Canceled. Tasks with any other status keep
                        // their status and are still removed.
                        task.Status = task.Status == TaskStatus.Active ? TaskStatus.Canceled : task.Status;
                        tasks.Remove(task);
                    }
                }
            }
        }

        // public static methods
        public static string CreateFileName(string prefix, long uniquifier, string containerId, string photoId, string fileExtension)
        {
            // The hash starts at 1 and accumulates over both IDs, so the same container and photo
            // IDs always yield the same name.
            long nameHash = 1;
            var validLength = 15;
            var builder = new StringBuilder(containerId);
            // IDs shorter than 15 characters are left-padded with '=' to length 15. Longer IDs are
            // used in full.
            while (builder.Length < validLength)
            {
                builder.Insert(0, '=');
            }
            int c;
            double n;
            for (int i = 0; i < builder.Length; i++)
            {
                c = builder[i];
                n = builder[i + 1 < builder.Length ? i + 1 : 0];
                // Each character is multiplied by floor(pi * 100 * next character), and the last
                // character pairs with the first. For example, '=' (61) followed by '=' gives
                // floor(19163.7) = 19163, which adds 61 * 19163 = 1,168,943.
                nameHash += c * (int)Math.Floor((Math.PI * n * 100));
            }
            builder = new StringBuilder(photoId);
            while (builder.Length < validLength)
            {
                builder.Insert(0, '=');
            }
            for (int i = 0; i < builder.Length; i++)
            {
                c = builder[i];
                n = builder[i + 1 < builder.Length ? i + 1 : 0];
                nameHash += c * (int)Math.Floor((Math.PI * n * 100));
            }
            // The hash is zero-padded to 20 digits and the uniquifier to 10, e.g. prefix "thumb",
            // uniquifier 42 and extension "jpg" give "thumb_<20 digits>_0000000042.jpg".
            return string.Format("{0}_{1}_{2}.{3}", prefix, nameHash.ToString("D20"), uniquifier.ToString("D10"), fileExtension);
        }

        // public properties
        public virtual string TempDirectory
        {
            protected get { return _tempDirectory; }
            set
            {
                _tempDirectory = value;
                // A null or whitespace value is still stored, but no directory is created for it.
                // Otherwise the directory is created if it does not exist.
                if (string.IsNullOrWhiteSpace(_tempDirectory))
                {
                    return;
                }
                if (!Directory.Exists(_tempDirectory))
                {
                    Directory.CreateDirectory(_tempDirectory);
                }
            }
        }
        #region IEqualityComparer IFileContainer and IFile implementations

        // IFileContainer interface
        public bool Equals(IFileContainer x, IFileContainer y)
        {
            // Two items are equal when their IDs are equal. The hash below casts the same ID, so
            // equal items always hash alike.
            return x.ID == y.ID;
        }
        public int GetHashCode(IFileContainer obj)
        {
            return (int)obj.ID;
        }

        // IFile interface
        public bool Equals(IFile x, IFile y)
        {
            return x.ID == y.ID;
        }
        public int GetHashCode(IFile obj)
        {
            return (int)obj.ID;
        }

        #endregion
    }
}
