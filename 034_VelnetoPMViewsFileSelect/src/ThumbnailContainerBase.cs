/*
 * Keeps a lock-guarded list of thumbnails for display and reports each change through collection
 * and ThumbnailsCount notifications. Adds skip thumbnails already present and removes skip ones
 * that are absent, so the list holds no duplicates. Notifications are raised after the lock is
 * released, and only when something changed. Readers get a copied snapshot through Thumbnails, and
 * deactivating or deleting the model empties the list.
 */
namespace Velneto.PM.Views.FileSelect
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System;
	using System.ComponentModel;
	using System.Collections.Specialized;

	public class ThumbnailContainerBase : ModelBase, IThumbnailContainer, INotifyPropertyChanged, ICollectionChanged
	{
		#region Protected Fields

		protected List<Thumbnail> _thumbnails = new List<Thumbnail>();

		#endregion

		#region Protected Methods

		protected virtual void AddThumbnail(Thumbnail thumbnail)
		{
			lock (_thumbnails)
			{
				if (_thumbnails.Contains(thumbnail))
				{
					return;
				}
				_thumbnails.Add(thumbnail);
			}
			RaisePropertyCollectionChanged("Thumbnails", NotifyCollectionChangedAction.Add, thumbnail);
			RaisePropertyChanged("ThumbnailsCount");
		}

		/// <summary>
		/// Raises a single Add notification carrying only the thumbnails actually added; if every
		/// one was already present, nothing is raised.
		/// </summary>
		protected void AddThumbnails(IEnumerable<Thumbnail> thumbnails)
		{
			List<Thumbnail> add = new List<Thumbnail>();
			lock (_thumbnails)
			{
				foreach (Thumbnail thumbnail in thumbnails)
				{
					if (!_thumbnails.Contains(thumbnail))
					{
						add.Add(thumbnail);
						_thumbnails.Add(thumbnail);
					}
				}
			}

			if (0 < add.Count)
			{
				RaisePropertyCollectionChanged("Thumbnails", NotifyCollectionChangedAction.Add, add);
				RaisePropertyChanged("ThumbnailsCount");
			}
		}

		protected void RemoveThumbnail(Thumbnail thumbnail)
		{
			lock (_thumbnails)
			{
				if (!_thumbnails.Contains(thumbnail))
				{
					return;
				}
				_thumbnails.Remove(thumbnail);
			}
			RaisePropertyCollectionChanged("Thumbnails", NotifyCollectionChangedAction.Remove, thumbnail);
			RaisePropertyChanged("ThumbnailsCount");
		}

		/// <summary>
		/// Mirrors AddThumbnails: one Remove notification lists only the thumbnails that were
		/// present.
		/// </summary>
		protected void RemoveThumbnails(IEnumerable<Thumbnail> thumbnails)
		{
			List<Thumbnail> remove = new List<Thumbnail>();
			lock (_thumbnails)
			{
				foreach (Thumbnail thumbnail in thumbnails)
				{
					if (_thumbnails.Contains(thumbnail))
					{
						remove.Add(thumbnail);
						_thumbnails.Remove(thumbnail);
					}
				}
			}

			if (0 < remove.Count)
			{
				RaisePropertyCollectionChanged("Thumbnails", NotifyCollectionChangedAction.Remove, remove);
				RaisePropertyChanged("ThumbnailsCount");
			}
		}

		#endregion

		#region Public Methods

		public override void Deactivate()
		{
			ClearItems();

			base.Deactivate();
		}

		public override void Delete()
		{
			ClearItems();
			base.Delete();
		}

		#endregion

		#region Public Virtual Methods

		/// <summary>
		/// Subclasses override this to place an arriving item; the base version throws.
		/// </summary>
		public virtual void ItemArrived(object item)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// An empty list returns without a Reset, so repeated clears raise no extra notifications.
		/// </summary>
		public virtual void ClearItems()
		{
			lock (_thumbnails)
			{
				if (_thumbnails.Count < 1)
				{
					return;
				}
				_thumbnails.Clear();
			}
			RaisePropertyCollectionChanged("Thumbnails", NotifyCollectionChangedAction.Reset, null);
			RaisePropertyChanged("ThumbnailsCount");
		}

		/// <summary>
		/// Requires each held thumbnail to be a ThumbnailOfFile, since the cast inside the loop
		/// throws InvalidCastException otherwise.
		/// </summary>
		public virtual void SelectAllItems()
		{
			lock (_thumbnails)
			{
				if (_thumbnails.Count < 1)
				{
					return;
				}

				foreach (Thumbnail tn in _thumbnails)
				{
					((ThumbnailOfFile)tn).IsSelected = true;
				}
			}
		}

		public virtual void DeselectAllItems()
		{
			lock (_thumbnails)
			{
				if (_thumbnails.Count < 1)
				{
					return;
				}

				foreach (Thumbnail tn in _thumbnails)
				{
					((ThumbnailOfFile)tn).IsSelected = false;
				}
			}
		}

		#endregion

		#region Public Properties

		public ReadOnlyCollection<Thumbnail> Thumbnails
		{
			get
			{
				ReadOnlyCollection<Thumbnail> thumbnails;
				lock (_thumbnails)
				{
					// The wrapper is over a copy of the list taken under the lock, so reading it
					// later does not touch the shared list.
					thumbnails = new ReadOnlyCollection<Thumbnail>(new List<Thumbnail>(_thumbnails));
				}
				return thumbnails;
			}
		}

		/// <summary>
		/// Counts a fresh snapshot, so each read copies the list under the lock.
		/// </summary>
		public int ThumbnailsCount
		{
			get
			{
				return Thumbnails.Count;
			}
		}

		#endregion
	}
}
