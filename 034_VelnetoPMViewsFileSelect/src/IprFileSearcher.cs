/*
 * Finds photos in the connected IPR albums and turns them into file containers and thumbnail
 * files, doing the work as prioritized tasks on the shared Queue. Activate queues the album fetch,
 * which caches the albums and then calls SearchForFiles for each album. That call loads the
 * album's photos, registers its container and downloads the first photo's thumbnail at once. The
 * rest of each album's thumbnails come from a later task. Selecting a container pauses any running
 * task and queues that container's thumbnails at priority 19. Photos are kept only when their
 * high-resolution extension is in the SearcherData extensions.
 */
namespace Velneto.PM.Views.FileSelect
{
	using Velneto.PM.Views.FileSelect.Tasks;
	using Velneto.RetailPlatform.Config;
	using Velneto.RetailPlatform.InternetConnector;
	using Velneto.RetailPlatform.IPRConnector;
	using Velneto.RetailPlatform.Logging;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.IO;

	public class IprFileSearcher : FileSearcher
	{
		#region Protected static readonly Properties

		protected const int _THUMBNAIL_DOWNLOAD_TASK_TIMEOUT_SECONDS = 15;

		#endregion

		#region Protected Fields

		/// <summary>
		/// Albums from the first successful fetch; while this is null the album task fetches them,
		/// and afterwards the cached array is reused.
		/// </summary>
		protected IPhotoAlbum[] _albums;

		#endregion

		#region Protected Properties

		/// <summary>
		/// Throws InvalidCastException if Data isn't a SearcherData, which Activate checks before
		/// queuing any task.
		/// </summary>
		protected IIprConnectorPhoto Connector
		{
			get
			{
				return ((SearcherData)Data).Connector;
			}
		}
        /// <summary>
        /// Returns an empty string when Data isn't a SearcherData or has no contact, which makes
        /// QueueGetAlbums fetch albums without a contact ID.
        /// </summary>
        protected string CurrentContactID
        {
            get
            {
                SearcherData data = this.Data as SearcherData;
                if (data == null)
                {
                    return string.Empty;
                }
                if (data.CurrentContactID == null)
                {
                    return string.Empty;
                }
                return data.CurrentContactID;
            }
        }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Tries the mimetype_to_extension table keyed by MIME type first. Failing that, it returns
		/// the first MimeTypes value name whose value equals the MIME type exactly. With no match,
		/// the blank result of the first lookup comes back.
		/// </summary>
		protected string GetFileExtensionForMimeType(string mimeType)
		{
			string mimeExtension = null;
			mimeExtension = Cfg.GetString(@"MimeTypes\mimetype_to_extension", mimeType);

			if (!string.IsNullOrWhiteSpace(mimeExtension))
			{
				return mimeExtension;
			}

			string[] mimeTypeKeys = Cfg.GetValueNames("MimeTypes");
			foreach (string key in mimeTypeKeys)
			{
				if (Cfg.GetString(@"MimeTypes", key).Equals(mimeType))
				{
					mimeExtension = key;
					break;
				}
			}

			return mimeExtension;
		}
		
		/// <summary>
		/// Prefers the extension of the URL's last path segment; for example '/a/b/photo.large.JPG'
		/// gives 'JPG' with its case kept. A segment without a dot, or no URL, falls back to the
		/// MIME type lookup.
		/// </summary>
		protected string GetFileExtensionForMediaResource(IMediaResource media)
		{
			string fileExtension = null;
			if (!string.IsNullOrWhiteSpace(media.URL))
			{
				Uri resourceUri = new Uri(media.URL);
				string path = resourceUri.GetComponents(UriComponents.Path, UriFormat.UriEscaped);
				string fileName = path.Split('/').LastOrDefault();
				if (-1 < fileName.IndexOf('.'))
				{
					fileExtension = fileName.Split('.').LastOrDefault();
				}
			}
			if (string.IsNullOrWhiteSpace(fileExtension) && !string.IsNullOrWhiteSpace(media.MimeType))
			{
				fileExtension = GetFileExtensionForMimeType(media.MimeType);
			}
			return fileExtension;
		}

		protected void QueueGetAlbums()
		{
			// Runs at priority 20 and checks the status first, so a task whose status is no longer
			// Active does nothing.
			Queue.AddTask(new Task((task) =>
			{
				if (task.Status != TaskStatus.Active)
				{
					return;
				}

				if (this._albums == null)
				{
					IInternetResponseData responseData = null;
					int albumCount;

                    if (string.IsNullOrEmpty(this.CurrentContactID))
                    {
                        responseData = this.Connector.GetAlbums(0, out albumCount, out this._albums);
                    }
                    else
                    {
                        responseData = this.Connector.GetAlbums(this.CurrentContactID, 0, out albumCount, out this._albums);
                    }
					
					// On failure the method returns before the album loop, so no album is searched
					// in this run.
					if (responseData.ResponseError != Error.Success)
					{
						Log.LogErr(string.Format("QueueGetAlbums - error getting albums from IPR. {0}", responseData.ResponseText));
						return;
					}
					Log.LogDebug(string.Format("QueueGetAlbums - '{0}' albums returned.", this._albums.Count()));
				}

				IEnumerable<IFileContainer> fileContainers = this.GetFileContainers();
				// A null container list becomes empty, so every album gets a new IprFileContainer.
				fileContainers = fileContainers == null ? (new IFileContainer[0]) : fileContainers;
				IFileContainer fileContainer = null;

				foreach (IPhotoAlbum album in this._albums)
				{
					if (task.Status != TaskStatus.Active)
					{
						break;
					}

					// Reuses the existing container with this album ID so its IsSearched flag and
					// files carry over; this requires every container's Data to be an IPhotoAlbum.
					fileContainer = fileContainers.FirstOrDefault(x => ((IPhotoAlbum)x.Data).ID == album.ID);
					if (fileContainer == null)
					{
						fileContainer = new IprFileContainer(album);
					}

					SearchForFiles(fileContainer, 0);
				}

			}, 20) { Name = "GetAlbums", Owner = this });
		}

		/// <summary>
		/// Returns null when the photo has no high-resolution resource or when that resource's
		/// extension can't be found or isn't allowed. Otherwise it returns a file, which gets a
		/// thumbnail only when a 160-size resource and its extension exist.
		/// </summary>
		protected IprFile CreateIprFileAndDownloadThumbnail(string albumId, long fileContainerId, IPhoto photo, int index)
		{
			IPhotoResource highResolution = IprFile.GetHighResolution(photo);
			if (highResolution == null)
			{
				return null;
			}
			string fileExtension = GetFileExtensionForMediaResource(highResolution);
			if(string.IsNullOrWhiteSpace(fileExtension))
			{
				Log.LogWarn(string.Format("QueueDownloadAlbumThumbnails - no file extension for high resolution mime type '{0}'.", highResolution.MimeType));
				return null;
			}

			// FileExtensions holds each allowed extension lowercased with a leading dot, so a
			// dotless "jpeg" from the URL is compared in that form.
			if (!((SearcherData)this.Data).FileExtensions.Contains('.' + fileExtension.TrimStart('.').ToLower()))
			{
				return null;
			}

			IprFile file = new IprFile(photo, fileContainerId, index: index, thumbnailFileName: null, highResolutionFileName: null);

			IPhotoResource thumbResource = IprFile.GetThumbnailResolution(photo, 160);
			if (thumbResource == null)
			{
				return file;
			}

			string thumbExtension = GetFileExtensionForMediaResource(thumbResource);
			if (string.IsNullOrWhiteSpace(thumbExtension))
			{
				Log.LogWarn(string.Format("QueueDownloadAlbumThumbnails - no file extension for thumbnail mime type '{0}'.", thumbResource.MimeType));
				return file;
			}
			string thumbSaveTo = null;
			int thumbCount = 1;
			// Counts up from 1 until the generated thumbnail name doesn't exist in TempDirectory;
			// for example, if numbers 1 and 2 are taken, 3 is used.
			while (true)
			{
				thumbSaveTo = Path.Combine(TempDirectory, FileSearcher.CreateFileName("thumb", thumbCount, albumId, photo.ID, thumbExtension.TrimStart('.')));
				if (!System.IO.File.Exists(thumbSaveTo))
				{
					break;
				}
				thumbCount++;
			}

			if (4 <= Log.LogLevel)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("CreateIprFileAndDownloadThumbnail - downloading thumbResource.");
				sb.AppendLine(string.Format("width: {0}", thumbResource.Width));
				sb.AppendLine(string.Format("height: {0}", thumbResource.Height));
				sb.AppendLine(string.Format("to file: {0}", thumbSaveTo));
				Log.LogDebug(sb.ToString());
			}
			thumbResource.DownloadToFile(2, file.DownloadTimeoutMS, thumbSaveTo, null);
			file.SetThumbnailFileName(thumbSaveTo);
			// The high-resolution name reuses the thumbnail's counter and extension, and nothing
			// is downloaded to it here.
			file.SetHighResolutionFileName(Path.Combine(TempDirectory, FileSearcher.CreateFileName("high", thumbCount, albumId, photo.ID, thumbExtension.TrimStart('.'))));

			return file;
		}

		/// <summary>
		/// Handles an album's first photo right away so the container has a cover thumbnail, then
		/// queues the rest at priority 30. A file whose thumbnail name matches the container's
		/// shows this was done before, so the download and the FileCount update are skipped.
		/// </summary>
		protected void SearchForFirstAndQueueDownloadAlbumThumbnails(IFileContainer fileContainer)
		{
			var album = fileContainer.Data as IPhotoAlbum;
			if (album == null)
			{
				return;
			}
			var firstPhoto = album.FirstOrDefault();
			if (firstPhoto == null)
			{
				return;
			}
			var firstFile = _files.FirstOrDefault(f => fileContainer.ThumbnailFileName != null && f.ThumbnailFileName == fileContainer.ThumbnailFileName) as IprFile;
			if (firstFile == null)
			{
				firstFile = CreateIprFileAndDownloadThumbnail(album.ID, fileContainer.ID, firstPhoto, 0);
				if (firstFile == null)
				{
					return;
				}
				fileContainer.ThumbnailFileName = firstFile.ThumbnailFileName;
				AddFile(firstFile);
				fileContainer.FileCount = album.MediaCount;
			}
			QueueDownloadAlbumThumbnails(fileContainer, 30);
		}

		protected void QueueDownloadAlbumThumbnails(IFileContainer fileContainer, int taskQueuePriority)
		{
			IPhotoAlbum album = fileContainer.Data as IPhotoAlbum;
			// Priority 19 is the value FileContainerSelected passes, so this name marks a
			// user-requested download.
			string taskName = (taskQueuePriority == 19)
				? "UserRequestedGetFiles ("
				: "DownloadAlbumThumbnails (";

			Queue.AddTask(new Task<IFileContainer>((task) =>
			{
				if (task.Status != TaskStatus.Active)
				{
					return;
				}

				IFileContainer taskContainer = ((Task<IFileContainer>)task).TaskState;
				if (taskContainer != null && taskContainer.IsSearched)
				{
					return;
				}

				IPhotoAlbum photos = taskContainer.Data as IPhotoAlbum;
				if (photos == null)
				{
					return;
				}

				IprFile file = null;
				IPhoto photo = null;
				// Starts at 1 because index 0 is the first photo, already handled by
				// SearchForFirstAndQueueDownloadAlbumThumbnails.
				for (int count = 1; count < photos.Count(); count++)
				{
					if (task.Status != TaskStatus.Active)
					{
						return;
					}

					photo = photos.ElementAt(count);
					if (photo != null)
					{
						// A photo already in _files by ID is skipped, so a task resumed after a
						// pause doesn't download it again.
						file = _files.FirstOrDefault(f => (f != null && f.Data is IPhoto && ((IPhoto)f.Data).ID == photo.ID)) as IprFile;
						if (file == null)
						{
							file = CreateIprFileAndDownloadThumbnail(photos.ID, fileContainer.ID, photo, count);
							if (file != null)
							{
								AddFile(file);
							}
							else
							{
								Log.LogWarn(string.Format("QueueDownloadAlbumThumbnails - failed to create an IprFile. album.ID: '{0}', fileContainer.ID: '{1}', photo.ID: '{2}'.", photos.ID != null ? photos.ID : "NULL", fileContainer.ID.ToString(), photo.ID != null ? photo.ID : "NULL"));
							}
						}
					}
				}

				// Reached only after the whole loop, so a container whose task stopped midway
				// stays unsearched and can be processed again.
				taskContainer.IsSearched = true;

				Log.LogDebug("QueueDownloadAlbumThumbnails - album '{0}' finished getting thumbnails.", photos.Title);

			}, taskQueuePriority, fileContainer) { Name = taskName + album.Title + ")", Owner = this });
		}

		protected override void SearchForFiles(IFileContainer fileContainer, int index)
		{
			if (fileContainer.IsSearched)
			{
				return;
			}

			var album = fileContainer.Data as IPhotoAlbum;
			if (album == null)
			{
				return;
			}

			// A negative MediaCount, or fewer loaded photos than MediaCount, triggers a fetch from
			// index 0; for example, 12 loaded of 40 fetches, while 40 of 40 skips it.
			if (album.MediaCount < 0 || album.Count() < album.MediaCount)
			{
				int photoFirstIndex;
				int photoCount;
				var response = Connector.AddPhotosToAlbum(0, album, out photoFirstIndex, out photoCount);
				if (response.ResponseError != Error.Success)
				{
					Log.LogErr(string.Format("SearchForFiles - error getting photos from IPR. {0}", response.ResponseText));
					return;
				}
			}
			Log.LogDebug(string.Format("SearchForFiles - album '{0}' has '{1}' photos. MediaCount = '{2}'.", album.Title, album.Count(), album.MediaCount));

			AddFileContainer(fileContainer);

			SearchForFirstAndQueueDownloadAlbumThumbnails(fileContainer);
		}

		#endregion

		#region public Properties

		public override FileOrganization FilesOrganizedBy
		{
			get { return FileOrganization.Album; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Works only on its first call, guarded by _isSearched. It throws
		/// InvalidOperationException when Data isn't a SearcherData, but only after _isSearched is
		/// set and base.Activate has run.
		/// </summary>
		public override void Activate()
		{
			if (this._isSearched)
			{
				return;
			}
			this._isSearched = true;

			base.Activate();

			if (!(this.Data is SearcherData))
			{
				throw new InvalidOperationException("The Data property must be set to an instance of IprFileSearcher.SearcherData.");
			}

			this.IsSearching = true;

			QueueGetAlbums();

			// queue a done task
			Queue.AddTask(new Task((task) =>
			{
				// Only clears IsSearching; it comes after the album and thumbnail work only if the
				// queue runs priority 50 after 20 and 30.
				this.IsSearching = false;

			}, 50) { Name = "FileSearchingDone", Owner = this });
		}

		/// <summary>
		/// Inside ChangeCollection, pauses and removes the running task. It then adds a priority-19
		/// task that queues this container's thumbnail download and puts the interrupted task back
		/// on the queue.
		/// </summary>
		public override void FileContainerSelected(IFileContainer fileContainer)
		{
			Log.LogDebug("FileContainerSelected()");
			Queue.ChangeCollection((tasks) =>
			{
				Log.LogDebug("FileContainerSelected - removing the active task and stopping it.");
				ITask activeTask = tasks.FirstOrDefault(t => t.Status == TaskStatus.Active);
				if (activeTask != null)
				{
					activeTask.Status = TaskStatus.Paused;
					tasks.Remove(activeTask);
				}

				Queue.AddTask(new Task((task) =>
				{
					Log.LogDebug("FileContainerSelected  - queueing the task to get the thumbnails for the selected container.");
					QueueDownloadAlbumThumbnails(fileContainer, 19);

					if (activeTask != null)
					{
						Queue.AddTask(activeTask);
					}
				}, 19) { Name = "QueueGetFiles", Owner = this });
			});
			// queue a done task
			Queue.AddTask(new Task((task) =>
			{
				this.IsSearching = false;

			}, 50) { Name = "FileSearchingDone", Owner = this });

		}

		#endregion

		#region public Classes

		/// <summary>
		/// Carries the connector, the optional contact ID and the allowed extensions that the
		/// searcher reads through Data.
		/// </summary>
		public class SearcherData
		{
			public SearcherData(IIprConnectorPhoto connector, IEnumerable<string> fileExtensions)
			{
				// For example, 'JPG' is stored as '.jpg', and then again as 'JPG' by the loop
				// below.
				FileExtensions = fileExtensions.Select(e => '.' + e.TrimStart('.').ToLower()).ToList();
				Connector = connector;

				// also keep the extensions as they were given
				foreach(string ext in fileExtensions)
				{
					FileExtensions.Add(ext);
				}
			}

			#region public Properties

			public IIprConnectorPhoto Connector
			{
				get;
				set;
			}

			public string CurrentContactID
			{
				get;
				set;
			}

			#endregion

			#region public Readonly Properties

			public List<string> FileExtensions
			{
				get;
				private set;
			}

			#endregion
		}

		#endregion
	}
}
