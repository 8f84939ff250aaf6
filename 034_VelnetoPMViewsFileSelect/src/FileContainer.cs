/*
 * Describes one directory as a file container for the selector. It derives a numeric ID from the
 * path and creation time and a display name, and it holds a file count and a preview thumbnail
 * path that notify bindings when they change. Files are grouped under a container by matching
 * their SortFileContainerID against this ID.
 */
using System.IO;
using System.Linq;


namespace Velneto.PM.Views.FileSelect
{
    public class FileContainer : PropertyChangeNotifier, IFileContainer
    {
        #region Constants

        protected const double _TICKS_PER_SECOND     = 10000000.0;

        #endregion

        #region Private Variables

        private int _fileCount;
        private string _thumbnailFileName;

        #endregion

        #region Constructors

        public FileContainer()
        {
        }

        public FileContainer( DirectoryInfo info )
        {
            Data        = info;
            ID          = CreateID( info ); 
            // A root directory has no parent and gets an empty display name.
            DisplayText = info.Parent != null ? info.Name : "";
            IsSearched  = false; 
        }

        public static long CreateID( DirectoryInfo info )
        {
            // The ID is the character-code sum of the full path plus the UTC creation time in
            // whole seconds. For example, a path whose codes sum to 1000, created 1,234,567,890
            // seconds after the tick origin, gets 1234568890.
            return info.FullName.Sum( c => (int)c ) + (long)System.Math.Round( (double)info.CreationTimeUtc.Ticks / _TICKS_PER_SECOND );
        }

        #endregion

        #region API

        public override string ToString()
        {
            return DisplayText;
        }

        public DirectoryInfo Info
        {
            get
            {
                // Null when Data is not a DirectoryInfo, as after the parameterless constructor.
                return Data as DirectoryInfo;
            }
        }

        public object Data
        {
            get;
            protected set;
        }

        public long ID
        {
            get;
            protected set;
        }

        public int FileCount
        {
            get
            {
                return _fileCount;
            }
            set
            {
                // Setting an equal value raises no notification, here and in ThumbnailFileName.
                if (_fileCount == value)
                {
                    return;
                }

                _fileCount = value;
                RaisePropertyChanged( "FileCount" );
            }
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
            set
            {
                if (_thumbnailFileName == value)
                {
                    return;
                }

                _thumbnailFileName = value;
                RaisePropertyChanged( "ThumbnailFileName" );
            }
        }

        public bool IsSearched
        {
            get;
            set;
        }
        #endregion
    }
}
