/*
 * Connects a file searcher to five thumbnail panels: containers, dates, all files, selected files,
 * and files of the selected container. Init subscribes to the searcher's events, then starts it.
 * Each arriving file is given one cached thumbnail, matched by file ID, and that thumbnail is
 * shared by every panel. Container and date panels get it at once; the all-files panel and the
 * container's files panel get it later through the WPF dispatcher. The handlers use the panel
 * fields directly, so the panel properties must have been read before items arrive. Call order is
 * Init, then Activate/Deactivate, and Delete last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.Views.FileSelect.Tasks;

namespace Velneto.PM.Views.FileSelect
{
    public class FileSelectorModel : ModelBase
    {
        #region Instance Variables

        /// <summary>
        /// Tab identifiers with distinct values 1 to 5; SelectedTab treats two tabs with the same
        /// Tab.ID as one selection, so IDs given to tabs must not collide.
        /// </summary>
        public const int TabIDSortByFileContainer = 1;
        public const int TabIDSortByFileDate = 2;
        public const int TabIDAllFiles = 3;
        public const int TabIDSelectedFiles = 4;
        public const int TabIDFiles = 5;

        #endregion Instance Variables

        #region Fields

        /// <summary>
        /// _isInitialized lets Init run only once until Delete resets it; queued dispatcher
        /// callbacks read _isActivated when they run and drop their work once it is false.
        /// </summary>
        bool _isInitialized = false;
        bool _isActivated = false;
        bool _isSearching = false;

        /// <summary>
        /// Created on first use by the Log property and then reused.
        /// </summary>
        ILoggingHelper _log;

        /// <summary>
        /// Set by the constructor and nulled by Delete; Init and Activate throw
        /// InvalidOperationException while it is null.
        /// </summary>
        protected IFileSearcher _fileSearcher = null;

        /// <summary>
        /// _fileContainersSelectedTab remembers the tab that was showing when a container was
        /// opened, so that tab can be restored when the container is unselected.
        /// </summary>
        protected Tab _selectedTab = null;
        protected Tab _fileContainersSelectedTab = null;

        /// <summary>
        /// While non-null, arriving files are also offered to the files panel, filtered by this
        /// thumbnail's IFileContainer ID.
        /// </summary>
        protected Thumbnail _selectedFileContainerThumbnail = null;

        protected int _filesSelectedCount = 0;

        /// <summary>
        /// One thumbnail per file ID, created in Init and cleared in Delete; every entry's
        /// DataContext must be an IFile because GetThumbnail casts it.
        /// </summary>
        protected List<ThumbnailOfFile> _fileThumbnails = null;

        /// <summary>
        /// Backing fields for the panel properties, which create them on first read; Delete nulls
        /// them so the next read builds an empty panel.
        /// </summary>
        ThumbnailContainerFileContainers _fileContainersThumbails = null;
        ThumbnailContainerFileDates _fileDatesThumbnails = null;
        ThumbnailContainerFiles _allFilesThumbnails = null;
        ThumbnailContainerSelectedFiles _selectedFilesThumbnails = null;
        ThumbnailContainerFiles _filesThumbnails = null;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The searcher may be null here; the failure shows up only when Init or Activate is
        /// called.
        /// </summary>
        public FileSelectorModel(IFileSearcher searcher)
        {
            _fileSearcher = searcher;
        }

        #endregion Constructors

        #region Properties

        protected ILoggingHelper Log
        {
            get { return _log = (_log != null) ? _log : new LoggingHelper("FileSelect.FileSelectorModel"); }
        }

        #endregion Properties

        #region Search Delegate event handlers

        /// <summary>
        /// Scans the cache linearly for a thumbnail whose file has the same ID; on a miss it
        /// creates one and caches it. For example, file ID 7 arriving twice returns the same
        /// thumbnail both times, and the cache grows by one. Init must have run, or the cache is
        /// null.
        /// </summary>
        protected virtual ThumbnailOfFile GetThumbnail(IFile file)
        {
            ThumbnailOfFile thumbnail = _fileThumbnails.FirstOrDefault(t => ((IFile)t.DataContext).ID == file.ID);
            if (thumbnail != null)
            {
                return thumbnail;
            }

            thumbnail = ThumbnailOfFile.Create(file);
            _fileThumbnails.Add(thumbnail);
            return thumbnail;
        }

        /// <summary>
        /// Runs for each item in the searcher's "Files" collection event. The container and date
        /// panels are updated on the calling thread. The files panel is updated at Render priority
        /// and the all-files panel at ApplicationIdle priority, so the visible filtered list fills
        /// before the full list does.
        /// </summary>
        protected virtual void FileArrived(IFile file)
        {
            IGlobalLogEvent logger = GlobalEventLogger.GlobalLogger;
            ThumbnailOfFile thumbnail = GetThumbnail(file);

            // Reached only when the virtual GetThumbnail or ThumbnailOfFile.Create yields null.
            // Two warnings are logged, a stack trace and then the file's names and copy progress,
            // and no panel is updated.
            if (thumbnail == null)
            {
                System.Diagnostics.StackTrace stackTrace =
                    new System.Diagnostics.StackTrace(0, true);
                logger.LogEvent("FileSelect.FileSelectorModel",
                    EventSeverity.Warning,
                    0,
                    "FileArrived - file's Thumbnail's is null." +
                    Environment.NewLine +
                    stackTrace.ToString());

                StringBuilder sb = new StringBuilder("FileArrived");

                if (file != null)
                {
                    sb.AppendLine("file thumbnail name: '" +
                        (file.ThumbnailFileName != null ? file.ThumbnailFileName :
                        "NULL") +
                        "'");
                    sb.AppendLine("file name: '" +
                        (file.HighResolutionFileName != null ? file.HighResolutionFileName :
                        "NULL") +
                        "'");
                    sb.AppendLine("file copy progress: " + file.HighResolutionCopyProgress);
                }
                else
                {
                    sb.AppendLine("File is null.");
                }
                logger.LogEvent("FileSelect.FileSelectorModel",
                    EventSeverity.Warning,
                    0,
                    sb.ToString());

                return;
            }

            // The thumbnail is pushed to these two panels synchronously; it does not wait for the
            // dispatcher.
            _fileContainersThumbails.ItemArrived(thumbnail);
            _fileDatesThumbnails.ItemArrived(thumbnail);

            if (_selectedFileContainerThumbnail != null)
            {
                // Runs later on the dispatcher, so it checks the selection and the active flag
                // again at that point. If the view was deactivated or the container unselected in
                // the meantime, the file is dropped.
                Action<IFile, ThumbnailOfFile> callback = (IFile f, ThumbnailOfFile t) =>
                {
                    if (!_isActivated)
                    {
                        //We are no longer active.
                        return;
                    }

                    if (_selectedFileContainerThumbnail == null ||
                        _selectedFileContainerThumbnail.DataContext == null)
                    {
                        return;
                    }

                    try
                    {
                        IFileContainer fc =
                            _selectedFileContainerThumbnail.DataContext as IFileContainer;
                        if (fc == null)
                        {
                            logger.LogEvent("FileSelect.FileSelectorModel",
                                EventSeverity.Warning,
                                0,
                                "FileArrived - selected file container's Thumbnail's DataContext is null. DataContext is " +
                                _selectedFileContainerThumbnail.DataContext.GetType().ToString());
                        }

                        // Only files sorted into the selected container pass. With a selected
                        // container ID of 12, a file whose SortFileContainerID is 12 is added and
                        // one with 13 is skipped. A DataContext that is not an IFileContainer is
                        // logged and also skipped.
                        if (fc == null || fc.ID != f.SortFileContainerID)
                        {
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogEvent("FileSelect.FileSelectorModel",
                                EventSeverity.Error,
                                0,
                                "FileArrived - exception. " + ex.ToString());
                        return;
                    }

                    _filesThumbnails.ItemArrived(t);
                };

                // Render priority runs ahead of the ApplicationIdle update below, so the panel the
                // user is looking at is served first.
                Application.Current.Dispatcher.BeginInvoke(
                    callback,
                    System.Windows.Threading.DispatcherPriority.Render,
                    new object[] {file, thumbnail});
            }

            // ApplicationIdle runs only once the dispatcher has no higher-priority work. A burst
            // of arrivals therefore reaches the all-files panel after the UI settles, unless the
            // view has been deactivated by then.
            Application.Current.Dispatcher.BeginInvoke(new Action<ThumbnailOfFile>((t) =>
            {
                if (!_isActivated)
                {
                    //We are no longer active.
                    return;
                }
                _allFilesThumbnails.ItemArrived(t);
            }),
            System.Windows.Threading.DispatcherPriority.ApplicationIdle,
            new object[] { thumbnail });
        }

        /// <summary>
        /// Runs for each item in the "FileContainers" collection event. The container object
        /// itself, not a thumbnail, goes straight to the containers panel on the calling thread.
        /// </summary>
        protected virtual void FileContainerArrived(IFileContainer fileContainer)
        {
            // Update thumbnail panels that may need refreshing.
            _fileContainersThumbails.ItemArrived(fileContainer);
        }

        /// <summary>
        /// Subscriptions are forwarded to the current SelectedFilesThumbnails instance, which is
        /// created here if needed. After Delete nulls that panel, a new one is built and the old
        /// subscriptions do not carry over.
        /// </summary>
        public event EventHandler MaxSelectedFilesExceeded
        {
            add { SelectedFilesThumbnails.MaxSelectedFilesExceeded += value; }
            remove { SelectedFilesThumbnails.MaxSelectedFilesExceeded -= value; }
        }

        #endregion Delegate event handlers

        #region Public interface

        /// <summary>
        /// Initialize the ViewModel. Heavy object construction should be done here. This method will be called
        /// before the GUI is shown (UI thread). The View Model will not be used before Init, Activate, and
        /// Deactivate are called.
        /// </summary>
        public override void Init()
        {
            // Does nothing on repeat calls until Delete clears the flag.
            if (_isInitialized) return;
            _isInitialized = true;

            _isActivated = false;
            _isSearching = false;

            _selectedTab = null;
            _fileContainersSelectedTab = null;

            _selectedFileContainerThumbnail = null;

            _filesSelectedCount = 0;

            // GetThumbnail depends on this list existing before any file arrives.
            _fileThumbnails = new List<ThumbnailOfFile>();

            // The flag is already set at this point. If this throws, a later Init returns early
            // without retrying.
            if (_fileSearcher == null)
            {
                throw new InvalidOperationException("The IFileSearcher is null.");
            }

            // The anonymous handlers are never unsubscribed; Delete releases the searcher instead.
            // IsSearching is mirrored through its setter, so a notification is raised only when
            // the value actually changes.
            _fileSearcher.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case "IsSearching":
                        IsSearching = _fileSearcher.IsSearching;
                        break;
                }
            };

            // Routes each item by collection name and ignores other collections. The "as" casts
            // pass null when an item has an unexpected type.
            _fileSearcher.PropertyCollectionChanged += (sender, e) =>
            {
                switch (e.CollectionPropertyName)
                {
                    case "Files":
                        FileArrived(e.Item as IFile);
                        break;

                    case "FileContainers":
                        FileContainerArrived(e.Item as IFileContainer);
                        break;

                    default:
                        break;
                }
            };

            // The flag was set through the field, which bypasses the setter, so the notification
            // is raised here by hand.
            RaisePropertyChanged("IsInitialized");

            // The searcher starts last, after both handlers are attached, so items it reports
            // during its own Init reach this model.
            _fileSearcher.Init();
        }

        /// <summary>
        /// Activate the ViewModel. Object construction specific to using the view (navigate to) should be done here.
        /// This will be called from the UI thread.
        /// </summary>
        public override void Activate()
        {
            // Repeat calls do nothing. The flag is set before the null check, so a throw still
            // leaves the model marked active.
            if (_isActivated) return;
            _isActivated = true;

            if (_fileSearcher == null)
            {
                throw new InvalidOperationException("The IFileSearcher is null.");
            }

            _fileSearcher.Activate();
        }

        /// <summary>
        /// Deactivate the ViewModel. Clean up object instantiation that is specific to using the view (navigate away from) should
        /// be done here. This will be called from the UI thread.
        /// </summary>
        public override void Deactivate()
        {
            // The flag is cleared first, so dispatcher callbacks already queued by FileArrived
            // discard their work. Each non-null tab, thumbnail and panel is then deactivated but
            // kept for a later Activate.
            _isActivated = false;

            if (_fileSearcher != null)
            {
                _fileSearcher.Deactivate();
            }

            if (_selectedTab != null)
            {
                _selectedTab.Deactivate();
            }

            if (_fileContainersSelectedTab != null)
            {
                _fileContainersSelectedTab.Deactivate();
            }

            if (_selectedFileContainerThumbnail != null)
            {
                _selectedFileContainerThumbnail.Deactivate();
            }

            if (_fileContainersThumbails != null)
            {
                _fileContainersThumbails.Deactivate();
            }

            if (_fileDatesThumbnails != null)
            {
                _fileDatesThumbnails.Deactivate();
            }

            if (_allFilesThumbnails != null)
            {
                _allFilesThumbnails.Deactivate();
            }

            if (_selectedFilesThumbnails != null)
            {
                _selectedFilesThumbnails.Deactivate();
            }

            if (_filesThumbnails != null)
            {
                _filesThumbnails.Deactivate();
            }
        }

        /// <summary>
        /// Permanently clean up the ViewModel. Any other cleanup should be done here.
        /// </summary>
        public override void Delete()
        {
            // Clearing the flags lets Init run again, but the searcher is nulled below, so a later
            // Init on this instance throws.
            _isInitialized = false;
            _isActivated = false;
            _isSearching = false;

            if (_fileSearcher != null)
            {
                _fileSearcher.Delete();
                _fileSearcher = null;
            }
            if (_selectedTab != null)
            {
                _selectedTab.Delete();
                _selectedTab = null;
            }

            if (_fileContainersSelectedTab != null)
            {
                _fileContainersSelectedTab.Delete();
                _fileContainersSelectedTab = null;
            }

            if (_selectedFileContainerThumbnail != null)
            {
                _selectedFileContainerThumbnail.Delete();
                _selectedFileContainerThumbnail = null;
            }

            // Only the cache list is emptied; the cached thumbnails are not deleted one by one
            // here.
            if (_fileThumbnails != null)
            {
                _fileThumbnails.Clear();
                _fileThumbnails = null;
            }

            if (_fileContainersThumbails != null)
            {
                _fileContainersThumbails.Delete();
                _fileContainersThumbails = null;
            }

            if (_fileDatesThumbnails != null)
            {
                _fileDatesThumbnails.Delete();
                _fileDatesThumbnails = null;
            }

            if (_allFilesThumbnails != null)
            {
                _allFilesThumbnails.Delete();
                _allFilesThumbnails = null;
            }

            if (_selectedFilesThumbnails != null)
            {
                _selectedFilesThumbnails.Delete();
                _selectedFilesThumbnails = null;
            }

            if (_filesThumbnails != null)
            {
                _filesThumbnails.Delete();
                _filesThumbnails = null;
            }
        }
        #endregion Public interface

        #region Interface Properties

        /// <summary>
        /// Notifies only on a real change.
        /// </summary>
        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                if (_isInitialized == value) return;
                _isInitialized = value;
                RaisePropertyChanged("IsInitialized");
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                if (_isSearching == value) return;
                _isSearching = value;
                RaisePropertyChanged("IsSearching");
            }
        }

        /// <summary>
        /// Selecting a container tells the searcher, stores the current tab and loads the
        /// container's child thumbnails into the files panel. Unselecting puts the stored tab back
        /// and reorders the shared task queue in the background.
        /// </summary>
        public Thumbnail SelectedFileContainerThumbnail
        {
            get { return _selectedFileContainerThumbnail; }
            set
            {
                if (_selectedFileContainerThumbnail == value) return;

                // The files panel is cleared even when the new value is null, so repeated select
                // and unselect never stack old entries.
                _filesThumbnails.ClearItems();  // clear files (in case user repeatedly selects and unselects)

                _selectedFileContainerThumbnail = value;

                if (_selectedFileContainerThumbnail != null)
                {
                    IFileContainer fileContainer =
                        _selectedFileContainerThumbnail.DataContext as IFileContainer;
                    // The searcher is told only when the thumbnail wraps an IFileContainer.
                    if (fileContainer != null && _fileSearcher != null)
                    {
                        _fileSearcher.FileContainerSelected(fileContainer);
                    }
                }
                else
                {
                    Log.LogDebug("set_SelectedFileContainerThumbnail - selected file container thumbnail is null. Going back to the file container thumbnail list.");

                    //We did unselect a file container. We need to go back to the file
                    //container thumbnail list and reset the tab. In case the search is
                    //proceeding start it back up on the low priority threads.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // Runs on a thread-pool task while holding the queue lock. It takes the
                        // first task with priority 20 or 40 and the task that is currently active.
                        // If both exist and differ, the active task is paused and both are
                        // removed. A priority-0 wrapper is then queued; it re-adds the priority
                        // 20/40 task and requeues the paused one once that task completes. For
                        // example, [P20 queued, P50 active] results in P0 running, then P20, then
                        // P50. The AddTask calls re-enter the same Monitor, which is allowed on
                        // the owning thread.
                        TaskQueue tq = TaskQueue.GetTaskQueue();
                        tq.ChangeCollection((List<ITask> tasks) =>
                        {
                            // An empty queue leaves nothing to reorder.
                            if (0 >= tasks.Count)
                            {
                                return;
                            }

                            ITask getTask = tasks.FirstOrDefault((task) => (task.Priority == 20 || task.Priority == 40));
                            if (getTask == null)
                            {
                                return;
                            }
                            ITask activeTask = tasks.FirstOrDefault((task) => task.Status == Tasks.TaskStatus.Active);
                            // No task is running, so there is nothing to pause.
                            if (activeTask == null)
                            {
                                return;
                            }
                            if (getTask == activeTask)
                            {
                                return;
                            }

                            activeTask.Status = Tasks.TaskStatus.Paused;
                            tasks.Remove(getTask);
                            tasks.Remove(activeTask);

                            tq.AddTask(new Tasks.Task((task) =>
                            {
                                EventHandler<TaskQueue.TaskEventArgs> statusChangedHandler = null;
                                // The handler is declared as null first so the lambda can
                                // unsubscribe itself. Other tasks' completions are ignored by the
                                // ID check below.
                                statusChangedHandler = new EventHandler<TaskQueue.TaskEventArgs>((object sender, TaskQueue.TaskEventArgs e) =>
                                {
                                    if (e.Task != getTask)
                                    {
                                        return;
                                    }
                                    tq.TaskCompleted -= statusChangedHandler;
                                    activeTask.Status = Tasks.TaskStatus.Queued;
                                    tq.AddTask(activeTask);
                                });

                                // The handler is subscribed before the task is added, so its
                                // completion cannot be missed.
                                tq.TaskCompleted += statusChangedHandler;
                                tq.AddTask(getTask);

                            }, 0) { Name = "FileSelectorModel.set_SelectedFileContainerThumbnail" });
                        });
                    });
                }

                // True means the user unselected a container, so the view returns to the stored
                // containers tab.
                bool bFilterFilesByFileContainerThumbnail = true;  // assume unselecting a file container thumbnail
                if (_selectedFileContainerThumbnail != null)
                {
                    // user selected a file container thumbnail

                    bFilterFilesByFileContainerThumbnail = false;

                    // Save the file containers tab panel selected tab.
                    _fileContainersSelectedTab = SelectedTab;
                    Log.LogDebug("set_SelectedFileContainerThumbnail - storing the file containers tab panel selected tab as '{0}'.", _fileContainersSelectedTab != null ? _fileContainersSelectedTab.Text : "NULL");

                    // Update the files thumbnail container (that is hidden by default) with files associated with file container.
                    foreach (Thumbnail t in ((ThumbnailOfThumbnailCollection)value).Items)
                    {
                        // The value is cast directly to ThumbnailOfThumbnailCollection, so a
                        // selected container thumbnail must be of that type. By this point the
                        // field and the searcher have already been updated.
                        _filesThumbnails.ItemArrived(t);
                    }
                }

                RaisePropertyChanged("SelectedFileContainerThumbnail");

                // Refresh the display with the files or go back to the file containers.
                if (bFilterFilesByFileContainerThumbnail)
                {
                    // If no tab was ever stored, this sets SelectedTab to null and deselects the
                    // current tab.
                    SelectedTab = _fileContainersSelectedTab;
                }
            }
        }

        /// <summary>
        /// Setting a tab with the same ID as the current one does nothing; for example, current ID
        /// 3 and a new instance with ID 3. Any other value clears IsSelected on the previous tab,
        /// sets it on the new one, and raises the notification. Setting null while already null
        /// still raises it.
        /// </summary>
        public Tab SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (_selectedTab != null &&
                    value != null &&
                    _selectedTab.ID == value.ID)
                {
                    return;
                }

                Tab prevSelectedTab = _selectedTab;
                _selectedTab = value;

                Log.LogDebug("set_SelectedTab - selected tab is: '" + (_selectedTab != null ? _selectedTab.Text : "NULL") + "'.");
                if (prevSelectedTab != null)
                {
                    prevSelectedTab.IsSelected = false;
                }

                if (_selectedTab != null)
                {
                    _selectedTab.IsSelected = true;
                }

                RaisePropertyChanged("SelectedTab");
            }
        }

        /// <summary>
        /// Created on first read. FileArrived and FileContainerArrived use the field, so the view
        /// must read this before data arrives.
        /// </summary>
        public ThumbnailContainerFileContainers FileContainersThumbails
        {
            get
            {
                if (_fileContainersThumbails == null)
                {
                    _fileContainersThumbails = new ThumbnailContainerFileContainers();
                }
                return _fileContainersThumbails;
            }
        }

        public ThumbnailContainerFileDates FileDatesThumbnails
        {
            get
            {
                if (_fileDatesThumbnails == null)
                {
                    _fileDatesThumbnails = new ThumbnailContainerFileDates();
                }
                return _fileDatesThumbnails;
            }
        }

        public ThumbnailContainerFiles AllFilesThumbnails
        {
            get
            {
                if (_allFilesThumbnails == null)
                {
                    _allFilesThumbnails = new ThumbnailContainerFiles();
                }
                return _allFilesThumbnails;
            }
        }

        public ThumbnailContainerSelectedFiles SelectedFilesThumbnails
        {
            get
            {
                if (_selectedFilesThumbnails == null)
                {
                    _selectedFilesThumbnails = new ThumbnailContainerSelectedFiles();
                }
                return _selectedFilesThumbnails;
            }
        }

        public ThumbnailContainerFiles FilesThumbnails
        {
            get
            {
                if (_filesThumbnails == null)
                {
                    _filesThumbnails = new ThumbnailContainerFiles();
                }
                return _filesThumbnails;
            }
        }

        /// <summary>
        /// Reading or writing this creates SelectedFilesThumbnails if it does not exist yet.
        /// </summary>
        public int MaxSelectedFiles
        {
            get { return SelectedFilesThumbnails.MaxSelectedFiles; }
            set { SelectedFilesThumbnails.MaxSelectedFiles = value; }
        }

        #endregion Interface Properties
    }
}
