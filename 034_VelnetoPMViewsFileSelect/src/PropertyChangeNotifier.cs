using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace Velneto.PM.Views.FileSelect
{
// Contains several interfaces which notify subscribers when events are raised.
// Includes a traditional PropertyChanged event. Additionally, includes events for when a single property is modified, as well
// as when the property is a collection that is changed.
public class PropertyChangeNotifier : INotifyPropertyChanged, ICollectionChanged, INotifyCollectionChanged
{
	// PropertyChanged. Keeps track of properties changes in the system
	public event PropertyChangedEventHandler PropertyChanged;

	// Used for notifying for collection changes that are associated with properties
	public event EventHandler<CollectionChangedEventArgs> PropertyCollectionChanged;

	// Used for general collection changes. Parameters are like normal event collection modifications.
	public event NotifyCollectionChangedEventHandler CollectionChanged;

	/// <summary>
	/// Each subscriber is called separately and its exceptions are swallowed, so one failing
	/// handler never stops later handlers or the caller.
	/// </summary>
	protected void RaisePropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			foreach (var invoke in PropertyChanged.GetInvocationList())
			{
				PropertyChangedEventHandler handler = (PropertyChangedEventHandler)invoke;
				try
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}
				catch (Exception)
				{ /* Prevent errant delegates from crashing the caller */
				}
			}
		}
	}

	/// <summary>
	/// Carries the collection property name so listeners can filter on one collection, as
	/// ThumbnailListBase does with CollectionPropertyName.
	/// </summary>
	protected void RaisePropertyCollectionChanged(string propertyName, NotifyCollectionChangedAction action, object item)
	{
		if (PropertyCollectionChanged != null)
		{
			foreach (var invoke in PropertyCollectionChanged.GetInvocationList())
			{
				EventHandler<CollectionChangedEventArgs> handler = (EventHandler<CollectionChangedEventArgs>)invoke;
				try
				{
					handler(this, new CollectionChangedEventArgs(propertyName, action, item));
				}
				catch (Exception)
				{ /* Prevent errant delegates from crashing the caller */
				}
			}
		}
	}

	/// <summary>
	/// Uses the single-item NotifyCollectionChangedEventArgs constructor, which throws for Reset
	/// with a non-null item and for Move and Replace. The throw happens inside the try and is
	/// swallowed, so those subscribers are not notified.
	/// </summary>
	protected void RaiseCollectionChanged(NotifyCollectionChangedAction action, object item)
	{
		if (CollectionChanged != null)
		{
			foreach (var invoke in CollectionChanged.GetInvocationList())
			{
				NotifyCollectionChangedEventHandler handler = (NotifyCollectionChangedEventHandler)invoke;
				try
				{
					handler(this, new NotifyCollectionChangedEventArgs(action, item));
				}
				catch (Exception)
				{ /* Prevent errant delegates from crashing the caller */
				}
			}
		}
	}
}
}
