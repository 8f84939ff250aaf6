namespace Velneto.PM.Views.FileSelection
{
    using System;
    using System.ComponentModel;
    using Velneto.PM.Views.FileSelection.Tasks;

    /// <summary>
    /// Concrete implementation of <see cref="IFile"/>
    /// </summary>
    public class File<T> : IFile
    {
        private bool _isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="File{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the file.</param>
        /// <param name="id">The unique identifier for the file.</param>
        /// <param name="ownerId">The owner identifier for the file.</param>
        /// <param name="thumbnail">The thumbnail.</param> 
        public File(string name, string id, string ownerId, T thumbnail)
        {
            this.Name = name;
            this.ID = id;
            this.OwnerID = ownerId;
            this.Thumbnail = thumbnail;
            this.HighResolutionDownloadStatus = DownloadStatus.NotDownloaded;
        }

        /// <summary>
        /// Raises a property changed event for the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The invocation list is walked one handler at a time so one failing handler cannot
            // stop the others or reach the setter.
            if (this.PropertyChanged == null)
            {
                return;
            }

            foreach (PropertyChangedEventHandler handler in this.PropertyChanged.GetInvocationList())
            {
                try
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
                catch
                {
                    // ignore any errors that are encountered when calling the delegate
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public string ID { get; private set; }

        /// <summary>
        /// Gets or sets the owner identifier.
        /// </summary>
        /// <value>The owner identifier.</value>
        public string OwnerID { get; private set; }

        /// <summary>
        /// Gets or sets the high resolution file name.
        /// </summary>
        /// <value>The high resolution file name.</value>
        public string HighResolutionFileName { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public DownloadStatus HighResolutionDownloadStatus { get; set; }

        /// <summary>
        /// Gets or sets the file thumbnail image.
        /// </summary>
        public object Thumbnail { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                // The event is raised only on a real change, so assigning the same value does not
                // notify the bound toggle buttons again.
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Indicates whether the current file object is equal to another file object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(IFile other)
        {
            // Equality rests only on ID; name, owner and thumbnail are ignored. A null ID here
            // throws, and so does a null other.
            return this.ID.Equals(other.ID);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        /// <remarks><see cref="INotifyPropertyChanged"/> interface implementation.</remarks>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
