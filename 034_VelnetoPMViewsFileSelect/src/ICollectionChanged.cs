using System;
using System.Collections.Specialized;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// Raised when a collection held in a named property changes.
    /// </summary>
    public interface ICollectionChanged
    {
        event EventHandler<CollectionChangedEventArgs> PropertyCollectionChanged;
    }

    public class CollectionChangedEventArgs : EventArgs
    {
        public CollectionChangedEventArgs(string collectionPropertyName, NotifyCollectionChangedAction action, object item)
        {
            CollectionPropertyName = collectionPropertyName;
            Action = action;
            Item = item;
        }

        public string CollectionPropertyName { get; private set; }

        public NotifyCollectionChangedAction Action { get; private set; }

        /// <summary>
        /// The item added or removed, or a list of them.
        /// </summary>
        public object Item { get; private set; }
    }
}
