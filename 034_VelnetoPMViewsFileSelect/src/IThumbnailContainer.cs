/*
 * Exposes a read-only thumbnail list alongside item-arrival, clearing and select-all operations,
 * and reports changes through notification interfaces.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Velneto.PM.Views.FileSelect
{
    public interface IThumbnailContainer : INotifyPropertyChanged, ICollectionChanged
    {
        ReadOnlyCollection<Thumbnail> Thumbnails { get; }

        void ItemArrived(object item);
        void ClearItems();
        void SelectAllItems();
    }
}
