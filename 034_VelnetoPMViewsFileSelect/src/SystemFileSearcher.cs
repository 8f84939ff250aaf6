using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Velneto.PM.Views.FileSelect.Tasks;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// An implementation of FileSearcher that uses the System.IO classes to
    /// search for files.
    /// </summary>
    public class SystemFileSearcher : FileSearcher
    {
        /*********************************************************************/
        public class SearcherData
        {
            /// <summary/>
            public SearcherData(DriveInfo drive, IEnumerable<string> fileExtensions)
            {
                // Entries are normalized to a leading dot and lower case because lookups compare
                // against FileInfo.Extension lowered, so "JPG" and ".jpg" both match ".jpg".
                FileExtensions = fileExtensions.Select((e) => "." + e.TrimStart('.').ToLower()).ToList();
                Drive = drive;

                // add other extensions for any extra formatting we might allow, including uppercase
                foreach (var e in fileExtensions) FileExtensions.Add(e);
            }

            /// <summary/>
            public DriveInfo Drive { get; set; }

            /// <summary/>
            public List<string> FileExtensions { get; private set; }
        }

        #region Queueing functions
        /*********************************************************************/
        /// <summary>
        /// Queues a task to get the directories inside the current
        /// directory and adds them to the file containers.
        /// The task will queue a task to search for files in the
        /// new directories if any are found.
        /// </summary>
        /// <param name="parent"></param>
        private void QueueGetDirectories(DirectoryInfo parent)
        {
            Queue.AddTask(
                new Task<DirectoryInfo>(
                    new Action<ITask>((task) =>
                    {
                        // Each directory found gets its own first-file search and its own
                        // child-directory task, so the whole tree is walked breadth by queued
                        // tasks rather than by deep recursion on one stack.
                        DirectoryInfo dir = ((ITask<DirectoryInfo>)task).TaskState;

                        // add all directories
                        foreach (DirectoryInfo info in dir.EnumerateDirectories())
                        {
                            IFileContainer fileContainer = new FileContainer(info);
                            SearchForFirstAndQueueSearchForFiles(fileContainer);
                            QueueGetDirectories(info);
                        }
                    }),
                    (int)Priority.GetDirectories,
                    parent
                )
                {
                    Name = "GetDirectories (" + parent.FullName + ")",
                    Owner = this
                }
            );
            return;
        }

        /*********************************************************************/
        /// <summary>
        /// Searches for the first file in the folder and sets it this fileContainer thumbnail.
        /// Queues a search so that the rest of the files can be added.
        /// </summary>
        /// <param name="fileContainer">The file container to find a file for.</param>
        protected void SearchForFirstAndQueueSearchForFiles(IFileContainer fileContainer)
        {
            // A container already searched has all its files, so adding a first file again would
            // duplicate it.
            if (fileContainer.IsSearched) return;

            FileInfo info = null;
            int firstIndex = 0;
            try
            {
                // get the first supported file and its index
                var first = (fileContainer as FileContainer).Info.EnumerateFiles().Select((fi, i) => new { Info = fi, Index = i }).
                    FirstOrDefault((f) => (Data as SearcherData).FileExtensions.Contains(f.Info.Extension.ToLower()));
                if (first != null)
                {
                    info = first.Info;
                    firstIndex = first.Index;
                }
            }
            catch (Exception ex)
            {
                info = null;
                Log.LogErr("SearchForFirstAndQueueSearchForFiles - exception enumerating files. " + ex.ToString());
            }

            // check for something to do
            if (info == null) return;

            // create new file, it will create the thumbnail
            File file = new File(info, fileContainer.ID, firstIndex);
            // The file's own index, so the first file's high-resolution name lines up with what a
            // full search from index 0 would build.
            var highResFileName = Path.Combine(TempDirectory,
                FileSearcher.CreateFileName(
                "high",
                fileContainer.ID + firstIndex,
                fileContainer.ID.ToString(),
                firstIndex.ToString(),
                info.Extension.TrimStart('.')));
            file.SetHighResolutionFileName(highResFileName);
            fileContainer.ThumbnailFileName = file.ThumbnailFileName;
            // The container is only added once a supported file is found, so folders with no
            // supported files never appear, though their subfolders are still searched.
            AddFileContainer(fileContainer);
            AddFile(file);
            // FileCount starts at 1 for the file added here; SearchForFiles from the next index
            // adds the rest on top of it.
            fileContainer.FileCount = 1;

            // queue the task to search for the rest of the files
            Queue.AddTask(
                new Task<IFileContainer>(
                    new Action<ITask>((task) =>
                    {
                        IFileContainer fc = ((ITask<IFileContainer>)task).TaskState;
                        if (fc != null) SearchForFiles(fc, firstIndex + 1);
                    }),
                    (int)Priority.GetFiles,
                    fileContainer
                )
                {
                    Name = "GetFiles (" + info.FullName + ")",
                    Owner = this
                }
            );
        }

        /*********************************************************************/
        /// <summary>
        /// This function will add all of the searchable files in the given directory
        /// to the given fileContainer. Only new files will be added, already found files
        /// will be skipped.
        /// </summary>
        /// <param name="fileContainer">The directory to search.</param>
        /// <param name="index">The index to start at, all lower indexes will be skipped.</param>
        protected override void SearchForFiles(IFileContainer fileContainer, int index)
        {
            if (fileContainer.IsSearched)
                return;

            // add all files
            int countAdded = 0;
            try
            {
                var details = (fileContainer as FileContainer).Info.EnumerateFiles();
                FileInfo info = null;
                File f = null;
                // The enumerable is re-enumerated on every Count() and ElementAt() call, so each
                // pass walks the directory again; a file added or removed mid-loop shifts the
                // indexes.
                for (; index < details.Count(); index++)
                {
                    try
                    {
                        info = details.ElementAt(index);
                        if (!(Data as SearcherData).FileExtensions.Contains(info.Extension.ToLower()))
                            continue;
                        countAdded += 1;
                        // create new file, it will create the thumbnail
                        f = new File(info, fileContainer.ID, index);
                        // The ID passed here is the container ID plus the file index, so container
                        // 10 with index 3 and container 12 with index 1 both give 13; the other
                        // name parts keep the two apart.
                        var highResFileName = Path.Combine(TempDirectory,
                            FileSearcher.CreateFileName(
                            "high",
                            fileContainer.ID + index,
                            fileContainer.ID.ToString(),
                            index.ToString(),
                            info.Extension.TrimStart('.')));
                        f.SetHighResolutionFileName(highResFileName);
                    }
                    catch (Exception ex)
                    {
                        f = null;
                        Log.LogErr("SearchForFiles - exception getting file information. " + ex.ToString());
                    }

                    if (null != f)
                        AddFile(f);
                }
            }
            catch (Exception ex)
            {
                countAdded = -1;
                Log.LogErr("SearchForFiles - exception iterating over files. " + ex.ToString());
            }

            // A failure while iterating leaves IsSearched false and FileCount unchanged, so a
            // later call can search the container again from its start index.
            if (countAdded < 0) return;

            // update the fileCount
            fileContainer.FileCount = fileContainer.FileCount + countAdded;
            fileContainer.IsSearched = true;
        }

        #endregion

        #region FileSearcher Implementation

        /*********************************************************************/
        public override FileOrganization FilesOrganizedBy
        {
            get { return FileOrganization.Directory; }
        }

        /*********************************************************************/
        public override void Init()
        {
            base.Init();
        }

        #region Operations
        bool _isSearched = false;

        /*********************************************************************/
        public override void Activate()
        {
            // only do once.  A file tab can be active many times.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // The check runs on the dispatcher thread, so repeated Activate calls queued
                    // there see the flag set by the first one and the search starts once.
                    if (this._isSearched) return;
                    this._isSearched = true;

                    // this can be called multiple times and we would like to keep the same instance
                    base.Init();

                    // Thrown inside the dispatcher callback, so the exception surfaces on the UI
                    // thread rather than to the caller of Activate.
                    if (!(Data is SearcherData))
                        throw new InvalidOperationException("The Data property must be set to an instance of SystemFileSearcher.SearcherData.");

                    IsSearching = true;

                    // Recursively look for directories and files
                    Queue.AddTask(
                        new Task<SearcherData>(new Action<ITask>((task) =>
                        {
                            // the thumbnail for this drive section
                            SearcherData data = ((ITask<SearcherData>)task).TaskState;
                            SearchForFirstAndQueueSearchForFiles(new FileContainer(data.Drive.RootDirectory));
                            // Queue a task to get all of the directories an files underneath the root directory
                            // Any file found in the root directory will be added to the fileContainers
                            QueueGetDirectories(data.Drive.RootDirectory);
                        }),
                        (int)Priority.GetFilesGetDirectories, (Data as SearcherData))
                        {
                            Name = "QueueGetFilesGetDirectories",
                            Owner = this
                        });

                    // This relies on the queue running tasks by priority, so the done marker only
                    // clears IsSearching after the tasks above it that share the queue.
                    Queue.AddTask(new Task(new Action<ITask>((task) => { IsSearching = false; }), (int)Priority.FileSearchingDone)
                    {
                        Name = "FileSearchingDone",
                        Owner = this
                    });
                }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /*********************************************************************/
        public override void FileContainerSelected(IFileContainer fileContainer)
        {
            // The first supported file is looked up only to skip folders with nothing to show and
            // to name the task; the task itself searches from index 0.
            FileInfo info = null;
            try
            {
                // get the first supported file
                info = (fileContainer as FileContainer).Info.EnumerateFiles().
                    FirstOrDefault((fi) => (Data as SearcherData).FileExtensions.Contains(fi.Extension.ToLower()));
            }
            catch (Exception ex)
            {
                info = null;
                Log.LogErr("FileContainerSelected - exception enumerating files. " + ex.ToString());
            }

            // check for something to do
            if (info == null) return;

            //If user requests a fileContainer, prioritize data access to fileContainer the user was interested in.
            Queue.AddTask(
                new Task<IFileContainer>(
                    new Action<ITask>((task) =>
                    {
                        // Indicate we are searching for a user - this will cause UI to update
                        // so that user knows we are searching for them.
                        IsSearching = true;
                        // Starting at 0 is needed because a user may select a container that the
                        // background pass has not reached; if it is already searched the call
                        // returns at once.
                        SearchForFiles(((ITask<IFileContainer>)task).TaskState, 0);
                    }),
                    (int)Priority.UserRequestedGetFiles,
                    fileContainer
                )
                {
                    Name = "UserRequestedGetFiles (" + info.FullName + ")",
                    Owner = this
                }
            );

            // This marker may run after other IsSearching markers, so the flag reflects whichever
            // done task ran last.
            Queue.AddTask(new Task(new Action<ITask>((task) => { IsSearching = false; }), (int)Priority.FileSearchingDone)
            {
                Name = "FileSearchingDone",
                Owner = this
            });
        }

        #endregion

        #endregion
    }

    #region Converters
    /************************************************************************/
    /// <summary>
    /// 'Passes through' the single value.
    /// </summary>
    public class ObjectToImageSourceConverter : IValueConverter
    {
        #region IValueConverter Members
        /*********************************************************************/
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        /*********************************************************************/
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /************************************************************************/
    /// <summary>
    /// Converts the button tag to the graphics location of the button 
    /// graphic to be used for the passed in isPrssed state.  Will return
    /// null when no graphic exists for that button. Requires the button's
    /// IsPressed field be sent as the value.
    /// </summary>
    public class ConverterButtonTag : IValueConverter, IMultiValueConverter
    {
        /*********************************************************************/
        private string Convert(string buttonTag, bool isPressed, bool? isEnabled)
        {
            string path = null;
            // A null isEnabled means the state is unknown and is treated as enabled; only an
            // explicit false picks the disabled graphic.
            if (isEnabled.HasValue && !isEnabled.Value)
            {
                path = Velneto.RetailPlatform.Media.MediaSupport.Instance.GetButtonPath(buttonTag, Velneto.RetailPlatform.Media.ButtonGraphicType.Disabled);
            }
            else
            {
                path = Velneto.RetailPlatform.Media.MediaSupport.Instance.GetButtonPath(buttonTag, (isPressed ? Velneto.RetailPlatform.Media.ButtonGraphicType.Pressed : Velneto.RetailPlatform.Media.ButtonGraphicType.Normal));
            }
            // Blank paths become null so a binding shows no image instead of trying to load an
            // empty source.
            return string.IsNullOrWhiteSpace(path) ? null : path;
        }

        #region IValueConverter Members
        /*********************************************************************/
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tag = parameter as string;
            if (tag == null) return null;

            // if the value has an IsPressed property, use it. 
            var button = value as Button;
            // IsEnabled on a Button is never null, so a Button value can always select the
            // disabled graphic.
            if (button != null) return Convert(tag, button.IsPressed, button.IsEnabled);

            // otherwise assume not pressed
            return Convert(tag, false, null);
        }

        /*********************************************************************/
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IMultiValueConverter Members
        /*********************************************************************/
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tag = parameter as string;
            if (tag == null) return null;

            // A value array of length 1 gives only the pressed state; the enabled state stays
            // unknown.
            if (values.Length < 1) return null;

            // values[0] = value.IsPressed
            // values[1] = value.IsEnabled
            bool isPressed = false;
            bool? isEnabled = null;
            for (int i = 0; i < values.Length; ++i)
                switch (i)
                {
                    // A bound value that is unset or not a bool, for example
                    // DependencyProperty.UnsetValue before the binding resolves, counts as unknown.
                    case 0: isPressed = values[i] as bool? ?? false; break;
                    case 1: isEnabled = values[i] as bool?; break;
                }

            return Convert(tag, isPressed, isEnabled);
        }

        /*********************************************************************/
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /************************************************************************/
    /// <summary>
    /// Returns the thumbnail image of the file shown by a thumbnail control,
    /// sized for the given width and height, or null if not available.
    /// </summary>
    public class ConverterImageFilePath : IMultiValueConverter
    {
        /*********************************************************************/
        private System.Windows.Size GetImageSize(Size size)
        {
            double w = -1.0, h = -1.0;
            // NaN never equals itself with ==, but double.Equals treats NaN as equal to NaN, so
            // this test does detect a NaN width.
            if (!double.NaN.Equals(size.Width))
            {
                if (double.NaN.Equals(size.Height) != true &&
                    1.0 <= size.Height && 1.0 <= size.Width)
                {
                    w = size.Width; h = size.Height;
                }
            }

            // unable to determine the image size
            if (w < 0 && h < 0) return Size.Empty;

            // keep the image from being too small
            if (0.0 < w && 0.0 < h)
                while (w < 120.0 || h < 120.0)
                {
                    // Each side grows by half, and by at least 1, until both reach 120. For 50 by
                    // 100 the steps are 75x150, 112x225, 168x337, so the aspect ratio is kept only
                    // roughly.
                    w = Math.Max(w + 1.0, Math.Floor(w * 1.5));
                    h = Math.Max(h + 1.0, Math.Floor(h * 1.5));
                }

            return new System.Windows.Size(w, h);
        }

        /*********************************************************************/
        private BitmapImage GetImage(IFile file, Size imageSize)
        {
            if (file == null) return null;

            // check to see if the thumbnail has been created
            if (!System.IO.File.Exists(file.ThumbnailFileName)) return null;

            // check for enough space to display the image
            Size containerSize = imageSize;
            if (containerSize == Size.Empty) return null;

            // see if the frame for this item is already in the thumbnail cache,
            // format of the ending is "width height" of cached item, not the aspect ration
            // of the file container it is placed in.
            StringBuilder thumbnailKey = new StringBuilder(file.ThumbnailFileName);
            // The size is part of the key so the same file decoded at different sizes is cached
            // separately, for example "thumb.jpg w168 h337".
            thumbnailKey.Append(" w");
            thumbnailKey.Append(imageSize.Width);
            thumbnailKey.Append(" h");
            thumbnailKey.Append(imageSize.Height);
            var key = thumbnailKey.ToString();
            BitmapImage thumbnail = ThumbnailCache.GetThumbnail(key);
            if (thumbnail == null)
            {
                // be sure directory is there
                if (!System.IO.Directory.Exists(Path.GetDirectoryName(file.ThumbnailFileName))) return null;

                // create a bitmap frame to start with, do not cache this file as we will
                // cache the width and size that it is displayed at later
                BitmapFrame bitmapFrame = null;
                try
                {
                    // DelayCreation with no caching reads only the header for the pixel size, so
                    // the file is not kept open or decoded at full size here.
                    bitmapFrame = BitmapFrame.Create(new Uri(file.ThumbnailFileName), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                }
                catch (Exception ex)
                {
                    string file2Log = file.ThumbnailFileName;
                    LogError("GetImage - exception creating a BitmapFrame from file '" + (file2Log ?? "NULL") + "'." + Environment.NewLine + ex.ToString());
                }

                if (bitmapFrame == null) return null;

                // now create a thumbnail
                try
                {
                    // Scale to the display container.  Determine which side to compare against by using as a
                    // reference the relative aspect to that of the display container.
                    double cRatio = imageSize.Height / imageSize.Width;
                    // For 90 and 270 degree rotations the frame's sides are swapped, so the ratio
                    // is taken as width over height to match the rotated picture.
                    double fRatio = ((file.ThumbnailRotation == Rotation.Rotate0) || (file.ThumbnailRotation == Rotation.Rotate180)) ? bitmapFrame.Height / bitmapFrame.Width : bitmapFrame.Width / bitmapFrame.Height;
                    // A picture taller relative to its width than the container is sized by
                    // height, otherwise by width, so the decoded image fits the container on its
                    // limiting side.
                    bool? hasWidthLonger = (fRatio < cRatio) ? true : false;

                    thumbnail = new BitmapImage();
                    thumbnail.BeginInit();
                    thumbnail.UriSource = new Uri(file.ThumbnailFileName);
                    // Setting only one decode dimension lets the decoder keep the aspect ratio for
                    // the other side.
                    if (hasWidthLonger == true) thumbnail.DecodePixelWidth = (int)Math.Round(containerSize.Width);
                    else thumbnail.DecodePixelHeight = (int)Math.Round(containerSize.Height);
                    // Rotation on a BitmapImage must be set between BeginInit and EndInit; setting
                    // it later has no effect.
                    thumbnail.Rotation = (System.Windows.Media.Imaging.Rotation)file.ThumbnailRotation;
                    thumbnail.EndInit();

                    // freeze the thumbnail in the cache, this will also put tut thumbnail in the full thumbnail 
                    // cache using the key to identify the size and location
                    ThumbnailCache.AddThumbnail(key, thumbnail, true);
                }
                catch (Exception ex)
                {
                    string file2Log = file.ThumbnailFileName;
                    // A partly built BitmapImage is never cached nor returned.
                    thumbnail = null;
                    LogError("GetImage - exception creating the thumbnail BitmapImage from file '" + (file2Log ?? "NULL") + "'." + Environment.NewLine + ex.ToString());
                }
            }

            return thumbnail;
        }

        /*********************************************************************/
        /// <summary>
        /// logs a message giving the current stack
        ///
        /// The first argument in the opening of the log message.  Can be a format
        /// placeholder with elements from other arguments to be inserted.
        /// </summary>
        /// <param name="message">
        /// The first argument in the opening of the log message.  Can be a
        /// format placeholder with elements from other arguments to be
        /// inserted.
        /// </param>
        /// <param name="args">Arguments used in the message.</param>
        protected void LogError(string message, params object[] args)
        {
            var logger = RetailPlatform.Logging.GlobalEventLogger.GlobalLogger;
            string logMessage = message;

            // Formatting only happens when arguments are given, so a message holding literal
            // braces is safe to pass without arguments.
            if (args != null && 0 < args.Length)
            {
                logMessage = String.Format(
                    message,
                    args);
            }

            // Add a calling information portion to the message for debug help.
            // Use .ToString() for a readable message, not the native identifier.
            StackTrace caller = new StackTrace(1, true);
            // The stack trace skips one frame so it starts at the caller of LogError rather than
            // at LogError itself.
            logger.LogEvent("FileSelect.ConverterImageFilePath", RetailPlatform.Logging.EventSeverity.Error,
                0, logMessage + Environment.NewLine + caller.ToString());
        }

        #region IMultiValueConverter Members
        /*********************************************************************/
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings pass DependencyProperty.UnsetValue while a source is still unresolved;
            // returning null shows nothing until all three values arrive.
            if (values[0] == null || values[0] == DependencyProperty.UnsetValue) return null;
            if (values[1] == null || values[1] == DependencyProperty.UnsetValue) return null;
            if (values[2] == null || values[2] == DependencyProperty.UnsetValue) return null;

            // The cast to double throws if the bound width or height is not a boxed double.
            var contentSize = new Size((double)values[1], (double)values[2]);
            Size imageSize = GetImageSize(contentSize);
            if (imageSize == Size.Empty) return null;

            IFile file = null;
            // A collection thumbnail shows its display thumbnail's file; any other control type
            // leaves file null and the converter returns null.
            if (values[0] is ThumbnailOfThumbnailCollection)
            {
                var thumb = ((ThumbnailOfThumbnailCollection)values[0]).DisplayThumbnail;
                if (thumb != null) file = thumb.DataContext as IFile;
            }
            else if (values[0] is Thumbnail)
            {
                file = ((Thumbnail)values[0]).DataContext as IFile;
            }

            return GetImage(file, imageSize);
        }

        /*********************************************************************/
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /************************************************************************/
    /// <summary>
    /// This converter will take a file extension as input and return
    /// a tag that is converted to a graphic.
    /// </summary>
    public class FileExtensionToButtonGraphicTagConverter : IValueConverter, IMultiValueConverter
    {
        #region Constants
        private const string _DOC_TAG = "FileSelection.Document";
        private const string _IMG_TAG = "FileSelection.Image";
        private const string _PDF_TAG = "FileSelection.PDF";
        private const string _DEFAULT_TAG = _DOC_TAG;
        #endregion

        #region Converter Functions
        string DoConvert(string fileName, bool isSelected)
        {
            // Unknown or missing extensions fall back to the document graphic, and "doc" maps to
            // it explicitly.
            var tag = _DEFAULT_TAG;
            if (!string.IsNullOrEmpty(fileName))
            {
                var ext = Path.GetExtension(fileName).TrimStart('.').ToLower();
                switch (ext)
                {
                    case "pdf": tag = _PDF_TAG; break;
                    case "jpeg": tag = _IMG_TAG; break;
                    case "jpg": tag = _IMG_TAG; break;
                    case "bmp": tag = _IMG_TAG; break;
                    case "tiff": tag = _IMG_TAG; break;
                    case "tif": tag = _IMG_TAG; break;
                    case "png": tag = _IMG_TAG; break;
                    case "doc": tag = _DOC_TAG; break;
                }
            }

            // The selected variant is formed by suffixing ".Selected", so each tag needs a
            // matching selected graphic.
            if (isSelected) tag += ".Selected";

            return tag;
        }

        #region IValueConverter Members
        /*********************************************************************/
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DoConvert(
                value as string,
                (parameter != null && parameter is string && (parameter as string).Equals("Selected")));
        }

        /*********************************************************************/
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IMultiValueConverter Members
        /*********************************************************************/
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = null;
            bool? isSelected = null;
            // Values are matched by type, not position; if several strings or bools are bound, the
            // last one of each wins.
            foreach (var val in values)
                if (val is string) fileName = (string)val;
                else if (val is bool) isSelected = (bool)val;

            return DoConvert(fileName, isSelected == true);
        }

        /*********************************************************************/
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion
    }
    #endregion
}
