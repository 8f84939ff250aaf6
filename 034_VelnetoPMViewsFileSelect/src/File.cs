/*
 * Wraps one image file on disk as a selectable item. The constructor fills identity, sort and
 * display values from its FileInfo, then reads EXIF data to refine the sort date and thumbnail
 * rotation. A copy of the file to a path chosen through SetHighResolutionFileName can run
 * synchronously or as a queued background task. HighResolutionCopyProgress, raised through
 * property change notification, reports that copy: -1 for not started or reset, 0 once queued, and
 * 100 when finished or failed. The value only moves backwards when it is reset to -1.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

using Velneto.PM.Views.FileSelect.Tasks;

namespace Velneto.PM.Views.FileSelect
{
    public class File : PropertyChangeNotifier, IFile
    {
        #region Constants

        /// <summary>
        /// DateTime ticks are 100 ns, so ten million of them make one second.
        /// </summary>
        protected const double _TICKS_PER_SECOND = 10000000.0;

        #endregion

        #region Private Variables

        /// <summary>
        /// Shared by all instances; it stays negative until the first CreateID call seeds it and is
        /// bumped on each later call.
        /// </summary>
        private static long          _idUniquifier = -1;
        private        string        _thumbnailFileName;
        private        string        _highResolutionFileName;
        /// <summary>
        /// A value of -1 means no copy is in progress; the setter defines which changes are
        /// allowed.
        /// </summary>
        private        int           _highResolutionCopyProgress = -1;

        #endregion

        #region Constructors

        public File()
        {
        }

        public File( FileInfo info, long directoryId, int fileContainerIndex )
        {
            Data                   = info;
            ID                     = CreateID( info.FullName, info.CreationTime );
            SortDate               = info.CreationTime.Ticks;
            DisplayText            = info.Name;
            ThumbnailFileName      = info.FullName;
            SortFileContainerID    = directoryId;
            FileContainerIndex     = fileContainerIndex;
            ThumbnailRotation      = Rotation.Rotate0;

            // Runs after the defaults above so that EXIF values can override SortDate and
            // ThumbnailRotation.
            ExtractMetadata();
        }

        public static long CreateID( string fileId, System.DateTime creationTime )
        {
            // The loop below adds stringId times each character, which totals stringId squared.
            // For "ab" the sum is 97+98=195, and diskId becomes 195*195=38025.
            int     stringId   = fileId.Sum( c => (int)c );
            long    diskId   = 0;

            int     intValue = 1;
            foreach (char charValue in fileId)
            {
                intValue = (int)charValue;
                diskId  += stringId * intValue;
            }

            // The first call seeds the offset with the current time in whole seconds, and each
            // later call adds one. Two calls for the same path in one run therefore still get
            // different IDs.
            if (_idUniquifier < 0)
            {
                // Initialize unique file id only once per instance of the app
                _idUniquifier = (long)System.Math.Round( (double)System.DateTime.Now.Ticks / _TICKS_PER_SECOND );
            }
            else
            {
                _idUniquifier++;
            }

            diskId  += _idUniquifier;

            return diskId;
        }

        #endregion

        #region Private Functions

        protected virtual void ExtractMetadata()
        {
            // Only FileInfo data carries a readable path; any other Data keeps the defaults from
            // the constructor.
            if (Data is FileInfo)
            {
                ExtractFileInfoMetadata();
            }
        }

        protected virtual void ExtractFileInfoMetadata()
        {
            FileInfo fileInfo = Data as FileInfo;
            if (fileInfo == null)
            {
                return;
            }

            // The EXIF tags are read with MetadataExtractor (WPF's WIC metadata is Windows-only).
            IReadOnlyList<MetadataExtractor.Directory> directories;
            try
            {
                directories = MetadataExtractor.ImageMetadataReader.ReadMetadata( fileInfo.FullName );
            }
            catch (System.Exception)
            {
                // Unreadable or unsupported files keep their creation-time sort date and no
                // rotation.
                return;
            }
            ExifSubIfdDirectory exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            System.DateTime dateTaken;
            // DateTimeOriginal, the capture time, replaces the file creation time as the sort key
            // when present.
            if (exif != null && exif.TryGetDateTime( ExifDirectoryBase.TagDateTimeOriginal, out dateTaken ))
            {
                SortDate = dateTaken.Ticks;
            }
            ExifIfd0Directory ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            int orientation;
            if (ifd0 != null && ifd0.TryGetInt32( ExifDirectoryBase.TagOrientation, out orientation ))
            {
                // EXIF orientation values 3, 6 and 8 are the plain half-turn and quarter turns;
                // every other value leaves the rotation at Rotate0.
                switch (orientation)
                {
                    case 3:
                        ThumbnailRotation          = Rotation.Rotate180;
                        break;
                    case 6:
                        ThumbnailRotation          = Rotation.Rotate90;
                        break;
                    case 8:
                        ThumbnailRotation          = Rotation.Rotate270;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// HighResolutionFileName has a protected setter, so this is the public way to choose the
        /// copy target, and it must be set before either copy method runs.
        /// </summary>
        public void SetHighResolutionFileName( string fileName )
        {
            HighResolutionFileName = fileName;
        }

        public override string ToString()
        {
            return ThumbnailFileName;
        }

        /// <summary>
        /// Skips the copy when the target already exists, so an earlier copy is reused. Exceptions
        /// are handed back in err rather than thrown. The finally block marks progress 100 whether
        /// the copy succeeded, was skipped or failed.
        /// </summary>
        protected virtual void CopyHighResolutionFile( out System.Exception err )
        {
            err = null;

            try
            {
                if (System.IO.File.Exists( HighResolutionFileName ) == false)
                {
                    (Data as FileInfo).CopyTo( HighResolutionFileName );
                }
            }
            catch (System.Exception ex)
            {
                err = ex;
            }
            finally
            {
                HighResolutionCopyProgress = 100;
            }
        }

        #endregion

        #region API

        public System.Object Data
        {
            get;
            protected set;
        }

        public long ID
        {
            get;
            protected set;
        }

        public long SortDate
        {
            get;
            protected set;
        }

        public long SortFileContainerID
        {
            get;
            protected set;
        }

        public int FileContainerIndex
        {
            get;
            protected set;
        }

        public string DisplayText
        {
            get;
            protected set;
        }

        public string ThumbnailFileName
        {
            get
            {
                return _thumbnailFileName;
            }
            protected set
            {
                _thumbnailFileName = value;
                RaisePropertyChanged( "ThumbnailFileName" );
            }
        }

        public string HighResolutionFileName
        {
            get
            {
                return _highResolutionFileName;
            }
            protected set
            {
                _highResolutionFileName = value;
                RaisePropertyChanged( "HighResolutionFileName" );
            }
        }

        public Rotation ThumbnailRotation
        {
            get;
            protected set;
        }

        public int HighResolutionCopyProgress
        {
            get
            {
                return _highResolutionCopyProgress;
            }
            protected set
            {
                // Setting an equal value raises no notification.
                if (_highResolutionCopyProgress == value)
                {
                    return;
                }

                // Non-negative values below the current one are dropped, so progress never moves
                // backwards, while -1 (or anything lower) always gets through as a reset. Example:
                // at 50, setting 30 is ignored and setting -1 is applied.
                if (-1 < value && value < _highResolutionCopyProgress)
                {
                    return;
                }

                _highResolutionCopyProgress = value;
                RaisePropertyChanged( "HighResolutionCopyProgress" );
            }
        }

        /// <summary>
        /// Builds a priority-100 task that performs the copy from the task queue. The task is
        /// returned even when no queue exists; in that case progress is left unchanged and the task
        /// is never run.
        /// </summary>
        public virtual ITask CopyHighResolutionFileAsync()
        {
            // Create background copy task
            Task copyTask = new Task
                        (
                            t =>
                            {
                                // A task cancelled before it runs skips the copy and resets
                                // progress.
                                if (t.Status == TaskStatus.Canceled)
                                {
                                    // Reset progress
                                    HighResolutionCopyProgress = -1;
                                }
                                else
                                {
                                    System.Exception err;
                                    CopyHighResolutionFile( out err );
                                    // Copy failures are stored in the task's Error, so callers
                                    // watching the task can see them.
                                    if (err != null)
                                    {
                                        ( (Task)t ).Error = err;
                                    }
                                }
                            },
                            100
                        )
                        {
                            Name  = "CopyHighResolutionFileAsync",
                            Owner = this
                        };

            // The status listener keeps progress in step with the task: cancellation or timeout
            // resets it to -1, and completion pins it at 100.
            copyTask.TaskStatusChanged +=
            new System.Action<ITask>( t =>
            {
                switch (t.Status)
                {
                    case TaskStatus.Canceled  :
                    case TaskStatus.TimedOut  :
                        // Reset progress
                        HighResolutionCopyProgress = -1;
                        break;

                    case TaskStatus.Completed :
                        HighResolutionCopyProgress = 100;
                        break;
                }
            } );

            TaskQueue queue = TaskQueue.GetTaskQueue();
            if (queue != null)
            {
                // Progress is 0 while the task waits in the queue.
                HighResolutionCopyProgress = 0;
                queue.AddTask( copyTask );
            }

            return copyTask;
        }

        /// <summary>
        /// Blocking variant of the copy that rethrows whatever the shared copy routine captured.
        /// </summary>
        public virtual void CopyHighResolutionFile()
        {
            System.Exception err;
            CopyHighResolutionFile( out err );

            if (err != null)
            {
                throw err;
            }
        }

        #endregion
    }
}
