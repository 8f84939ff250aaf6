/*
 * Model for one displayed thumbnail, holding its data context, a title and an image file name that
 * only subclasses can set.
 */
namespace Velneto.PM.Views.FileSelect
{
	public class Thumbnail : ModelBase
	{
		#region Private Fields

		private string _thumbnailImageFileName;

		#endregion

		#region Constructors

		protected Thumbnail(object dataContext)
		{
			DataContext = dataContext;
		}

		#endregion

		#region Public Properties

		public string Title
		{
			get;
			protected set;
		}

		public string ThumbnailImageFileName
		{
			get
			{
				return _thumbnailImageFileName;
			}

			// Raises a change notification on every set, even when the value is unchanged.
			protected set
			{
				_thumbnailImageFileName = value;
				RaisePropertyChanged("ThumbnailImageFileName");
			}
		}

		#endregion
	}
}
