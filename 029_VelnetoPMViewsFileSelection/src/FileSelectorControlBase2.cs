/*
 * Lets a user browse folder containers supplied by an IFileProvider and pick files from them, up
 * to an optional limit. A DataContext change or BeginAddFileProvider calls Restart, which asks the
 * provider for the root container; folder and up-one-level clicks go through
 * SetCurrentFileContainer, which starts an asynchronous load on the provider. The provider then
 * reports back through FileReady, which adds each file to Files, and EndSetSelectedFileContainer,
 * which is marshalled to the UI thread to update the enable flags. Selection changes come in
 * through PropertyChanged and are checked against MaxNumberOfFiles. FileProvider must be assigned
 * before any of these paths run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velneto.RetailPlatform.Gui.WPF;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Size = System.Windows.Size;
using System.Collections.ObjectModel;

namespace Velneto.PM.Views.FileSelection
{
    /// <summary>
    /// Generic file selection control
    /// </summary>
    public class FileSelectorControlBase2 : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Files is replaced with a new collection on every restart or navigation rather than
        /// cleared, so bindings receive a fresh instance.
        /// </summary>
        public static readonly DependencyProperty FilesProperty = DependencyProperty.Register("Files", typeof(ObservableCollection<IFile>), typeof(FileSelectorControlBase2));
        public static readonly DependencyProperty FolderStackProperty = DependencyProperty.Register("FolderStack", typeof(ObservableCollection<string>), typeof(FileSelectorControlBase2));
        public static readonly DependencyProperty IsUpOneLevelEnabledProperty = DependencyProperty.Register("IsUpOneLevelEnabled", typeof (bool), typeof (FileSelectorControlBase2));
        /// <summary>
        /// A null value, or any value below 1, means no limit on selected files.
        /// </summary>
        public static readonly DependencyProperty MaxNumberOfFilesProperty = DependencyProperty.Register("MaxNumberOfFiles", typeof(Nullable<int>), typeof(FileSelectorControlBase2));
        /// <summary>
        /// Recomputed by the end-of-load callback so that select-all is offered only when every
        /// shown file fits in the remaining slots.
        /// </summary>
        public static readonly DependencyProperty IsSelectAllEnabledProperty = DependencyProperty.Register("IsSelectAllEnabled", typeof(bool), typeof(FileSelectorControlBase2));

        #endregion

        #region events

        /// <summary>
        /// Start is raised before a container load begins; end is raised on the UI thread once the
        /// provider reports that the load has finished.
        /// </summary>
        public event EventHandler<EventArgs> FoldersAndFilesUpdateStart;
        public event EventHandler<EventArgs> FoldersAndFilesUpdateEnd;
        /// <summary>
        /// Raised only through RaiseUploadFiles, which forwards the caller's sender instead of this
        /// control.
        /// </summary>
        public event EventHandler<EventArgs> UploadFiles;
        public event EventHandler<EventArgs> MaxNumberOfFilesExceeded;
        #endregion

        #region private/protected fields
        private ILoggingHelper _log;
        private IFileProvider _fileProvider;
        /// <summary>
        /// Opaque value stored by BeginAddFileProvider and passed to GetFileContainers on every
        /// Restart.
        /// </summary>
        private object _fileProviderData;
        /// <summary>
        /// Mouse-down point relative to the scrollbar Track, read by the repeat-button click to
        /// find the jump target; it serves horizontal bars as well.
        /// </summary>
        private Point _verticalLastMouseDown;

        /// <summary>
        /// Target of the up-one-level button; set from the Parent of each container navigated to.
        /// </summary>
        protected IFileContainer _parentFileContainer;
        /// <summary>
        /// Compared with each arriving file's OwnerID so that files from a container no longer
        /// shown are dropped.
        /// </summary>
        protected IFileContainer _currentFileContainer;

        #endregion

        public FileSelectorControlBase2()
        {
            FolderStack = new ObservableCollection<string>();
            IsUpOneLevelEnabled = false;
            MaxNumberOfFiles = null;

            // Every DataContext change restarts the control, and Restart calls FileProvider, so
            // the provider must be assigned first.
            DataContextChanged += FileSelectorControlBase_DataContextChanged;
        }


        #region logging and debug

        private void DebugWriteLine(string format, params object[] args)
        {
            DateTime now = DateTime.Now;
            // Milliseconds are padded to at least two digits, so 7 ms gives "07" and 123 ms gives
            // "123".
            var txt = string.Format("{0}:{1}:{2}.{3}", now.Hour.ToString("00")
                , now.Minute.ToString("00"), now.Second.ToString("00"),
                now.Millisecond.ToString("00"));
        }

        /// <summary>
        /// Created lazily on first access and reused for the life of the control.
        /// </summary>
        protected ILoggingHelper Log
        {
            get
            {
                if (_log == null)
                {
                    _log = new LoggingHelper("FileSelectorControlBase");
                }
                return _log;
            }
        }

        #endregion

        #region event handling


        private void FileSelectorControlBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Restart();
        }

        void _fileProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "SelectedFiles" is handled; other property names are ignored.
            switch (e.PropertyName)
            {
                case "SelectedFiles":
                    {
                        var spce = e as FileProviderPropertyChangedEventArgs;
                        // The count is 0 when SelectedFiles is null; the file is null unless the
                        // args are FileProviderPropertyChangedEventArgs carrying an IFile, and a
                        // null file cannot be deselected in the multi-file limit case.
                        NumberOfSelectedFilesChanged(_fileProvider.SelectedFiles == null ? 0 : _fileProvider.SelectedFiles.Count, spce == null ? null : spce.Data as IFile);
                    }
                    break;
            }
        }

        void _fileProvider_SetSelectedFileContainerEnd(IFileContainer fileContainer)
        {
            // The provider may call this from another thread, so the call re-posts itself to the
            // dispatcher asynchronously with the same container.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action<IFileContainer>(_fileProvider_SetSelectedFileContainerEnd), fileContainer);
            }
            else
            {
                RaiseFoldersAndFilesUpdateEnd();

                // FoldersScrollViewer returns null unless a subclass overrides it.
                FoldersScrollViewer.ScrollToHome();

                IsUpOneLevelEnabled = fileContainer.Parent != null;

                // Example: limit 10 with 3 selected leaves 7 slots; 5 shown files give 5 < 7, so
                // select-all is enabled, while 7 shown files give 7 < 7, which is false.
                IsSelectAllEnabled = MaxNumberOfFiles == null || MaxNumberOfFiles < 1 || (Files.Count < (MaxNumberOfFiles - FileProvider.SelectedFiles.Count));
            }
        }

        void _fileProvider_FileReady(IFile file)
        {
            // Invoke is synchronous, so the provider thread waits until the file has been added at
            // Background priority.
            Dispatcher.Invoke((Action<IFile>)((f) =>
            {
                // Files from a container loaded before the latest navigation fail this check and
                // are discarded.
                if (!f.OwnerID.Equals(_currentFileContainer.ID))
                    return;
                Files.Add(f);
            }), System.Windows.Threading.DispatcherPriority.Background, file);
        }
        #endregion

        #region public properties

        #region data binding

        /// <summary>
        /// Handlers are detached from the old provider before being attached to the new one, so a
        /// replaced provider no longer drives this control and reassigning the same provider leaves
        /// exactly one subscription each.
        /// </summary>
        public IFileProvider FileProvider
        {
            get
            {
                return _fileProvider;
            }
            set
            {
                if (_fileProvider != null)
                {
                    _fileProvider.PropertyChanged -= _fileProvider_PropertyChanged;
                    _fileProvider.EndSetSelectedFileContainer -= _fileProvider_SetSelectedFileContainerEnd;
                    _fileProvider.FileReady -= _fileProvider_FileReady;
                }

                _fileProvider = value;

                if (_fileProvider != null)
                {
                    _fileProvider.PropertyChanged += _fileProvider_PropertyChanged;
                    _fileProvider.EndSetSelectedFileContainer += _fileProvider_SetSelectedFileContainerEnd;
                    _fileProvider.FileReady += _fileProvider_FileReady;
                }
            }
        }

        /// <summary>
        /// Passed to GetFileContainers as the label for the root container.
        /// </summary>
        public string FolderStackRootLabel { get; set; }

        public virtual Nullable<int> MaxNumberOfFiles
        {
            get { return (Nullable<int>)GetValue(MaxNumberOfFilesProperty); }
            set
            {
                SetValue(MaxNumberOfFilesProperty, value);
            }
        }

        public ObservableCollection<IFile> Files
        {
            get { return (ObservableCollection<IFile>)GetValue(FilesProperty); }
            set { SetValue(FilesProperty, value); }
        }

        /// <summary>
        /// Null when no provider is assigned.
        /// </summary>
        public List<string> SelectedFilesNames
        {
            get
            {
                if (_fileProvider == null)
                    return null;
                return _fileProvider.SelectedFilesNames;
            }
        }

        /// <summary>
        /// Starts empty from the constructor; this class never adds to it.
        /// </summary>
        public ObservableCollection<string> FolderStack
        {
            get { return (ObservableCollection<string>)GetValue(FolderStackProperty); }
            private set { SetValue(FolderStackProperty, value); }
        }

        public bool IsUpOneLevelEnabled
        {
            get { return (bool)GetValue(IsUpOneLevelEnabledProperty); }
            private set { SetValue(IsUpOneLevelEnabledProperty, value); }
        }

        public bool IsSelectAllEnabled
        {
            get { return (bool)GetValue(IsSelectAllEnabledProperty); }
            set { SetValue(IsSelectAllEnabledProperty, value); }
        }
        #endregion


        #endregion

        #region public methods

        /// <summary>
        /// Adds the file extenstions.
        /// </summary>
        /// <param name="extensions"></param>
        public void AddFileExtensions(IEnumerable<string> extensions)
        {
            // Lowercased, then deduplicated by a comparer that ignores whitespace and leading
            // dots, so "JPG", ".jpg" and " jpg" collapse to the first one seen, "jpg".
            var newExtensions = extensions.Select(e => e.ToLower()).Distinct(new FileExtensionComparer());
            // "exe" and "com" are removed in any case or dotted form, for example ".EXE".
            newExtensions = newExtensions.Except(new string[] { "exe", "com" }, new FileExtensionComparer());

            // The whole array is assigned to FileExtensions, and FileProvider must not be null.
            FileProvider.FileExtensions = newExtensions.ToArray();
        }

        public void BeginAddFileProvider(object fileProviderData)
        {
            // Deferred to ApplicationIdle so it runs after pending UI work; the start event is
            // raised before the container fetch.
            Dispatcher.BeginInvoke((Action<object>)((data) =>
            {
                RaiseFoldersAndFilesUpdateStart();

                _fileProviderData = data;

                // The assignment raises DataContextChanged only when the value differs, so an
                // unchanged provider is restarted directly.
                if (DataContext == FileProvider)
                    Restart();
                else
                    DataContext = FileProvider;
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, fileProviderData);
        }

        /// <summary>
        /// The provider is stopped with false, and then the callback runs synchronously with state,
        /// whether or not a provider exists.
        /// </summary>
        public void Stop(Action<object> stoppedCallback, object state)
        {
            if (_fileProvider != null)
                _fileProvider.Stop(false);

            if (stoppedCallback != null)
                stoppedCallback(state);
        }

        /// <summary>
        /// Resets select-all and Files, then makes the provider's root container current; the
        /// parent container and IsUpOneLevelEnabled are left unchanged.
        /// </summary>
        public void Restart()
        {
            IsSelectAllEnabled = false;
            Files = new ObservableCollection<IFile>();
            _currentFileContainer = FileProvider.GetFileContainers(FolderStackRootLabel, _fileProviderData);
        }
        #endregion

        #region private methods


        // catch the click event for the up one level button  and navigate the tree one level
        protected void UpOneLevel_Click(object sender, RoutedEventArgs e)
        {
            // Disabled at once; SetCurrentFileContainer enables it again when the new container
            // has a parent. With no parent recorded, SetCurrentFileContainer returns early and the
            // button stays disabled.
            IsUpOneLevelEnabled = false;

            SetCurrentFileContainer(_parentFileContainer, false);
        }

        // catch the click event for the folder buttons and navigate the tree to that level
        protected void Folder_Click(object sender, RoutedEventArgs e)
        {
            // Click-driven navigation passes false, so no start event is raised, but the end event
            // still fires when the provider finishes.
            SetCurrentFileContainer(((FrameworkElement)sender).DataContext as IFileContainer, false);
        }

        protected void AddAllFilesToSelectedFiles_Click(object sender, RoutedEventArgs e)
        {
            FileProvider.SelectAll();
        }

        protected void RemoveAllSelectedFiles_Click(object sender, RoutedEventArgs e)
        {
            FileProvider.RemoveAllSelected();
        }

        protected void ScrollBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Control control = sender as Control;
            // The clicked element's visual parent is expected to be the Track, so the point is
            // measured along the track.
            System.Windows.Controls.Primitives.Track track = System.Windows.Media.VisualTreeHelper.GetParent(control) as System.Windows.Controls.Primitives.Track;
            _verticalLastMouseDown = e.GetPosition(track);
        }

        /// <summary>
        /// A click in the page area scrolls so that the clicked point ends up centred in the
        /// viewport.
        /// </summary>
        protected void ScrollBarRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            Control control = sender as Control;
            System.Windows.Controls.Primitives.Track track = System.Windows.Media.VisualTreeHelper.GetParent(control) as System.Windows.Controls.Primitives.Track;

            // Orientation is inferred from the track's shape: taller than wide means vertical.
            double maxPosition = track.ActualWidth < track.ActualHeight ? _verticalLastMouseDown.Y : _verticalLastMouseDown.X;
            double maxTrackLength = Math.Max(track.ActualHeight, track.ActualWidth);
            // Example: a track 200 high clicked at 150 gives 0.75; a viewport of 100 on an extent
            // of 400 subtracts 0.125, giving 0.625 and an offset of 250, which centres the view on
            // 300.
            double desiredOffset = maxPosition / maxTrackLength;

            Control th = control.TemplatedParent as Control;
            // The repeat button's templated parent is the scrollbar, and the scrollbar's templated
            // parent is the ScrollViewer.
            ScrollViewer sv = th.TemplatedParent as ScrollViewer;

            // determine if this vertical or horizontal scrollbar
            if (track.ActualWidth < track.ActualHeight) // vertical
            {
                desiredOffset = desiredOffset - ((sv.ActualHeight / sv.ExtentHeight) / 2.0);
                // Clamped at 0 so that clicks near the start do not produce a negative offset.
                desiredOffset = desiredOffset < 0.0 ? 0.0 : desiredOffset;

                sv.ScrollToVerticalOffset(sv.ExtentHeight * desiredOffset);
            }
            else // horizontal
            {
                desiredOffset = desiredOffset - ((sv.ActualWidth / sv.ExtentWidth) / 2.0);
                desiredOffset = desiredOffset < 0.0 ? 0.0 : desiredOffset;

                sv.ScrollToHorizontalOffset(sv.ExtentWidth * desiredOffset);
            }

        }

        protected virtual void NumberOfSelectedFilesChanged(int numSelectedFiles, IFile file)
        {
            // Returns early when there is no limit or the count is still within it.
            if (MaxNumberOfFiles == null || MaxNumberOfFiles < 1 || numSelectedFiles <= MaxNumberOfFiles)
                return;

            // In single-file mode, a new selection replaces the old one: the first selected file
            // that is not the new one is deselected, and no event is raised.
            if (MaxNumberOfFiles == 1)
            {
                var oldSelection = FileProvider.SelectedFiles.Where(f => f != file).FirstOrDefault();
                oldSelection.IsSelected = false;
            }
            else
            {
                // With a larger limit, the newly selected file is undone and
                // MaxNumberOfFilesExceeded is raised; the event is still raised when the file is
                // null.
                if (file != null)
                    file.IsSelected = false;
                RaiseMaxNumberOfFilesExceeded();
            }

        }


        /// <summary>
        /// These part accessors return null unless a subclass overrides them to expose elements
        /// from its template.
        /// </summary>
        protected virtual RpButton UpOneLevelButton { get { return null; } }
        protected virtual ScrollViewer FoldersScrollViewer { get { return null; } }
        protected virtual ItemsControl FilesListItemsControl { get { return null; } }
        protected virtual ScrollViewer FilesScrollViewer { get { return null; } }
        protected virtual ScrollViewer SelectedFilesScrollViewer { get { return null; } }

        void SetCurrentFileContainer(IFileContainer container, bool raiseUpdateStart)
        {
            // Forwards with stopFileProvider set to true.
            SetCurrentFileContainer(container, true, raiseUpdateStart);
        }

        void SetCurrentFileContainer(IFileContainer container, bool stopFileProvider, bool raiseUpdateStart)
        {
            // A button whose data context is not a container leads nowhere.
            if (container == null)
                return;

            // Stays disabled until the end-of-load callback recomputes it.
            IsSelectAllEnabled = false;

            if (raiseUpdateStart)
                RaiseFoldersAndFilesUpdateStart();

            // Files and the current container are replaced before the load starts, so files for
            // the new container pass the owner check and land in the fresh collection.
            Files = new ObservableCollection<IFile>();

            _currentFileContainer = container;

            // Recorded so that up-one-level can return here.
            _parentFileContainer = container.Parent;

            FileProvider.BeginSetSelectedFileContainer(container);

            IsUpOneLevelEnabled = container != null && container.Parent != null;
        }

        void RaiseFoldersAndFilesUpdateStart()
        {
            if (FoldersAndFilesUpdateStart == null)
                return;
            // Each subscriber is called separately and its exceptions are swallowed, so one
            // failing handler neither stops the others nor interrupts navigation.
            foreach (var stDelegate in FoldersAndFilesUpdateStart.GetInvocationList())
            {
                try
                {
                    var eh = (EventHandler<EventArgs>)stDelegate;
                    eh(this, new EventArgs());
                }
                catch
                {
                    //do nothing
                }
            }
        }

        void RaiseFoldersAndFilesUpdateEnd()
        {
            if (FoldersAndFilesUpdateEnd == null)
                return;
            // Same isolated, exception-swallowing invocation as the start event.
            foreach (var stDelegate in FoldersAndFilesUpdateEnd.GetInvocationList())
            {
                try
                {
                    var eh = (EventHandler<EventArgs>)stDelegate;
                    eh(this, new EventArgs());
                }
                catch
                {
                    //do nothing
                }
            }
        }

        protected void RaiseMaxNumberOfFilesExceeded()
        {
            if (MaxNumberOfFilesExceeded == null)
                return;
            // Handlers are invoked one by one; an exception in one does not stop the rest.
            foreach (var stDelegate in MaxNumberOfFilesExceeded.GetInvocationList())
            {
                try
                {
                    var eh = (EventHandler<EventArgs>)stDelegate;
                    eh(this, new EventArgs());
                }
                catch
                {
                    //do nothing
                }
            }
        }

        protected void RaiseUploadFiles(object sender)
        {
            if (UploadFiles == null)
                return;
            // Invoked per handler with the caller's sender, and exceptions are ignored.
            foreach (var stDelegate in UploadFiles.GetInvocationList())
            {
                try
                {
                    var eh = (EventHandler<EventArgs>)stDelegate;
                    eh(sender, new EventArgs());
                }
                catch
                {
                    //do nothing
                }
            }
        }


        #endregion

        #region private classes
        /// <summary>
        /// Treats extensions as equal regardless of surrounding whitespace, leading dots and case.
        /// </summary>
        private class FileExtensionComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                // Example: " .Png" and "png" both normalise to "png" and compare equal ignoring
                // case.
                string sx = x.Trim().TrimStart(new[] { '.' });
                return string.Compare(sx, y.Trim().TrimStart(new[] { '.' }), true) == 0;
            }

            public int GetHashCode(string obj)
            {
                // Hashes the same normalised, lowercased form, so values that Equals treats as
                // equal produce equal hashes.
                return obj.Trim().TrimStart(new[] { '.' }).ToLower().GetHashCode();
            }
        }


        #endregion
    }
}
