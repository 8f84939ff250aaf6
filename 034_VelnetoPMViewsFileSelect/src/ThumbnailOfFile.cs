using System;
using System.Collections.Generic;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// The thumbnail of one file; IsSelected marks it as picked.
    /// </summary>
    public class ThumbnailOfFile : Thumbnail
    {
        private bool _isSelected;

        /// <summary>
        /// Protected, so instances come from Create.
        /// </summary>
        protected ThumbnailOfFile(IFile file) : base(file)
        {
            Title = file.DisplayText;
            ThumbnailImageFileName = file.ThumbnailFileName;
        }

        public static ThumbnailOfFile Create(IFile file)
        {
            return new ThumbnailOfFile(file);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // PropertyChanged is raised only on a real change, so bound views get no notice of
                // sets that change nothing.
                if (_isSelected == value) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>
    /// The thumbnail of a group of files (a folder, album or day), shown by one of its files.
    /// </summary>
    public class ThumbnailOfThumbnailCollection : Thumbnail
    {
        private readonly List<ThumbnailOfFile> _items = new List<ThumbnailOfFile>();
        private Thumbnail _displayThumbnail;
        private int _itemsCount;

        protected ThumbnailOfThumbnailCollection(object dataContext, string thumbnailFileName) : base(dataContext)
        {
            ThumbnailImageFileName = thumbnailFileName;
        }

        /// <summary>
        /// The file is the data context and lends its thumbnail image until DisplayThumbnail
        /// replaces it.
        /// </summary>
        public static ThumbnailOfThumbnailCollection Create(IFile file)
        {
            return new ThumbnailOfThumbnailCollection(file, file.ThumbnailFileName);
        }

        public static ThumbnailOfThumbnailCollection Create(FileContainer fileContainer)
        {
            return new ThumbnailOfThumbnailCollection(fileContainer, fileContainer.ThumbnailFileName);
        }

        /// <summary>
        /// The groupers name the group after they create it.
        /// </summary>
        public new string Title
        {
            get { return base.Title; }
            set
            {
                base.Title = value;
                RaisePropertyChanged("Title");
            }
        }

        public Thumbnail DisplayThumbnail
        {
            get { return _displayThumbnail; }
            set
            {
                _displayThumbnail = value;
                // A null display thumbnail keeps the last image name.
                if (value != null)
                    ThumbnailImageFileName = value.ThumbnailImageFileName;
                RaisePropertyChanged("DisplayThumbnail");
            }
        }

        /// <summary>
        /// Returns the live list, without taking the lock that AddItem and SortItems take.
        /// </summary>
        public IList<ThumbnailOfFile> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Set by the caller and kept apart from Items.Count, which it need not match.
        /// </summary>
        public int ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                RaisePropertyChanged("ItemsCount");
            }
        }

        public void AddItem(ThumbnailOfFile item)
        {
            lock (_items)
            {
                _items.Add(item);
            }
        }

        public void SortItems(Comparison<Thumbnail> comparison)
        {
            lock (_items)
            {
                // The lambda adapts the Comparison<Thumbnail> to the list's ThumbnailOfFile items.
                // List.Sort is not stable, so items that compare equal may change order.
                _items.Sort((a, b) => comparison(a, b));
            }
        }
    }

    /// <summary>
    /// A plain list of file thumbnails in the order they arrive.
    /// </summary>
    public class ThumbnailContainerFiles : ThumbnailContainerBase
    {
        public override void ItemArrived(object item)
        {
            // Items that are not a Thumbnail are dropped without notice.
            Thumbnail thumbnail = item as Thumbnail;
            if (thumbnail == null)
            {
                return;
            }
            AddThumbnail(thumbnail);
        }
    }
}
