namespace Velneto.PM.Views.FileSelection
{
	using Velneto.RetailPlatform.Gui.WPF;
	using Velneto.RetailPlatform.Logging;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Threading;

	public class FileSelectorControlBase : UserControl
	{
		#region Non-shared Properties

		protected ILoggingHelper Log
		{
			get
			{
				if (null == _log)
					_log = new LoggingHelper("FileSelectorControlBase");

				return _log;
			}
		}
		private ILoggingHelper _log;

		protected BralarenFileSystem MyBralarenFileSystem { get; set; }

		/// <summary>
		/// The base class dereferences these elements without null checks. A derived control that
		/// raises the matching events must return real elements from them.
		/// </summary>
		protected virtual RpButton UpToRootButton
		{
			get { return null; }
		}

		protected virtual ScrollViewer FoldersScrollViewer
		{
			get { return null; }
		}

		protected virtual ScrollViewer FilesScrollViewer
		{
			get { return null; }
		}

		protected virtual ScrollViewer SelectedFilesScrollViewer
		{
			get { return null; }
		}

		protected virtual ItemsControl FilesListItemsControl
		{
			get { return null; }
		}

		private Point _verticalLastMouseDown = new Point();

		private bool _stopLoadingFiles;

		#endregion Non-shared Properties

		#region Shared (Static) Properties

		public static readonly DependencyProperty FoldersProperty = DependencyProperty.Register("Folders", typeof(ObservableCollection<FileSystemInfoWrapper>), typeof(FileSelectorControlBase));
		public static readonly DependencyProperty FilesProperty = DependencyProperty.Register("Files", typeof(ObservableCollection<FileInfo>), typeof(FileSelectorControlBase));
		public static readonly DependencyProperty SelectedFilesProperty = DependencyProperty.Register("SelectedFiles", typeof(ObservableCollection<FileInfo>), typeof(FileSelectorControlBase));
		public static readonly DependencyProperty FolderStackProperty = DependencyProperty.Register("FolderStack", typeof(ObservableCollection<FileSystemInfoWrapper>), typeof(FileSelectorControlBase));
		public static readonly DependencyProperty IsRootFoldersProperty = DependencyProperty.Register("IsRootFolders", typeof(bool), typeof(FileSelectorControlBase));
		public static readonly DependencyProperty MaxNumberOfFilesProperty = DependencyProperty.Register("MaxNumberOfFiles", typeof(int?), typeof(FileSelectorControlBase));
		public static readonly DependencyProperty IsSelectAllEnabledProperty = DependencyProperty.Register("IsSelectAllEnabled", typeof(bool), typeof(FileSelectorControlBase));

		#endregion Shared (Static) Properties

		#region Events

		public event EventHandler<EventArgs> FoldersAndFilesUpdateStart;
		public event EventHandler<EventArgs> FoldersAndFilesUpdateEnd;
		public event EventHandler<EventArgs> UploadFiles;
		public event EventHandler<EventArgs> MaxNumberOfFilesExceeded;

		#endregion Events

		#region Non-shared Properties: Getters/Setters

		public List<KeyValuePair<string, string>> DriveVolumeLabels { get; set; }

		/// <summary>
		/// Null means no limit on the number of selected files.
		/// </summary>
		public virtual int? MaxNumberOfFiles
		{
			get { return (int?)GetValue(MaxNumberOfFilesProperty); }
			set { SetValue(MaxNumberOfFilesProperty, value); }
		}

		public ObservableCollection<FileSystemInfoWrapper> Folders
		{
			get { return (ObservableCollection<FileSystemInfoWrapper>)GetValue(FoldersProperty); }
			private set { SetValue(FoldersProperty, value); }
		}

		public ObservableCollection<FileInfo> Files
		{
			get { return (ObservableCollection<FileInfo>)GetValue(FilesProperty); }
			private set { SetValue(FilesProperty, value); }
		}

		public ObservableCollection<FileInfo> SelectedFiles
		{
			get { return (ObservableCollection<FileInfo>)GetValue(SelectedFilesProperty); }
			private set { SetValue(SelectedFilesProperty, value); }
		}

		public ObservableCollection<FileSystemInfoWrapper> FolderStack
		{
			get { return (ObservableCollection<FileSystemInfoWrapper>)GetValue(FolderStackProperty); }
			private set { SetValue(FolderStackProperty, value); }
		}

		public bool IsRootFolders
		{
			get { return (bool)GetValue(IsRootFoldersProperty); }
			private set { SetValue(IsRootFoldersProperty, value); }
		}

		public List<FileInfo> CurrentSelectedFiles
		{
			get { return MyBralarenFileSystem.SelectedFiles; }
		}

		public bool IsSelectAllEnabled
		{
			get { return (bool)GetValue(IsSelectAllEnabledProperty); }
			set { SetValue(IsSelectAllEnabledProperty, value); }
		}

		#endregion Non-shared Properties: Getters/Setters

		#region Constructors

		public FileSelectorControlBase()
		{
			Folders = new ObservableCollection<FileSystemInfoWrapper>();
			Files = new ObservableCollection<FileInfo>();
			SelectedFiles = new ObservableCollection<FileInfo>();
			FolderStack = new ObservableCollection<FileSystemInfoWrapper>();
			IsRootFolders = true;
			MyBralarenFileSystem = new BralarenFileSystem();
			MaxNumberOfFiles = null;
		}

		#endregion Constructors

		#region Event Handlers

		/// <summary>
		/// Loaded can fire more than once, for example when the control is re-added to the visual
		/// tree. Unsubscribing first keeps each handler attached once.
		/// </summary>
		protected void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Make sure we don't subscribe to these events more than one time.
			MyBralarenFileSystem.FoldersChanged -= MyBralarenFileSystem_FoldersChanged;
			MyBralarenFileSystem.FilesChanged -= MyBralarenFileSystem_FilesChanged;
			MyBralarenFileSystem.SelectedFilesChanged -= MyBralarenFileSystem_SelectedFilesChanged;

			MyBralarenFileSystem.FoldersChanged += MyBralarenFileSystem_FoldersChanged;
			MyBralarenFileSystem.FilesChanged += MyBralarenFileSystem_FilesChanged;
			MyBralarenFileSystem.SelectedFilesChanged += MyBralarenFileSystem_SelectedFilesChanged;
		}

		private void MyBralarenFileSystem_FoldersChanged(object sender, BralarenFileSystem.FolderChangedEventArgs e)
		{
			// BralarenFileSystem can raise this from a non-UI thread (the select-all handlers call it
			// from the thread pool). The call is re-posted to the dispatcher, because the bound
			// collections may only be touched on the UI thread.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.BeginInvoke(new EventHandler<BralarenFileSystem.FolderChangedEventArgs>(MyBralarenFileSystem_FoldersChanged), sender, e);
				return;
			}

			Folders.Clear();

			if (e.CurrentFolder != null)
			{
				// This is necessary to get the "Down One Level" button to work.
				UpToRootButton.Tag = e.CurrentFolder.Parent;
				// A null parent means the current folder is a drive root.
				IsRootFolders = (e.CurrentFolder.Parent == null);
			}
			else
			{
				IsRootFolders = true;

				if (MyBralarenFileSystem.Folders != null && 0 < MyBralarenFileSystem.Folders.Count)
				{
					// The first folder is the only top-level folder shown.
					var rootFolder = MyBralarenFileSystem.Folders[0];

					FolderStack.Clear();
					// Matches the drive by the first character of the root folder name. If no
					// label matches, the drive letter alone is used.
					var rootDrive = (from pair in DriveVolumeLabels.FindAll(pair => pair.Key.StartsWith(rootFolder.Name.Substring(0, 1)))
									 select pair.Value).FirstOrDefault();

					rootDrive = rootDrive ?? rootFolder.Name.Substring(0, 1); //If the volume label does not exists then show the label with the driver letter

					// Ensures exactly one trailing colon: "C" and "C:" both become "C:".
					rootDrive = rootDrive.TrimEnd(':') + ":";
					FolderStack.Add(new FileSystemInfoWrapper(rootFolder, rootDrive));

					// Loads the first root folder straight away. This raises FoldersChanged again,
					// this time with CurrentFolder set.
					MyBralarenFileSystem.BeginSetCurrentFolder(rootFolder);
				}
				return;
			}

			if (MyBralarenFileSystem.Folders != null && 0 < MyBralarenFileSystem.Folders.Count)
			{
				var driveList = new List<DirectoryInfo>();

				// Because of how we have our MenuList currently configured, we need to set the folder hierarchy to
				// the correct sort order before adding anything to the collection because any folders added later won't
				// be put in the correct spot.
				foreach (var folder in MyBralarenFileSystem.Folders)
				{
					if (folder.Parent != null)
					{
						// Don't add the root folder.
						Folders.Add(new FileSystemInfoWrapper(folder));
					}
					else
					{
						driveList.Add(folder);
					}
				}
				Folders.OrderByDescending(d => d.Text);
				if (0 < driveList.Count)
				{
					foreach (var rootFolder in driveList)
					{
						var volumeLabel = DriveVolumeLabels?.FindAll(pair => pair.Key.StartsWith(rootFolder.Name.Substring(0, 1)))
							.Select(pair => pair.Value)
							.FirstOrDefault();

						volumeLabel = volumeLabel ?? rootFolder.Name.Substring(0, 1);//If the volume label does not exists then show the label with the driver letter

						// Each root is inserted at index 0, so drives sit above the subfolders.
						// They end up in the reverse of their order in driveList.
						Folders.Insert(0, new FileSystemInfoWrapper(rootFolder, volumeLabel));
					}
				}
				FoldersScrollViewer.ScrollToHome();
			}
		}

		private void MyBralarenFileSystem_FilesChanged(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.BeginInvoke(new EventHandler<EventArgs>(MyBralarenFileSystem_FilesChanged), sender, e);
				return;
			}

			// Clears a stop request left over from an earlier navigation before the new load
			// starts. Otherwise the new folder's files would stop after the first pass.
			_stopLoadingFiles = false;

			Files.Clear();
			if (MyBralarenFileSystem.Files == null || MyBralarenFileSystem.Files.Count < 1)
			{
				FinishFilesChanged();
				return;
			}

			// Copies the list, so the file load already in progress keeps working on this snapshot
			// even if MyBralarenFileSystem.Files changes meanwhile.
			var queue = new List<FileInfo>(MyBralarenFileSystem.Files);
			queue.OrderByDescending(f => f.Name);
			Dispatcher.BeginInvoke(new Action<List<FileInfo>>(UpdateFiles), DispatcherPriority.Input, queue);
		}

		/// <summary>
		/// Adds one file per dispatcher pass at Input priority, so pending input is handled between
		/// items and the screen stays responsive. Each pass re-queues itself until the queue is
		/// empty or _stopLoadingFiles is set. Every exit path goes through FinishFilesChanged, so
		/// the update-end event fires whether loading finished or was stopped.
		/// </summary>
		private void UpdateFiles(List<FileInfo> queue)
		{
			if (_stopLoadingFiles || queue == null || queue.Count < 1)
			{
				queue = null;
				FinishFilesChanged();
				return;
			}

			Files.Add(queue[0]);
			queue.RemoveAt(0);
			Dispatcher.BeginInvoke(new Action<List<FileInfo>>(UpdateFiles), DispatcherPriority.Input, queue);
		}

		private void MyBralarenFileSystem_SelectedFilesChanged(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.BeginInvoke(new EventHandler<EventArgs>(MyBralarenFileSystem_SelectedFilesChanged), sender, e);
				return;
			}

			SelectedFiles.Clear();

			if (MyBralarenFileSystem.SelectedFiles != null && 0 < MyBralarenFileSystem.SelectedFiles.Count)
			{
				foreach (var selectedFile in MyBralarenFileSystem.SelectedFiles)
					SelectedFiles.Add(selectedFile);

				// Newly added selections appear at the end, so the strip is scrolled to show them.
				SelectedFilesScrollViewer.ScrollToRightEnd();
			}

			UpdateFileSelection();
		}

		public void AddFileExtensions(List<string> extensions)
		{
			MyBralarenFileSystem.AddFileExtensions(extensions.ToArray());
		}
		#endregion Event Handlers

		#region Button Click Event Methods

		protected void UpOneLevel_Click(object sender, RoutedEventArgs e)
		{
			// Stops the file list load for the folder being left, so its remaining files are not
			// added after navigation.
			_stopLoadingFiles = true;
			var button = sender as RpButton;
			var tag = button.Tag as DirectoryInfo;
			var wrapper = new FileSystemInfoWrapper(tag);
			UpdateFoldersAndFiles(wrapper);
		}

		protected void Folder_Click(object sender, RoutedEventArgs e)
		{
			// Stops the file list load for the folder being left, so its remaining files are not
			// added after navigation.
			_stopLoadingFiles = true;
			var folderWrapper = (sender as FrameworkElement).DataContext as FileSystemInfoWrapper;
			UpdateFoldersAndFiles(folderWrapper);
		}

		protected void File_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as RpToggleButton;
			var fileInfo = (sender as FrameworkElement).DataContext as FileInfo;

			if (button.RpIsSelected)
			{
				if (MaxNumberOfFiles != null)
				{
					// A limit of 1 makes a click replace the current selection instead of being
					// refused.
					if (MaxNumberOfFiles == 1 && 0 < SelectedFiles.Count)
					{
						// Remove the current selected file and select the new one.
						MyBralarenFileSystem.RemoveSelectedFiles(MyBralarenFileSystem.SelectedFiles.ToArray());
					}
					else if (1 < MaxNumberOfFiles && MaxNumberOfFiles < SelectedFiles.Count + 1)
					{
						// Too many files selected; tell the user and don't select the file the user clicked on.
						button.RpIsSelected = false;
						RaiseMaxNumberOfFilesExceeded();
						return;
					}
				}

				MyBralarenFileSystem.AddSelectedFiles(fileInfo);
			}
			else
				MyBralarenFileSystem.RemoveSelectedFiles(fileInfo);
		}

		protected void File_Loaded(object sender, EventArgs e)
		{
			var button = sender as RpToggleButton;
			var fileInfo = (sender as FrameworkElement).DataContext as FileInfo;
			// Item containers are created, and can be recreated, as the list scrolls. The toggle
			// state is restored from SelectedFiles by FullName, not by instance.
			button.RpIsSelected = SelectedFiles.Any(sf => sf.FullName.Equals(fileInfo.FullName));
		}

		protected void SelectedFile_Click(object sender, RoutedEventArgs e)
		{
			var fileInfo = (sender as FrameworkElement).DataContext as FileInfo;

			if (fileInfo == null)
				return;

			MyBralarenFileSystem.RemoveSelectedFiles(fileInfo);
		}

		protected void AddAllFilesToSelectedFiles_Click(object sender, RoutedEventArgs e)
		{
			// Use a worker thread because the addition and deletion of files takes a long time with a large number of files.
			ThreadPool.QueueUserWorkItem(delegate
			{
				// Add all of the files currently showing.
				MyBralarenFileSystem.AddSelectedFiles(MyBralarenFileSystem.Files.ToArray());
			});
		}

		protected void RemoveAllSelectedFiles_Click(object sender, RoutedEventArgs e)
		{
			// Use a worker thread because the addition and deletion of files takes a long time with a large number of files.
			ThreadPool.QueueUserWorkItem(delegate
			{
				MyBralarenFileSystem.RemoveSelectedFiles(MyBralarenFileSystem.SelectedFiles.ToArray());
			});
		}
		#endregion Button Click Event Methods

		#region Scroll Bar Event Methods

		protected void ScrollBar_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var control = sender as Control;
			var track = VisualTreeHelper.GetParent(control) as Track;
			_verticalLastMouseDown = e.GetPosition(track);
		}

		protected void ScrollBarRepeatButton_Click(object sender, RoutedEventArgs e)
		{
			var control = sender as Control;
			var track = VisualTreeHelper.GetParent(control) as Track;
			// A track taller than it is wide is treated as vertical, so the Y position of the
			// mouse-down is used; otherwise X is used.
			var mousePosition = track.ActualWidth < track.ActualHeight ? _verticalLastMouseDown.Y : _verticalLastMouseDown.X;
			var trackPosition = Math.Max(track.ActualHeight, track.ActualWidth);
			// The position of the mouse-down as a fraction of the track length. For example, Y 150
			// on a 300 px track gives 0.5.
			var percentageScrolled = mousePosition / trackPosition;
			var templatedControl = control.TemplatedParent as Control;
			var scrollViewer = templatedControl.TemplatedParent as ScrollViewer;

			if (track.ActualWidth < track.ActualHeight)
			{
				// Take the cursor to the middle of the scroll viewer.
				percentageScrolled -= (scrollViewer.ActualHeight / scrollViewer.ExtentHeight) / 2;
				percentageScrolled = (percentageScrolled < 0 ? 0 : percentageScrolled);

				scrollViewer.ScrollToVerticalOffset(scrollViewer.ExtentHeight * percentageScrolled);
			}
			else
			{
				// Take the cursor to the middle of the scroll viewer.
				percentageScrolled -= (scrollViewer.ActualWidth / scrollViewer.ExtentWidth) / 2;
				percentageScrolled = (percentageScrolled < 0 ? 0 : percentageScrolled);

				scrollViewer.ScrollToHorizontalOffset(scrollViewer.ExtentWidth * percentageScrolled);
			}
		}

		#endregion Scroll Bar Event Methods

		#region Non-event Methods

		public void ClearFileSystem()
		{
			RaiseFoldersAndFilesUpdateStart();
			MyBralarenFileSystem.Clear();
		}

		public void BeginAddDrives(List<DriveInfo> drives)
		{
			_stopLoadingFiles = false;
			RaiseFoldersAndFilesUpdateStart();
			MyBralarenFileSystem.BeginAddDrives(drives.ToArray());
		}

		public void StopLoadingFiles()
		{
			_stopLoadingFiles = true;
		}

		private void DebugWriteLine(string format, params object[] args)
		{
			var time = DateTime.Now;
			var prefix = $"{time.Hour.ToString("00")}:{time.Minute.ToString("00")}:{time.Second.ToString("00")}.{time.Millisecond.ToString("00")}";
		} //  DebugWriteLine

		private RpToggleButton GetFileControl(FileInfo fi)
		{
			FileInfo tmpFileInfo = fi;
			// The items source may hold a different FileInfo instance for the same path, so the
			// lookup falls back to matching FullName.
			if (!FilesListItemsControl.Items.Contains(fi))
			{
				tmpFileInfo = ((ObservableCollection<FileInfo>)FilesListItemsControl.Items.SourceCollection).FirstOrDefault(x => x.FullName.Equals(fi.FullName));
				if (tmpFileInfo == null)
				{
					return null;
				}
			}
			var obj = FilesListItemsControl.ItemContainerGenerator.ContainerFromItem(tmpFileInfo) as FrameworkElement;
			// Returns null when the item has no generated or loaded container, for example when it
			// is scrolled out of view. Callers skip such items, and File_Loaded sets their state
			// later.
			return obj == null || !obj.IsLoaded ? null : FilesListItemsControl.ItemTemplate.FindName("FileButton", obj) as RpToggleButton;
		}

		private void UpdateFileSelection()
		{
			if (SelectedFiles.Count < 1)
			{
				// Deselect all files - slightly more efficient than checking every item's selected status and then deselecting it if it is selected.
				foreach (var file in Files)
				{
					var button = GetFileControl(file);

					if (button != null && button.RpIsSelected)
						button.RpIsSelected = false;
				}
			}
			else
				foreach (var fi in Files)
				{
					var isSelected = SelectedFiles.Any(sf => sf.FullName.Equals(fi.FullName));

					var button = GetFileControl(fi);

					if (button != null && button.RpIsSelected != isSelected)
						button.RpIsSelected = isSelected;
				}
		}

		private delegate void FileSystemInfoWrapperHandler(FileSystemInfoWrapper folderWrapper);

		#region Update Events

		private void UpdateFoldersAndFiles(FileSystemInfoWrapper folderWrapper)
		{
			RaiseFoldersAndFilesUpdateStart();

			Log.LogInfo("UpdateFoldersAndFiles - BeginInvoking the BeginSetCurrentFolder() method.");
			// Disable the "select all" button and clear the contents of the files area before we do it; if
			// you don't do this, it causes some problems with not showing any folders on the first time around (not sure
			// why), and with the "select all" image showing on the wrong folder afterwards.

			Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
				(System.Windows.Forms.MethodInvoker) delegate
				{
					Log.LogInfo("UpdateFoldersAndFiles - about to call BeginSetCurrentFolder() method.");

					MyBralarenFileSystem.BeginSetCurrentFolder(folderWrapper.FileSystemObject as DirectoryInfo);

					// Sometimes the UI is told not to refresh until the new files come in - make sure none of the
					// previously loaded files are shown.
					IsSelectAllEnabled = false;
					Folders.Clear();
					Files.Clear();

					UpdateBreadcrumbs(folderWrapper);
				});
		} // UpdateFoldersAndFiles

		private void UpdateBreadcrumbs(FileSystemInfoWrapper folderWrapper)
		{
			if (folderWrapper.FileSystemObject == null)
			{
				FolderStack.Clear();
				return;
			}

			var wrapperToAdd = folderWrapper;
			// Only the first breadcrumb is relabelled, as upper-case text plus a colon. For
			// example, "c" becomes "C:".
			if (FolderStack.Count < 1)
				wrapperToAdd = new FileSystemInfoWrapper(folderWrapper.FileSystemObject, folderWrapper.Text.ToUpper() + ":");

			// With fewer than two entries the folder is appended without checking whether it is
			// already in the stack.
			if (FolderStack.Count < 2)
			{
				FolderStack.Add(wrapperToAdd);
				return;
			}

			var existingBreadcrumb = FolderStack.FirstOrDefault(bc => bc.FileSystemObject != null
																	  && bc.FileSystemObject.FullName.Equals(wrapperToAdd.FileSystemObject.FullName));

			if (existingBreadcrumb == null) // If the clicked folder is new, just add it.
			{
				FolderStack.Add(wrapperToAdd);
				return;
			}

			// If we have already been to this folder, remove it and all children from the folder stack. This makes it
			// so we won't end up with an infinitely long "breadcrumb path" if the user selects the same folder over and over.
			while (0 < FolderStack.Count && !FolderStack.Last().Equals(existingBreadcrumb))
				FolderStack.RemoveAt(FolderStack.Count - 1);
		}

		private void RaiseFoldersAndFilesUpdateStart()
		{
			if (FoldersAndFilesUpdateStart == null)
				return;

			// Each handler is called separately, so one that throws does not stop the remaining
			// handlers from running.
			foreach (var handler in FoldersAndFilesUpdateStart.GetInvocationList().Cast<EventHandler<EventArgs>>())
			{
				try { handler(this, new EventArgs()); }
				catch { } // Make sure we catch all exceptions in order to avoid them being delayed and re-thrown (bad for components doing event handling).
			}
		}

		private void RaiseFoldersAndFilesUpdateEnd()
		{
			if (FoldersAndFilesUpdateEnd == null)
				return;

			foreach (var handler in FoldersAndFilesUpdateEnd.GetInvocationList().Cast<EventHandler<EventArgs>>())
			{
				try { handler(this, new EventArgs()); }
				catch { } // Make sure we catch all exceptions in order to avoid them being delayed and re-thrown (bad for components doing event handling).
			}
		}

		private void RaiseMaxNumberOfFilesExceeded()
		{
			if (MaxNumberOfFilesExceeded == null)
				return;

			foreach (var handler in MaxNumberOfFilesExceeded.GetInvocationList().Cast<EventHandler<EventArgs>>())
			{
				try { handler(this, new EventArgs()); }
				catch { } // Make sure we catch all exceptions in order to avoid them being delayed and re-thrown (bad for components doing event handling).
			}
		}

		protected void RaiseUploadFiles(object sender)
		{
			if (UploadFiles == null)
				return;

			foreach (var handler in UploadFiles.GetInvocationList().Cast<EventHandler<EventArgs>>())
			{
				try { handler(sender, new EventArgs()); }
				catch { } // Make sure we catch all exceptions in order to avoid them being delayed and re-thrown (bad for components doing event handling).
			}
		}
		#endregion Update Events

		private void FinishFilesChanged()
		{
			// The "select all" should only be enabled if there are files to select.
			IsSelectAllEnabled = Files != null && 0 < Files.Count;
			RaiseFoldersAndFilesUpdateEnd();
		}

		#endregion Non-event Methods
	}
}
