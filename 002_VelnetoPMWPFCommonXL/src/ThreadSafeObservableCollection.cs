/*
 * Collection whose change notifications reach each subscriber on its own dispatcher thread when
 * needed. Subscriptions live in a private delegate field that add and remove update with lock-free
 * compare-exchange loops, and OnCollectionChanged walks that field's invocation list. A handler
 * whose target is a DispatcherObject owned by another thread gets a queued Reset notification at
 * DataBind priority; other handlers are called directly with the original arguments.
 */
namespace Velneto.PM.WPF.CommonXL
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows.Threading;

    /// <summary>
    /// Thread Safe Observable Collection
    /// </summary>
    /// <typeparam name="T">Generic Type</typeparam>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Collection changed event handler
        /// </summary>
        private NotifyCollectionChangedEventHandler collectionChangedEvent;

        /// <summary>
        /// Collection Changed Event
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                NotifyCollectionChangedEventHandler original;
                NotifyCollectionChangedEventHandler compared;
                NotifyCollectionChangedEventHandler combined;

                original = this.collectionChangedEvent;
                // The swap succeeds only if the field still holds the value read; if another
                // thread changed it, CompareExchange returns the newer list and the loop retries
                // on it, so two concurrent adds both survive.
                do
                {
                    compared = original;
                    combined = (NotifyCollectionChangedEventHandler)System.Delegate.Combine(compared, value);
                    original = System.Threading.Interlocked.CompareExchange(ref this.collectionChangedEvent, combined, compared);
                }
                while (original != compared);
            }

            remove
            {
                NotifyCollectionChangedEventHandler original;
                NotifyCollectionChangedEventHandler compared;
                NotifyCollectionChangedEventHandler remaining;

                original = this.collectionChangedEvent;
                do
                {
                    compared = original;
                    // Removing the last handler leaves null, which OnCollectionChanged checks for.
                    remaining = (NotifyCollectionChangedEventHandler)System.Delegate.Remove(compared, value);
                    original = System.Threading.Interlocked.CompareExchange(ref this.collectionChangedEvent, remaining, compared);
                }
                while (original != compared);
            }
        }

        /// <summary>
        /// On Collection Changed Event Handlers
        /// </summary>
        /// <param name="e">Event argument</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // A local copy keeps a concurrent remove from nulling the field between the check and
            // the loop.
            NotifyCollectionChangedEventHandler collectionHandler = this.collectionChangedEvent;
            if (collectionHandler != null)
            {
                foreach (var item in collectionHandler.GetInvocationList())
                {
                    NotifyCollectionChangedEventHandler notifyhandler = (NotifyCollectionChangedEventHandler)item;
                    DispatcherObject dispatcherObject = notifyhandler.Target as DispatcherObject;
                    if (dispatcherObject != null)
                    {
                        Dispatcher dispatcher = dispatcherObject.Dispatcher;
                        if (dispatcher != null && !dispatcher.CheckAccess())
                        {
                            Dispatcher d = dispatcher;
                            d.BeginInvoke(
                                new System.Action(() =>
                                {
                                    // Reset makes the listener re-read the whole list, so it does
                                    // not depend on the original indexes, which later changes may
                                    // have shifted before the queued call runs.
                                    notifyhandler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                }),
                                DispatcherPriority.DataBind, null);

                            // Skips the direct call below so the handler is not invoked twice.
                            continue;
                        }
                    }

                    // Reached for handlers without a DispatcherObject target, with a null
                    // dispatcher, or already on their own thread.
                    notifyhandler(this, e);
                }
            }
        }
    }
}
