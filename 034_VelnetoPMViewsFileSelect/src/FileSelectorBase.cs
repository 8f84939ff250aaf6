/*
 * Base user control for the file selector. It owns the FileSelectorModel that serves as
 * DataContext, passes lifecycle calls on to it, and tracks high-resolution file copies through the
 * shared TaskQueue. Setting FileSearcher builds a fresh model around the searcher, so it must be
 * set before Init, Activate or most members that read the model, which throw otherwise. Activate
 * hooks the queue and model events; Deactivate unhooks them and releases the queue; Delete also
 * resets the copy and selection state and drops the DataContext. When a task of priority 100 is
 * queued, a single task of priority 101 is queued, and running it clears
 * IsDownloadingHighResolutionFiles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Velneto.PM.Views.FileSelect.Tasks;

namespace Velneto.PM.Views.FileSelect
{
    public class FileSelectorBase : UserControl,
        IViewLifecycle, IFileProvider, INotifyPropertyChanged, IFileSelector
    {
        /// <summary>
        /// A queued task is treated as a high-resolution copy by this priority number alone.
        /// </summary>
        private const int _HIGH_RESOLUTION_FILE_COPY_TASK_PRIORITY = 100;
        /// <summary>
        /// Priority of the completion task, one above the copy priority.
        /// </summary>
        private const int _HIGH_RESOLUTION_COPY_COMPLETE_TASK_PRIORITY = 101;

        /// <summary>
        /// The Continue button's command; OnContinue handles it.
        /// </summary>
        public static readonly System.Windows.Input.RoutedCommand BConfirmationCommand =
            new System.Windows.Input.RoutedCommand("BConfirmationCommand", typeof(FileSelectorBase));

        public FileSelectorBase()
        {
            // Merges the shared dictionary so that resources keyed there resolve for this control
            // and its XAML.
            Resources.MergedDictionaries.Add(SharedResources.GetSharedResources());
        }

        #region dependency properties
        public static readonly DependencyProperty IsFileContainerSelectedProperty =
            DependencyProperty.Register("IsFileContainerSelected",
                typeof(bool),
                typeof(FileSelectorBase),
                new PropertyMetadata());

        #endregion dependency properties

        #region UI

        #region properties

        // visibility of the user controls on the FileContainersTabPanel
        public bool IsFileContainerSelected
        {
            get { return (bool)GetValue(IsFileContainerSelectedProperty); }
            set { SetValue(IsFileContainerSelectedProperty, value); }
        }
        #endregion properties

        public ObservableCollection<Thumbnail> FileContainers { get; set; }

        #region events

        // used to respond to the Continue button being pressed and notify the assembly
        public virtual void OnContinue(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Passes the Continue command on to subscribers of Continue; with none attached, the
            // command does nothing.
            if (Continue != null)
                Continue(this, new EventArgs());
        }

        protected virtual void FileSelectorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FileSelectorModel fsm = sender as FileSelectorModel;
            if (sender == null)
                return;

            // Dependency properties must be set on the control's thread, so the update is posted
            // to the dispatcher instead of done inline.
            Dispatcher.BeginInvoke(new Action<object, PropertyChangedEventArgs>((sender2, e2) =>
                {
                    switch (e2.PropertyName)
                    {
                        case "SelectedFileContainerThumbnail":
                            // A non-null selected container thumbnail shows the container panels,
                            // and clearing it hides them.
                            IsFileContainerSelected = (fsm.SelectedFileContainerThumbnail != null);
                            break;
                        default: break;
                    }
                }), sender, e);
        }

        protected virtual void TaskQueue_TaskAdded(object sender, Tasks.TaskQueue.TaskEventArgs e)
        {
            // A TaskAdded event that carries no task is ignored.
            if (e.Task == null)
                return;

            // note: the HighResolutionFileCopyTask used to be created by the .Net image editor. An IPR53 lite connector
            // edit for high resolution images returned too quickly for gui to show the status so that was changed to
            // create the task in here after a task was added for high resolution file copy.
            if (e.Task.Priority == _HIGH_RESOLUTION_FILE_COPY_TASK_PRIORITY)
            {
                // once the high-resolution files have started download set the member boolean to true
                IsDownloadingHighResolutionFiles = true;

                // create the task that will figure out when all are done
                if (_highResolutionCopyProgressCompleteTask == null)
                {
                    // Copies queued while this task is still pending share it. It clears the field
                    // when it runs, so the next copy after that creates a new one.
                    _highResolutionCopyProgressCompleteTask = new Task(
                        new Action<ITask>((ITask task) =>
                        {
                            // Clearing the field first lets a later copy task start a new wait
                            // cycle.
                            _highResolutionCopyProgressCompleteTask = null;
                            IsDownloadingHighResolutionFiles = false;
                        }),
                        _HIGH_RESOLUTION_COPY_COMPLETE_TASK_PRIORITY)
                        { Name = "WaitForAllHighResolutionFileCopies", Owner = this };

                    // Without a queue the task is still stored in the field, so no further
                    // completion task is created until it runs or Delete clears the field.
                    TaskQueue taskQueue = TaskQueue.GetTaskQueue();
                    if (taskQueue != null)
                        taskQueue.AddTask(_highResolutionCopyProgressCompleteTask);
                }
            }
        }

        #endregion events
        #endregion UI

        #region IViewLifecycle Members

        public virtual void Init()
        {
            // A null DataContext is reported before a DataContext of the wrong type.
            if (DataContext == null)
                throw new InvalidOperationException("DataContext must be set before calling Init() on FileSelectorBase.");

            // A second Application in one AppDomain throws, hence the check. Constructing one
            // registers it as Application.Current, and that is all this step needs.
            if (Application.Current == null)
            {
                // App required for story board state changes to work.
                // Outside of mods_wpf.exe, a new App causes exceptions.
                Application myApp = new Application();
            }

            var fsm = DataContext as FileSelectorModel;
            if (fsm == null)
                throw new InvalidOperationException("DataContext must be a FileSelectorModel.");

            // Model initialization is handed on only after both checks pass.
            fsm.Init();
        }

        public virtual void Activate()
        {
            if (DataContext == null)
                throw new InvalidOperationException("DataContext must be set before calling Activate() on FileSelectorBase.");

            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm == null)
                throw new InvalidOperationException("DataContext must be a FileSelectorModel.");

            // note: the HighResolutionFileCopyTask used to be created by the .Net image editor. An IPR53 lite connector
            // edit for high resolution images returned too quickly for gui to show the status so that was changed to
            // create the task in onf TaskQueue_AddTask for high resolution file copy.
            TaskQueue taskQueue = TaskQueue.GetTaskQueue();
            if (taskQueue != null)
            {
                // Removing before adding keeps a single subscription when Activate runs more than
                // once; the same holds for the model below.
                taskQueue.TaskAdded -= TaskQueue_TaskAdded;
                taskQueue.TaskAdded += TaskQueue_TaskAdded;
            }

            fsm.PropertyChanged -= FileSelectorModel_PropertyChanged;
            fsm.PropertyChanged += FileSelectorModel_PropertyChanged;
            fsm.Activate();
        }

        public virtual void Deactivate()
        {
            // Deactivate undoes Activate's subscriptions and also detaches the searcher, which
            // stops HighResolutionCopyProgress updates while the model stays as DataContext.
            TaskQueue taskQueue = TaskQueue.GetTaskQueue();
            if (taskQueue != null)
                taskQueue.TaskAdded -= TaskQueue_TaskAdded;
            // Called even when GetTaskQueue returned null.
            TaskQueue.ReleaseTaskQueue();

            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm != null)
            {
                fsm.PropertyChanged -= FileSelectorModel_PropertyChanged;
                fsm.Deactivate();
            }

            if (_fileSearcher != null)
            {
                _fileSearcher.PropertyChanged -= FileSearcher_PropertyChanged;
                _fileSearcher = null;
            }


        }

        public virtual void Delete()
        {
            _highResolutionCopyProgressCompleteTask = null;
            // -1 is the same value the progress field starts with.
            HighResolutionCopyProgress = -1;
            IsDownloadingHighResolutionFiles = false;
            IsFileContainerSelected = false;

            if (FileContainers != null)
            {
                FileContainers.Clear();
                FileContainers = null;
            }

            TaskQueue taskQueue = TaskQueue.GetTaskQueue();
            if (taskQueue != null)
                taskQueue.TaskAdded -= TaskQueue_TaskAdded;

            TaskQueue.ReleaseTaskQueue();

            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm != null)
            {
                fsm.PropertyChanged -= FileSelectorModel_PropertyChanged;
                fsm.Delete();
            }

            if (_fileSearcher != null)
            {
                _fileSearcher.PropertyChanged -= FileSearcher_PropertyChanged;
                _fileSearcher = null;
            }

            // After this, members that need the model throw until FileSearcher is set again.
            DataContext = null;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged Members

        #region private fields
        /// <summary>
        /// Pending completion task: non-null means one has been created and has not run yet.
        /// </summary>
        private ITask _highResolutionCopyProgressCompleteTask;

        #region _isDownloadingHighResolutionFiles
        private bool _isDownloadingHighResolutionFiles = false;
        public bool IsDownloadingHighResolutionFiles
        {
            get
            {
                return _isDownloadingHighResolutionFiles;
            }
            protected set
            {
                // Raises a notification only on an actual change, so repeated copy tasks don't
                // notify again while the flag is already true.
                if (_isDownloadingHighResolutionFiles != value)
                {
                    _isDownloadingHighResolutionFiles = value;
                    RaisePropertyChanged("IsDownloadingHighResolutionFiles");
                }
            }
        }
        #endregion

        #region _highResolutionCopyProgress
        // this tells when the high-resolution files are completely done being downloaded
        private int _highResolutionCopyProgress = -1;
        /// <summary>
        /// -1 means no progress has been reported. Values come only from the searcher's
        /// HighResolutionCopyProgress, or from the reset in Delete.
        /// </summary>
        public int HighResolutionCopyProgress
        {
            get
            {
                return _highResolutionCopyProgress;
            }
            protected set
            {
                if (_highResolutionCopyProgress != value)
                {
                    _highResolutionCopyProgress = value;
                    RaisePropertyChanged("HighResolutionCopyProgress");
                }
            }
        }
        #endregion _highResolutionCopyProgress

        public void StopGettingFiles()
        {
            // Does nothing when no searcher is attached.
            if (FileSearcher != null)
                FileSearcher.StopGettingFiles();
        }

        protected virtual void FileSearcher_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IFileSearcher fileSearcher = sender as IFileSearcher;
            if (fileSearcher == null)
                return;

            // Only the copy-progress property is mirrored; other changes on the searcher are
            // ignored.
            if (e.PropertyName == "HighResolutionCopyProgress")
                HighResolutionCopyProgress = fileSearcher.HighResolutionCopyProgress;
        }
        #endregion private fields

        #region public interfaces
        /// <summary>
        /// Handlers are stored on the current model, so handlers added before FileSearcher is set
        /// again stay on the old model. Adding throws without a model; removing then does nothing.
        /// </summary>
        public event EventHandler MaxSelectedFilesExceeded
        {
            add
            {
                FileSelectorModel fsm = DataContext as FileSelectorModel;
                if (fsm == null)
                    throw new InvalidOperationException("The DataContext is null or not a FileSelectorModel. Has the FileSearcher property been set? Can't connect to the MaxSelectedFilesExceeded event.");

                fsm.MaxSelectedFilesExceeded += value;
            }
            remove
            {
                FileSelectorModel fsm = DataContext as FileSelectorModel;
                if (fsm == null)
                    return;

                fsm.MaxSelectedFilesExceeded -= value;
            }
        }
        public event EventHandler Continue;

        public IFileSearcher FileSearcher
        {
            get { return _fileSearcher; }
            set
            {
                // Any existing searcher is detached first, so a reassignment never leaves two
                // subscriptions.
                if (_fileSearcher != null)
                {
                    _fileSearcher.PropertyChanged -= FileSearcher_PropertyChanged;
                    _fileSearcher = null;
                }
                _fileSearcher = value;
                if (_fileSearcher != null)
                    _fileSearcher.PropertyChanged += FileSearcher_PropertyChanged;

                // update the view model
                FileSelectorModel fsm = null;
                // Each non-null assignment, even of the same searcher, builds a new
                // FileSelectorModel, so selection held by the previous model does not carry over.
                // Null clears the DataContext.
                if (_fileSearcher != null)
                {
                    fsm = new FileSelectorModel(value);
                }

                DataContext = fsm;

                RaisePropertyChanged("FileSearcher");
            }
        }
        private IFileSearcher _fileSearcher;

        /// <summary>
        /// The value lives on the current model only, so it must be set after FileSearcher, and a
        /// new FileSearcher replaces the model that holds it.
        /// </summary>
        public int MaxSelectedFiles
        {
            get
            {
                FileSelectorModel fsm = DataContext as FileSelectorModel;
                if (fsm == null)
                    throw new InvalidOperationException("The DataContext is null or not a FileSelectorModel. Has the FileSearcher property been set? Can't get MaxSelectedFiles.");

                return fsm.MaxSelectedFiles;
            }
            set
            {
                FileSelectorModel fsm = DataContext as FileSelectorModel;
                if (fsm == null)
                    throw new InvalidOperationException("The DataContext is null or not a FileSelectorModel. Has the FileSearcher property been set? Can't get MaxSelectedFiles.");

                fsm.MaxSelectedFiles = value;

                RaisePropertyChanged("MaxSelectedFiles");
            }
        }

        public ReadOnlyCollection<IFile> SelectedFiles
        {
            get
            {
                FileSelectorModel fsm = DataContext as FileSelectorModel;
                if (fsm == null)
                    throw new InvalidOperationException("The DataContext is null or not a FileSelectorModel. Has the FileSearcher property been set? Can't get SelectedFiles.");

                // Returns an empty list when there is no selected group or it has no thumbnails;
                // Cast<Thumbnail>().Count() walks the whole collection to find out.
                if (fsm.SelectedFilesThumbnails == null || fsm.SelectedFilesThumbnails.Thumbnails == null ||
                    fsm.SelectedFilesThumbnails.Thumbnails.Cast<Thumbnail>().Count() < 1)
                    return new List<IFile>().AsReadOnly();

                // Every item must be a ThumbnailOfFile or Cast throws InvalidCastException; a
                // thumbnail whose DataContext is not an IFile gives a null entry.
                return fsm.SelectedFilesThumbnails.Thumbnails.Cast<ThumbnailOfFile>()
                    .Select(tof => tof.DataContext as IFile).ToList().AsReadOnly();
            }
        }
        #endregion public interfaces
    }
}
