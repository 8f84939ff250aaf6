/*
 * Base class for file providers that run all browsing and selection work as tasks on one
 * TaskQueue. Opening the root (GetFileContainers) or another container
 * (BeginSetSelectedFileContainer) first stops earlier work, then queues three tasks: one loads
 * child containers, one rebuilds the location stack and one lists files. The file-listing task
 * hooks each file's IsSelected change to AddSelectedFile or RemoveSelectedFile, which queue
 * further tasks that update SelectedFiles through OnMainThread. Derived classes supply the root
 * container, child containers, file listing and logging source, and T is the provider data stored
 * by GetFileContainers. Several public methods block their caller until a queued task signals an
 * AutoResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Velneto.PM.Views.FileSelection.Tasks;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.FileSelection
{
    public abstract class FileProviderBase<T> : IFileProvider<T>
    {
        #region Fields (16)

        #region Protected Fields (7)

        /// <summary>
        /// Priorities both order tasks in the queue and tag them by kind: Stop,
        /// CancelHighResDownloads and AddSelectedFile find tasks by these values, so a task's
        /// priority decides whether those calls cancel or match it.
        /// </summary>
        protected const int _TASK_PRIORITY_CHANGE_TASKQUEUE_TASKS = 1;
        protected const int _TASK_PRIORITY_STOP_TASKS = 5;
        protected const int _TASK_PRIORITY_CLEAR_THUMBNAIL_REQUESTS = 40;
        protected const int _TASK_PRIORITY_SELECT_FILE = 49;
        protected const int _TASK_PRIORITY_UPDATE_SELECTED_FILES = 50;
        protected const int _TASK_PRIORITY_GET_FILE_CONTAINERS = 60;
        protected const int _TASK_PRIORITY_GET_THUMBNAIL = 70;
        /// <summary>
        /// Stop(false) spares tasks at 50, 99 and 100, so pending selection updates and
        /// high-resolution work outlive a change of container.
        /// </summary>
        protected const int _TASK_PRIORITY_WAIT_ADDITIONAL_HIGH_RES_TASKS = 99;
        protected const int _TASK_PRIORITY_HIGH_RESOLUTION_DOWNLOAD = 100;

        #endregion Protected Fields

        #region Private Fields (9)

        private ILoggingHelper _log;
        /// <summary>
        /// A new list is made each time the Add Files task runs; SelectAll reads it when its task
        /// runs and does nothing while it is still null.
        /// </summary>
        private List<IFile> _files;
        private ObservableCollection<IFile> _selectedFiles;
        private List<string> _locationStack;
        /// <summary>
        /// Set by GetFileContainers and used as the first entry of every location stack.
        /// </summary>
        private string _locationStackRoot;

        /// <summary>
        /// Created lazily by the Tasks property, so code reading the field directly sees null until
        /// Tasks has been read once.
        /// </summary>
        protected TaskQueue _tasks;
        /// <summary>
        /// Set by GetFileContainers before the root container is requested, so GetRootFileContainer
        /// and the tasks queued afterwards see the new data.
        /// </summary>
        protected T _providerData;

        public event Action<IFileContainer> EndSetSelectedFileContainer;
        public event Action<IFile> FileReady;
        public event Action<string, int, int> HighResolutionDownloadProgress;
        public event PropertyChangedEventHandler PropertyChanged;

        private List<IFileContainer> _fileContainers = new List<IFileContainer>();

        /// <summary>
        /// Increased by one on each RaiseNextHighResolutionDownloadProgress call and reported as
        /// the current step; this class never resets it.
        /// </summary>
        protected int _highResDownloadProgress;

        #endregion Private Fields

        #endregion Fields

        #region Protected Properties (2)

        protected abstract string LoggingSource { get; }
        /// <summary>
        /// Created on first use from LoggingSource, so the derived class must be able to answer
        /// LoggingSource by the first log call.
        /// </summary>
        protected ILoggingHelper Log
        {
            get
            {
                if (_log == null)
                {
                    _log = new LoggingHelper(LoggingSource);
                }
                return _log;
            }
        }
        /// <summary>
        /// The first read creates the queue and hands it the same logger, so queue messages go to
        /// this provider's source.
        /// </summary>
        protected TaskQueue Tasks
        {
            get
            {
                if (_tasks == null)
                {
                    _tasks = new TaskQueue();
                    _tasks.Log = Log;
                }
                return _tasks;
            }
        }

        #endregion Protected Properties

        #region Public Properties (6)

        /// <summary>
        /// Read by CleanUp, which deletes the files directly inside this directory.
        /// </summary>
        public string TempDirectory { protected get; set; }

        /// <summary>
        /// A selectable collection of file containers (for example, directories).
        /// </summary>
        public List<IFileContainer> FileContainers
        {
            get
            {
                return _fileContainers;
            }
            // Raises a change only when a different list is assigned; changing the current list in
            // place raises nothing.
            protected set
            {
                if (_fileContainers != value)
                {
                    _fileContainers = value;
                    RaisePropertyChanged("FileContainers");
                }
            }
        }
        /// <summary>
        /// The files that have been marked as selected for download.
        /// </summary>
        public ObservableCollection<IFile> SelectedFiles
        {
            // The first read creates the collection and raises a change for it.
            get
            {
                if (_selectedFiles == null)
                {
                    _selectedFiles = new ObservableCollection<IFile>();
                    RaisePropertyChanged("SelectedFiles");
                }
                return _selectedFiles;
            }
            protected set
            {
                if (_selectedFiles != value)
                {
                    _selectedFiles = value;
                    RaisePropertyChanged("SelectedFiles");
                }
            }
        }
        /// <summary>
        /// The name of the high resolution file for each selected file.
        /// </summary>
        public virtual List<string> SelectedFilesNames
        {
            // Reads SelectedFiles inside a priority-50 task, the same priority as the add and
            // remove tasks, then blocks for up to 10 seconds. Files with a blank high-resolution
            // name are skipped, so three selected files with one blank name give two names. On
            // timeout the empty list is returned, and a later run of the task assigns only the
            // captured variable, not the returned list.
            get
            {
                List<string> names = new List<string>();
                AutoResetEvent wait = new AutoResetEvent(false);
                ITask task = new Task(new Action<ITask>(t =>
                {
                    Log.LogDebug("get_SelectedFilesNames:task - enter.");
                    names = SelectedFiles.Where(f => !string.IsNullOrWhiteSpace(f.HighResolutionFileName)).Select(f => f.HighResolutionFileName).ToList();
                    wait.Set();
                    Log.LogDebug("get_SelectedFilesNames:task - exit.");
                }), _TASK_PRIORITY_UPDATE_SELECTED_FILES)
                {
                    Name = "Get Selected File Names"
                };
                Tasks.AddTask(task);
                if (!wait.WaitOne(10000))
                {
                    Log.LogWarn("get_SelectedFilesNames - timed out waiting for the task to complete.");
                }
                return names;
            }
        }
        /// <summary>
        /// An hierarchical list from the root file container to the selected file container.
        /// Each item shows the name of the file container.
        /// </summary>
        public List<string> LocationStack
        {
            // The getter creates an empty list without raising a change; the setter raises only
            // for a new reference, and CreateLocationStack always returns a new list, so each
            // container change raises it.
            get
            {
                if (_locationStack == null)
                {
                    _locationStack = new List<string>();
                }
                return _locationStack;
            }
            set
            {
                if (_locationStack != value)
                {
                    _locationStack = value;
                    RaisePropertyChanged("LocationStack");
                }
            }
        }
        public string[] FileExtensions { get; set; }
        /// <summary>
        /// Runs a file action on the main thread; the add, remove and remove-all paths throw
        /// InvalidOperationException when it is null.
        /// </summary>
        public MainThreadInvoker OnMainThread { private get; set; }

        #endregion Public Properties

        #region Protected Methods (11)

        protected void RaisePropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName, null);
        }

        /// <summary>
        /// With data, subscribers get FileProviderPropertyChangedEventArgs carrying it, which is
        /// how the add task passes the added file. Each subscriber is called on its own and its
        /// exceptions are swallowed, so one failing handler does not stop the rest.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName, object data)
        {
            if (PropertyChanged == null)
            {
                return;
            }
            Delegate[] subscribers = PropertyChanged.GetInvocationList();
            foreach (PropertyChangedEventHandler subscriber in subscribers)
            {
                try
                {
                    subscriber(this, data == null ? new PropertyChangedEventArgs(propertyName) : new FileProviderPropertyChangedEventArgs(propertyName, data));
                }
                catch
                {
                }
            }
        }

        protected abstract IFileContainer GetRootFileContainer();

        protected abstract List<IFileContainer> GetFileContainers(object data);

        /// <summary>
        /// Queues three priority-60 tasks in one AddTasks call, each holding the container as its
        /// state: the first clears the thumbnail cache and replaces FileContainers, the second
        /// rebuilds LocationStack from _locationStackRoot, and the third lists the files into a new
        /// _files list.
        /// </summary>
        private void DoSetSelectedFileContainer(IFileContainer fileContainer)
        {
            ITask<IFileContainer> getFileContainers = new Task<IFileContainer>(new Action<ITask>(t =>
            {
                ThumbnailCache.Clear();
                FileContainers = GetFileContainers(((ITask<IFileContainer>)t).TaskState);
                Thread.Sleep(_TASK_PRIORITY_HIGH_RESOLUTION_DOWNLOAD);
            }), _TASK_PRIORITY_GET_FILE_CONTAINERS, fileContainer)
            {
                Name = "Get File Containers"
            };
            ITask<IFileContainer> createLocationStack = new Task<IFileContainer>(new Action<ITask>(t =>
            {
                LocationStack = CreateLocationStack(_locationStackRoot, LocationStack, ((ITask<IFileContainer>)t).TaskState);
            }), _TASK_PRIORITY_GET_FILE_CONTAINERS, fileContainer)
            {
                Name = "Create Location Stack"
            };
            ITask<IFileContainer> addFiles = new Task<IFileContainer>(new Action<ITask>(t =>
            {
                _files = new List<IFile>();
                // Each file gets its IsSelected handler before FileReady is raised, so by the time
                // FileReady subscribers see a file, its selection changes already lead to
                // AddSelectedFile or RemoveSelectedFile.
                AddFiles(t, ((ITask<IFileContainer>)t).TaskState, _files, new Action<IFile>(file =>
                    {
                        file.PropertyChanged += new PropertyChangedEventHandler((sender, e) =>
                        {
                            if (e.PropertyName.Equals("IsSelected"))
                            {
                                if (file.IsSelected)
                                {
                                    AddSelectedFile(file);
                                }
                                else
                                {
                                    RemoveSelectedFile(file);
                                }
                            }
                        });
                        RaiseFileReady(file);
                    }));
            }), _TASK_PRIORITY_GET_FILE_CONTAINERS, fileContainer)
            {
                Name = "Add Files"
            };
            Tasks.AddTasks(new ITask[] { getFileContainers, createLocationStack, addFiles });
        }

        /// <summary>
        /// Each subscriber is started with BeginInvoke and ended in its callback, so the caller
        /// does not wait for handlers; failures to start one are swallowed.
        /// </summary>
        protected void RaiseEndSetSelectedFileContainer(IFileContainer fileContainer)
        {
            if (EndSetSelectedFileContainer == null)
            {
                return;
            }
            Delegate[] subscribers = EndSetSelectedFileContainer.GetInvocationList();
            foreach (Action<IFileContainer> subscriber in subscribers)
            {
                try
                {
                    subscriber.BeginInvoke(fileContainer, result => ((Action<IFileContainer>)result.AsyncState).EndInvoke(result), subscriber);
                }
                catch
                {
                }
            }
        }

        protected abstract void AddFiles(ITask parent, IFileContainer fileContainer, List<IFile> files, Action<IFile> fileReadyCallback);

        /// <summary>
        /// Calls subscribers one by one on the current thread, swallowing their exceptions.
        /// </summary>
        protected void RaiseFileReady(IFile file)
        {
            if (FileReady == null)
            {
                return;
            }
            Delegate[] subscribers = FileReady.GetInvocationList();
            foreach (Action<IFile> subscriber in subscribers)
            {
                try
                {
                    subscriber(file);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The count goes up even with no subscribers; the total is the SelectedFiles count at call
        /// time. For example, the third call with five files selected reports (message, 3, 5).
        /// </summary>
        protected void RaiseNextHighResolutionDownloadProgress(string message)
        {
            _highResDownloadProgress++;
            if (HighResolutionDownloadProgress == null)
            {
                return;
            }
            Delegate[] subscribers = HighResolutionDownloadProgress.GetInvocationList();
            foreach (Action<string, int, int> subscriber in subscribers)
            {
                try
                {
                    subscriber(message, _highResDownloadProgress, SelectedFiles.Count());
                }
                catch
                {
                }
            }
        }

        protected virtual void OnFileSelected(IFile file)
        {
        }

        /// <summary>
        /// Only sets IsSelected to true; the file then reaches SelectedFiles through the handler
        /// added in the Add Files task, which calls AddSelectedFile and, now that the file is
        /// selected, queues an add task.
        /// </summary>
        protected virtual ITask CreateTaskSelectFile(ITask parent, IFile file)
        {
            ITask selectFile = new Task<IFile>(new Action<ITask>(arg =>
            {
                Log.LogDebug("CreateTaskSelectFile:selectFile - enter task.");

                ITask<IFile> t = arg as ITask<IFile>;
                t.TaskState.IsSelected = true;

                Log.LogDebug("CreateTaskSelectFile:selectFile - exit task.");
            }), _TASK_PRIORITY_SELECT_FILE, file)
            {
                Name = "Select File"
            };
            if (parent != null)
            {
                selectFile.Parent = parent;
            }
            return selectFile;
        }

        /// <summary>
        /// The OnMainThread check runs when the task is built, so a missing delegate throws to the
        /// caller rather than inside the queue. When the task runs, OnFileSelected runs on the
        /// queue thread, then the main thread adds the file and raises SelectedFiles with the file
        /// as data.
        /// </summary>
        protected virtual ITask CreateTaskAddToSelectedFiles(ITask parent, IFile file)
        {
            if (OnMainThread == null)
            {
                throw new InvalidOperationException("The OnMainThread property has not been set with a delegate.");
            }
            ITask addToSelectedFiles = new Task<IFile>(new Action<ITask>(arg =>
            {
                Log.LogDebug("CreateTaskAddToSelectedFiles:addToSelectedFiles - enter task.");

                ITask<IFile> t = arg as ITask<IFile>;
                OnFileSelected(t.TaskState);
                OnMainThread(new Action<IFile>(f =>
                {
                    SelectedFiles.Add(f);
                    RaisePropertyChanged("SelectedFiles", f);
                }), t.TaskState);

                Log.LogDebug("CreateTaskAddToSelectedFiles:addToSelectedFiles - exit task.");
            })
            , _TASK_PRIORITY_UPDATE_SELECTED_FILES, file)
            {
                Name = "Add To Selected Files"
            };
            if (parent != null)
            {
                addToSelectedFiles.Parent = parent;
            }
            return addToSelectedFiles;
        }

        protected virtual void OnSelectedFileRemoved(IFile file)
        {
        }

        /// <summary>
        /// The main-thread step checks Contains first, so removing a file that is not selected
        /// changes nothing and raises no event.
        /// </summary>
        protected virtual ITask CreateTaskRemoveSelectedFile(ITask parent, IFile file)
        {
            if (OnMainThread == null)
            {
                throw new InvalidOperationException("CreateTaskRemoveSelectedFile() - the OnMainThread property has not been set with a delegate.");
            }
            ITask removeSelectedFile = new Task<IFile>(new Action<ITask>(arg =>
            {
                Log.LogDebug("CreateTaskRemoveSelectedFile:task - enter task.");

                ITask<IFile> t = arg as ITask<IFile>;
                OnSelectedFileRemoved(file);

                OnMainThread(new Action<IFile>(f =>
                {
                    if (SelectedFiles.Contains(f))
                    {
                        SelectedFiles.Remove(f);
                        RaisePropertyChanged("SelectedFiles");
                    }
                }), t.TaskState);

                Log.LogDebug("CreateTaskRemoveSelectedFile:task - exit task.");
            })
            , _TASK_PRIORITY_UPDATE_SELECTED_FILES, file)
            {
                Name = "Remove Selected File"
            };
            return removeSelectedFile;
        }

        /// <summary>
        /// Walks from the current container up through its parents, adding every name except the
        /// topmost container's, whose Parent is null, then adds the root label and reverses. With
        /// containers R &gt; A &gt; B, current B and root label "Home", the loop adds B and A,
        /// skips R, then gives Home, A, B. A null current container yields just the root label.
        /// </summary>
        protected virtual List<string> CreateLocationStack(string locationStackRoot, List<string> existingLocationStack, IFileContainer currentContainer)
        {
            List<string> stack = new List<string>();
            for (IFileContainer container = currentContainer; container != null; container = container.Parent)
            {
                if (container.Parent != null)
                {
                    stack.Add(container.Name);
                }
            }
            stack.Add(locationStackRoot);
            stack.Reverse();
            return stack;
        }

        #endregion Protected Methods

        #region Public Methods (24)

        /// <summary>
        /// Runs on a thread-pool thread so the caller is not held up by Stop, which can wait up to
        /// 10 seconds; Stop(false) cancels earlier browsing tasks before the new container's tasks
        /// are queued.
        /// </summary>
        public virtual void BeginSetSelectedFileContainer(IFileContainer fileContainer)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback((notUsed) =>
            {
                Log.LogDebug("BeginSetSelectedFileContainer - enter.");
                Stop(false);
                DoSetSelectedFileContainer(fileContainer);
                Log.LogDebug("BeginSetSelectedFileContainer - exit.");
            }));
        }

        /// <summary>
        /// Has two paths. A file already marked selected, as when the IsSelected handler calls
        /// this, gets an add task unless one is pending. An unselected file gets a Select File task
        /// instead, which sets IsSelected and comes back here through the handler.
        /// </summary>
        public virtual void AddSelectedFile(IFile file)
        {
            // don't add the file if an add task for it is already pending
            if (file.IsSelected)
            {
                bool exists = false;
                Tasks.ChangeCollection(new Action<List<ITask>>(tasks =>
                {
                    // Takes the latest-sequence priority-50 task whose state is this file; the
                    // type check leaves out Remove All Selected, which shares the priority. If
                    // that task is a removal, a new add is queued so the file ends up selected.
                    ITask last = tasks.Where(t => t.Priority == _TASK_PRIORITY_UPDATE_SELECTED_FILES && t is ITask<IFile> && ((ITask<IFile>)t).TaskState == file).OrderBy(t => t.Sequence).LastOrDefault();
                    exists = last != null && last.Name != "Remove Selected File";
                }));
                if (!exists)
                {
                    Tasks.AddTask(CreateTaskAddToSelectedFiles(null, file));
                }
            }
            else
            {
                Tasks.AddTask(CreateTaskSelectFile(null, file));
            }
        }

        /// <summary>
        /// Queues the removal without checking; the task itself skips files not in SelectedFiles.
        /// </summary>
        public virtual void RemoveSelectedFile(IFile file)
        {
            Tasks.AddTask(CreateTaskRemoveSelectedFile(null, file));
        }

        /// <summary>
        /// Reads _files when the queued task runs rather than at call time, then queues one Select
        /// File task per file in a single AddTasks call.
        /// </summary>
        public void SelectAll()
        {
            ITask selectAll = new Task(new Action<ITask>(arg =>
            {
                if (_files == null)
                {
                    return;
                }
                List<ITask> tasks = new List<ITask>();
                foreach (IFile file in _files)
                {
                    tasks.Add(CreateTaskSelectFile(null, file));
                }
                Tasks.AddTasks(tasks);
            }), _TASK_PRIORITY_SELECT_FILE)
            {
                Name = "Select All"
            };
            Tasks.AddTask(selectAll);
        }

        /// <summary>
        /// Setting IsSelected to false reaches RemoveSelectedFile through each file's handler,
        /// which only queues a task, so this loop does not itself change SelectedFiles; the
        /// OnMainThread check is made up front because those removal tasks require it.
        /// </summary>
        public void RemoveAllSelected()
        {
            if (OnMainThread == null)
            {
                throw new InvalidOperationException("RemoveAllSelected() - the OnMainThread property has not been set with a delegate.");
            }
            ITask task = new Task(new Action<ITask>(arg =>
            {
                Log.LogDebug("RemoveAllSelected:task - enter task.");

                foreach (IFile f in SelectedFiles)
                {
                    f.IsSelected = false;
                }

                Log.LogDebug("RemoveAllSelected:task - exit task.");
            }), _TASK_PRIORITY_UPDATE_SELECTED_FILES)
            {
                Name = "Remove All Selected"
            };
            Tasks.AddTask(task);
        }

        /// <summary>
        /// Casts the data to T, so data of another type throws InvalidCastException.
        /// </summary>
        public IFileContainer GetFileContainers(string locationStackRoot, object data)
        {
            return GetFileContainers(locationStackRoot, (T)data);
        }

        /// <summary>
        /// Stops earlier work first, then stores the data and root label before
        /// GetRootFileContainer so it and the queued tasks see the new values. The root is returned
        /// at once while its contents load in queued tasks.
        /// </summary>
        public IFileContainer GetFileContainers(string locationStackRoot, T data)
        {
            Stop(false);
            _providerData = data;
            _locationStackRoot = locationStackRoot;
            IFileContainer rootFileContainer = GetRootFileContainer();
            DoSetSelectedFileContainer(rootFileContainer);
            return rootFileContainer;
        }

        /// <summary>
        /// Queues a priority-100 task that signals the event, then blocks with no timeout. The
        /// status handler also signals once the task reaches Canceled or a later status, so
        /// cancelling through CancelHighResDownloads or Stop(true) releases the caller. A stack
        /// trace is logged at Debug level or finer.
        /// </summary>
        public virtual void WaitForHighResDownloads()
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine("WaitForHighResDownloads - enter.");
            if (Log.LogLevel >= (int)LoggingLevel.Debug)
            {
                StackTrace stackTrace = new StackTrace(true);
                message.Append(stackTrace.ToString());
            }
            Log.LogInfo(message.ToString());
            AutoResetEvent wait = new AutoResetEvent(false);
            ITask<AutoResetEvent> newtask = new Task<AutoResetEvent>(new Action<ITask>(arg =>
            {
                Log.LogInfo("WaitForHighResDownloads:task - enter task.");
                ((ITask<AutoResetEvent>)arg).TaskState.Set();
                Log.LogInfo("WaitForHighResDownloads:task - exit task.");
            }), _TASK_PRIORITY_HIGH_RESOLUTION_DOWNLOAD, wait);
            newtask.TaskStatusChanged += new Action<ITask>(argTask =>
            {
                if (argTask.Status >= TaskStatus.Canceled)
                {
                    ((ITask<AutoResetEvent>)argTask).TaskState.Set();
                }
            });
            newtask.Name = "Wait For High Res Downloads";
            Tasks.AddTask(newtask);
            wait.WaitOne();
            Log.LogInfo("WaitForHighResDownloads - exit.");
        }

        /// <summary>
        /// Queued at priority 1 and returns at once. When it runs, every pending priority-100 task
        /// is removed and marked Canceled, which also releases a blocked WaitForHighResDownloads.
        /// Matches are collected first because the list cannot change while it is being enumerated.
        /// </summary>
        public virtual void CancelHighResDownloads()
        {
            Log.LogDebug("CancelHighResDownloads - enter.");
            ITask task = new Task(new Action<ITask>(arg =>
            {
                Log.LogDebug("CancelHighResDownloads:task - enter task.");

                Tasks.ChangeCollection(new Action<List<ITask>>(tasks =>
                {
                    List<ITask> list = new List<ITask>();
                    foreach (ITask t in tasks)
                    {
                        if (t.Priority == _TASK_PRIORITY_HIGH_RESOLUTION_DOWNLOAD)
                        {
                            list.Add(t);
                        }
                    }
                    foreach (ITask t in list)
                    {
                        tasks.Remove(t);
                        t.Status = TaskStatus.Canceled;
                    }
                }));

                Log.LogDebug("CancelHighResDownloads:task - exit task.");
            }), _TASK_PRIORITY_CHANGE_TASKQUEUE_TASKS)
            {
                Name = "Cancel High Res Downloads"
            };
            Tasks.AddTask(task);
            Log.LogDebug("CancelHighResDownloads - exit.");
        }

        /// <summary>
        /// Cancels only tasks queued before the stop task, judged by Sequence; with
        /// includeHighResolutionDownloads false, tasks at 50, 99 and 100 survive. The caller blocks
        /// up to 10 seconds, and the thumbnail cache is cleared whether or not the wait timed out.
        /// </summary>
        public virtual void Stop(bool includeHighResolutionDownloads)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Stop(includeHighResolutionDownloads={0}) - enter.", includeHighResolutionDownloads);
            if (Log.LogLevel == (int)LoggingLevel.Debug)
            {
                StackTrace stackTrace = new StackTrace(true);
                message.Append(Environment.NewLine);
                message.Append(stackTrace.ToString());
            }
            Log.LogDebug(message.ToString());
            AutoResetEvent wait = new AutoResetEvent(false);
            ITask<AutoResetEvent> task = new Task<AutoResetEvent>(new Action<ITask>(t =>
            {
                Tasks.ChangeCollection(new Action<List<ITask>>(tasks =>
                {
                    Log.LogDebug("Stop(includeHighResolutionDownloads={0}):task - enter task.", includeHighResolutionDownloads);

                    List<ITask> list = new List<ITask>();
                    foreach (ITask item in tasks)
                    {
                        if (item.Sequence < t.Sequence)
                        {
                            if (includeHighResolutionDownloads || (item.Priority != _TASK_PRIORITY_UPDATE_SELECTED_FILES && item.Priority != _TASK_PRIORITY_HIGH_RESOLUTION_DOWNLOAD && item.Priority != _TASK_PRIORITY_WAIT_ADDITIONAL_HIGH_RES_TASKS))
                            {
                                list.Add(item);
                            }
                        }
                    }
                    foreach (ITask item in list)
                    {
                        item.Status = TaskStatus.Canceled;
                        tasks.Remove(item);
                    }

                    Log.LogDebug("Stop:task - removed/canceled {1} tasks.{2}Pending tasks:{2}{3}", includeHighResolutionDownloads, list.Count, Environment.NewLine, Tasks.ToString());
                }));

                ((ITask<AutoResetEvent>)t).TaskState.Set();

                Log.LogDebug("Stop:task - exit task.", includeHighResolutionDownloads);
            }), _TASK_PRIORITY_STOP_TASKS, wait)
            {
                Name = "FileProviderBase.Stop()"
            };
            Tasks.AddTask(task);
            if (!wait.WaitOne(10000))
            {
                Log.LogWarn("Stop - timed out waiting for the stop task to complete.");
            }
            ThumbnailCache.Clear();
            Log.LogDebug("Stop - exit.", includeHighResolutionDownloads);
        }

        /// <summary>
        /// Replaces both collections, which raises their change events, then deletes the files
        /// directly in TempDirectory. An IOException, taken as the file being in use, makes the
        /// result false; other exceptions are ignored and leave it true. A missing or null
        /// directory skips deletion and returns true.
        /// </summary>
        public virtual bool CleanUp()
        {
            FileContainers = new List<IFileContainer>();
            SelectedFiles = new ObservableCollection<IFile>();

            bool cleanupWasSuccessful = true;
            if (Directory.Exists(TempDirectory))
            {
                string[] tmpFiles = Directory.GetFiles(TempDirectory);
                foreach (string file in tmpFiles)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (IOException)
                    {
                        // The file is in use.
                        cleanupWasSuccessful = false;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return cleanupWasSuccessful;
        }

        /// <summary>
        /// Queues a priority-5 task that stops the queue and returns without waiting for it.
        /// </summary>
        public virtual void Exit()
        {
            Log.LogInfo("Exit - enter.");
            ITask stopTasks = new Task(new Action<ITask>(t =>
            {
                Log.LogInfo("Exit:task - enter.");
                Tasks.Stop();
                Log.LogInfo("Exit:task - exit.");
            }), _TASK_PRIORITY_STOP_TASKS)
            {
                Name = "Exit"
            };
            Tasks.AddTask(stopTasks);
            Log.LogInfo("Exit - exit.");
        }

        #endregion Public Methods
    }
}
