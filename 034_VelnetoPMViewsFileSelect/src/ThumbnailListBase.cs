/*
 * Keeps a local Items collection of Thumbnail controls in step with a data context that implements
 * IThumbnailContainer. When the data context changes to such a container, the control subscribes
 * to its PropertyCollectionChanged event and queues each notification on the application
 * dispatcher at Background priority, so Items changes only on the UI thread. Notifications are
 * filtered by CollectionPropertyName. Add inserts through AddThumbnailToItems, Remove and Reset
 * delete, Move reorders Items to match the container's Thumbnails, and Replace is ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Linq;

namespace Velneto.PM.Views.FileSelect
{
	// Controls the thumbnail list collection and interaction.
	public class ThumbnailListBase : UserControl
	{
		/// <summary>
		/// Background priority runs queued collection updates after higher-priority input and
		/// rendering work.
		/// </summary>
		public const DispatcherPriority UpdateCollectionPriority = DispatcherPriority.Background;

		public ObservableCollection<Thumbnail> Items { get; set; }

		public static readonly DependencyProperty CollectionPropertyNameProperty =
			DependencyProperty.Register(
				"CollectionPropertyName",
				typeof(string),
				typeof(ThumbnailListBase));

		public string CollectionPropertyName
		{
			get
			{
				return GetValue(CollectionPropertyNameProperty) as string;
			}
			set
			{
				SetValue(CollectionPropertyNameProperty, value);
			}
		}

		public static readonly DependencyProperty IsInactiveProperty =
			DependencyProperty.Register(
				"IsInactive",
				typeof(bool),
				typeof(ThumbnailListBase));

		public bool IsInactive
		{
			get
			{
				return (bool)GetValue(IsInactiveProperty);
			}
			set
			{
				SetValue(IsInactiveProperty, value);
			}
		}

		public static readonly DependencyProperty ScrollViewerStyleProperty =
			DependencyProperty.Register(
				"ScrollViewerStyle",
				typeof(Style),
				typeof(ThumbnailListBase));

		public Style ScrollViewerStyle
		{
			get
			{
				return GetValue(ScrollViewerStyleProperty) as Style;
			}
			set
			{
				SetValue(ScrollViewerStyleProperty, value);
			}
		}

		public static readonly DependencyProperty ListViewStyleProperty =
			DependencyProperty.Register(
				"ListViewStyle",
				typeof(Style),
				typeof(ThumbnailListBase));

		public Style ListViewStyle
		{
			get
			{
				return GetValue(ListViewStyleProperty) as Style;
			}
			set
			{
				SetValue(ListViewStyleProperty, value);
			}
		}

		public ThumbnailListBase()
			: base()
		{
			Resources.MergedDictionaries.Add(SharedResources.GetSharedResources());
			Resources.MergedDictionaries.Add(SharedResources.GetResources(new Uri(SharedResources.ScrollbarResourcesUri, UriKind.Relative)));

			IsInactive = true;
			
			Items = new ObservableCollection<Thumbnail>();

			DataContextChanged += OnDataContextChanged;
			
			// Turns off the stylus press-and-hold gesture, which WPF otherwise treats as a
			// right-click with visual feedback.
			Stylus.SetIsPressAndHoldEnabled(this, false);
		}

		protected virtual void AddThumbnailToItems(Thumbnail thumbnail)
		{
			// If the file doesn't support file container index. Otherwise use the sorting index.
			IFile file = thumbnail.DataContext as IFile;

			if (file == null)
			{
				Items.Add(thumbnail);
			}
			// find the thumbnail with the sortable file container ID and part index before it, if any
			else
			{
				// With Items holding A(container 5, index 0), B(5, 1) and C(7, 0), adding D(5, 2)
				// finds B at position 1 and inserts D at 2, before C. Adding E(7, 1) finds C in
				// the last slot, so E is appended. LastOrDefault takes the last match in list
				// order, not the one with the highest index.
				Thumbnail last = Items.LastOrDefault(
					t =>
					{
						IFile iFile = t.DataContext as IFile;
						if (iFile == null) { return false; }
						return file.SortFileContainerID == iFile.SortFileContainerID &&
							iFile.FileContainerIndex < file.FileContainerIndex;
					});
				int lastIndex = last != null ? Items.IndexOf(last) : -1;

				// insert after that thumbnail, if no more exist after, insert at the end
				int newIndex = 0 <= lastIndex ? lastIndex + 1 : -1;
				// No match, or a match already in the last slot, both lead to an append.
				if (0 <= lastIndex && lastIndex + 1 < Items.Count)
				{
					Items.Insert(newIndex, thumbnail);
				}
				else
				{
					Items.Add(thumbnail);
				}
			}
		}

		protected virtual void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			IThumbnailContainer tc = e.NewValue as IThumbnailContainer;
			if (tc != null)
			{
				tc.PropertyCollectionChanged += (s, cce) =>
				{
					// The item and its property name are passed as arguments, while the action is
					// read from the captured event args when the queued call runs.
					Application.Current.Dispatcher.BeginInvoke((Action<string, object>)((property, obj) =>
					{
						// An empty CollectionPropertyName accepts notifications for every
						// property.
						if (!String.IsNullOrEmpty(CollectionPropertyName) && !property.Equals(CollectionPropertyName))
						{
							return;
						}

						switch (cce.Action)
						{
							case NotifyCollectionChangedAction.Add:
								if (obj is IEnumerable<Thumbnail>)
								{
									foreach (Thumbnail thumb in (IEnumerable<Thumbnail>)obj)
									{
										AddThumbnailToItems(thumb);
									}
								}
								else
								{
									AddThumbnailToItems(obj as Thumbnail);
								}
								break;
							case NotifyCollectionChangedAction.Remove:
								// Thumbnails not in Items are skipped, since
								// ObservableCollection.Remove then returns false.
								if (obj is IEnumerable<Thumbnail>)
								{
									foreach (Thumbnail thumb in (IEnumerable<Thumbnail>)obj)
									{
										Items.Remove(thumb);
									}
								}
								else
								{
									Items.Remove(obj as Thumbnail);
								}
								break;
							case NotifyCollectionChangedAction.Reset:
								Items.Clear();
								break;
							case NotifyCollectionChangedAction.Move:
								// find any thumbs in the list out of the sorted order and move them
								Thumbnail movedThumb = null;
								int from = -1, to = -1;
								// Walks the container's order, and each thumbnail found in Items
								// at another position moves to its container index, clamped to the
								// last slot. With container [X, Y, Z] and Items [Y, X, Z], X moves
								// from 1 to 0 at i=0, after which Y and Z already match.
								// Thumbnails not yet in Items are skipped.
								for (int i=0; i < tc.Thumbnails.Count; ++i)
								{
									movedThumb = tc.Thumbnails[i];
									from = Items.IndexOf(movedThumb);
									if (i != from && 0 <= from)
									{
										to = i < Items.Count ? i : Items.Count - 1;
										Items.Move(from, to);
									}
								}
								break;
							case NotifyCollectionChangedAction.Replace:
								break;
						}
					}), UpdateCollectionPriority, cce.CollectionPropertyName, cce.Item);
				};
			}
		}
	}
}
