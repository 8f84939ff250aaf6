/*
 * Groups arriving file thumbnails into one collection thumbnail per calendar day of the file's
 * SortDate, read as DateTime ticks. A new day creates its group and re-sorts all groups by
 * SortDate. An existing group switches its title, data context and display image to any earlier
 * file of that day.
 */
namespace Velneto.PM.Views.FileSelect
{
	using System;
	using System.Linq;

	public class ThumbnailContainerFileDates : ThumbnailContainerBase
	{
		#region Public Methods

		public override void ItemArrived(object item)
		{
			ThumbnailOfFile thumbOfFile = item as ThumbnailOfFile;
			if (thumbOfFile == null)
			{
				return;
			}

			IFile file = thumbOfFile.DataContext as IFile;
			if(file == null)
			{
				return;
			}

			var date = new DateTime(file.SortDate).Date;
			ThumbnailOfThumbnailCollection thumbOfDate = Thumbnails.FirstOrDefault(t => new DateTime(((IFile)t.DataContext).SortDate).Date == date) as ThumbnailOfThumbnailCollection;
			if (thumbOfDate == null)
			{
				thumbOfDate = ThumbnailOfThumbnailCollection.Create(file);
				thumbOfDate.Title = new DateTime(file.SortDate).ToShortDateString();
				thumbOfDate.DisplayThumbnail = thumbOfFile;
				AddThumbnail(thumbOfDate);
				RaisePropertyChanged("Thumbnails");

				lock (_thumbnails)
				{
					// Compares by the sign of the difference instead of returning it, because
					// casting a long difference to int could overflow and flip the order.
					_thumbnails.Sort((x, y) => { long diff = ((IFile)x.DataContext).SortDate - ((IFile)y.DataContext).SortDate; if (diff < 0) { return -1; } if (diff > 0) { return 1; } return 0; });
				}

				RaisePropertyCollectionChanged("Thumbnails", System.Collections.Specialized.NotifyCollectionChangedAction.Move, null);
			}
			else
			{
				// For example, a day group made from a 10:00 file that then receives an 08:00 file
				// now represents the 08:00 file.
				if (file.SortDate < ((IFile)thumbOfDate.DataContext).SortDate)
				{
					thumbOfDate.DataContext = file;
					thumbOfDate.Title = new DateTime(file.SortDate).ToShortDateString();
					thumbOfDate.DisplayThumbnail = thumbOfFile;
				}
			}
			if (!thumbOfDate.Items.Contains(thumbOfFile))
			{
				thumbOfDate.AddItem(thumbOfFile);
				thumbOfDate.ItemsCount = thumbOfDate.Items.Count;
			}
		}


		#endregion
	}
}
