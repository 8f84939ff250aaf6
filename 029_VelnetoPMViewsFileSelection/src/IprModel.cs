/*
 * Presents a contact's online photo albums as file containers and files, fetching album lists,
 * thumbnails and full-size images through a photo connector. The root container is keyed by the
 * contact id, and the album list is loaded once and cached in _albums; AddFiles relies on
 * GetFileContainers having filled that cache first. Listing an album queues one timed thumbnail
 * task per photo, and each task adds its file and reports it through a callback. Selecting a file
 * queues a high-resolution download plus a self-requeuing wait task, and deselecting renames the
 * downloaded file so that a later reselection restores it instead of downloading again.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System;

using Velneto.RetailPlatform.IPRConnector;
using Velneto.RetailPlatform.InternetConnector;

using Velneto.PM.Views.FileSelection.Tasks;

namespace Velneto.PM.Views.FileSelection
{
    /// <summary>
    /// File provider whose paths, caches and download state all live in its fields, so one instance
    /// serves one contact.
    /// </summary>
    public class IprModel : FileProviderBase<IInternetConnector>
    {
        #region constants
        /// <summary>
        /// Assigned as the Timeout of each thumbnail task.
        /// </summary>
        protected const int _THUMBNAIL_DOWNLOAD_TASK_TIMEOUT_SECONDS = 4;
        /// <summary>
        /// Assigned as the Timeout of each high-resolution task; when it expires, the file's
        /// download status is set to Error.
        /// </summary>
        protected const int _HIGH_RESOLUTION_DOWNLOAD_TASK_TIMEOUT_SECONDS = 7;
        /// <summary>
        /// Threshold compared with a resource's longer side in GetThumbnail.
        /// </summary>
        protected const int _THUMB_MAX_DIMENSION_MIN_VALUE = 160;
        #endregion

        #region fields
        protected string _deviceId;
        protected string _contactId;
        /// <summary>
        /// Created lazily by GetRootFileContainer, which also creates _albumsWithPhotos alongside
        /// it.
        /// </summary>
        protected FileContainer _root;
        /// <summary>
        /// Filled by the first successful GetFileContainers call and reused afterwards; AddFiles
        /// and the high-resolution task search it by id.
        /// </summary>
        protected IPhotoAlbum[] _albums;
        /// <summary>
        /// Ids of albums whose photo lists have already been requested, so AddPhotosToAlbum runs at
        /// most once per album.
        /// </summary>
        protected List<string> _albumsWithPhotos;
        // This is used to determine when high resolution download tasks have stopped being added.
        protected DateTime _whenLastHighResTaskAdded = DateTime.MinValue;

        // Add new kinds of "album ids" here.
        protected readonly string[] _PHOTOS_OF_ALBUM_IDS = new string[] { "B9C82646-9B8A-48a4-9BA2-E5A3C6C9A8A47C297F71-EF54-4f68-97E0-354AADFC4E09",
                                                                          "1C9C5050-DADD-467b-A899-61F293613478FDA78C43-1D92-4844-9C96-9E25C1BE3143" };
        #endregion

        #region ctor
        /// <summary>
        /// Only stores the ids; no network access happens until containers are requested.
        /// </summary>
        public IprModel(
            string deviceId, 
            string contactId)
        {
            _deviceId = deviceId;
            _contactId = contactId;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds an unqueued, immediate-priority task; AddFiles sets its parent and queues it.
        /// </summary>
        private ITask CreateTaskDownloadThumbnail(Action<IFile> fileReadyCallback, List<IFile> files, IFileContainer fileContainer, IPhotoAlbum album, IPhoto photo, IPhoto lastPhoto)
        {
            ITask task = new Task((argTask) =>
            {
                Log.LogDebug("CreateTaskDownloadThumbnail:task - enter task.");

                try
                {
                    // A task that was cancelled or timed out before it started does no work.
                    if (argTask.Status != TaskStatus.Active) return;

                    IPhotoResource thumbnailResource = GetThumbnail(photo);
                    if (thumbnailResource == null) return;

                    string thumbnailFilePath;
                    int uniquifier;
                    // Picks the first uniquifier, counting up from 1, whose thumbnail path is not
                    // taken, so an existing file for the same album and photo is never
                    // overwritten.
                    for (uniquifier = 1; ; uniquifier++)
                    {
                        thumbnailFilePath = Path.Combine(TempDirectory, CreateFileName(uniquifier, album.ID, photo.ID, "thumb", "jpg"));
                        if (!File.Exists(thumbnailFilePath))
                        {
                            break;
                        }
                    }

                    if (!File.Exists(thumbnailFilePath))
                    {
                        // This method downloads the thumbnail and waits here for it to complete.
                        if (thumbnailResource.DownloadToFile(2, 2000, thumbnailFilePath, null) == false) return;
                    }
                    else
                    {
                        Log.LogDebug("CreateTaskDownloadThumbnail:task - thumbnail file already downloaded.");
                    }

                    // The status is checked again after the blocking download so that a task that
                    // timed out or was cancelled meanwhile adds no file.
                    if (argTask.Status != TaskStatus.Active) return;

                    IFile file = new File<string>(photo.Title, photo.ID, album.ID, thumbnailFilePath);

                    // Reuses the thumbnail's uniquifier, so the thumbnail and full-size names
                    // share their hash and counter and differ only in suffix.
                    file.HighResolutionFileName = Path.Combine(TempDirectory, CreateFileName(uniquifier, album.ID, file.ID, "high", "jpg"));

                    file.IsSelected = SelectedFiles.Contains(file);

                    // The shared list is filled in task completion order, which need not match
                    // album order.
                    files.Add(file);

                    if (fileReadyCallback != null)
                    {
                        fileReadyCallback(file);
                    }

                    // The end event is tied to the task for the album's last photo, compared by
                    // reference, rather than to whichever task finishes last.
                    if (photo == lastPhoto) RaiseEndSetSelectedFileContainer(fileContainer);
                }
                catch (Exception e)
                {
                    StringBuilder messageSb = new StringBuilder();
                    messageSb.AppendLine("CreateTaskDownloadThumbnail - exception.");
                    messageSb.Append(e.ToString());
                    Log.LogErr(messageSb.ToString());
                }

                Log.LogDebug("CreateTaskDownloadThumbnail:task - exit task.");
            },
            TaskPriority.IMMEDIATE);

            // A timeout is only logged here; a thumbnail that never finishes is simply missing
            // from the list.
            task.TaskStatusChanged += (t) =>
            {
                if (t.Status == TaskStatus.TimedOut)
                {
                    Log.LogWarn("CreateTaskDownloadThumbnail:task - task '{0}' timed out waiting for the thumbnail download to complete.", t.Sequence);
                }
            };

            task.Timeout = TimeSpan.FromSeconds(_THUMBNAIL_DOWNLOAD_TASK_TIMEOUT_SECONDS);

            task.Name = "Download Thumbnail";

            return task;
        }

        /// <summary>
        /// Queues a default-priority task whose TaskState is the selected file, and the status
        /// handler and task body both work through that state.
        /// </summary>
        private void CreateTaskHighResolutionDownload(IFile file)
        {
            ITask<IFile> task = new Task<IFile>((argTask) =>
            {
                Log.LogDebug("CreateTaskHighResolutionDownload:task - enter task.");

                try
                {
                    IPhotoResource photoResource = null;
                    string filePath = null;

                    var t = argTask as ITask<IFile>;

                    if (t.Status == TaskStatus.Active)
                    {
                        filePath = t.TaskState.HighResolutionFileName;

                        // A file already on disk is treated as done, and its download status is
                        // left unchanged.
                        if (File.Exists(filePath))
                        {
                            Log.LogDebug("CreateTaskHighResolutionDownload:task - file already downloaded, exit task.");
                            return;
                        }

                        // Check if the file was already downloaded and but was moved into the "removed" state.
                        if (File.Exists(filePath + ".removed"))
                        {
                            // Restores a file that OnSelectedFileRemoved renamed, which avoids a
                            // second download.
                            File.Move(filePath + ".removed", filePath);

                            Log.LogDebug("CreateTaskHighResolutionDownload:task - file previously downloaded, exit task.");
                            return;
                        }

                        // The album and photo are found again from the file's owner id and id, so
                        // the file only needs those two ids.
                        IPhotoAlbum album = _albums.FirstOrDefault(a => a.ID.Equals(t.TaskState.OwnerID));
                        if (album == null) return;

                        IPhoto photo = album.FirstOrDefault(p => p.ID.Equals(t.TaskState.ID));
                        if (photo == null) return;

                        photoResource = GetHighResolution(photo);

                        // Progress is announced before the blocking download starts.
                        RaiseNextHighResolutionDownloadProgress(photo.Title);
                    }

                    // A task that became inactive while it was looking up the resource skips the
                    // download.
                    if (t.Status == TaskStatus.Active && photoResource != null)
                    {
                        if (photoResource.DownloadToFile(
                            2,
                            2000,
                            filePath,
                            null) == false)
                        {
                            Log.LogWarn("CreateTaskHighResolutionDownload:task - the high resolution download failed.");

                            t.TaskState.HighResolutionDownloadStatus = DownloadStatus.Error;
                        }
                        else
                        {
                            t.TaskState.HighResolutionDownloadStatus = DownloadStatus.Downloaded;
                        }
                    }
                }
                catch (Exception e)
                {
                    StringBuilder messageSb = new StringBuilder();
                    messageSb.AppendLine("CreateTaskHighResolutionDownload - exception.");
                    messageSb.Append(e.ToString());
                    Log.LogErr(messageSb.ToString());
                }

                Log.LogDebug("CreateTaskHighResolutionDownload:task - exit task.");
            },
            TaskPriority.DEFAULT,
            file);

            task.TaskStatusChanged += (t) =>
            {
                if (t.Status == TaskStatus.TimedOut)
                {
                    Log.LogWarn("CreateTaskHighResolutionDownload:task - task '{0}' timed out waiting for the high resolution download to complete.", t.Sequence);
                }

                // Timing out or cancellation marks the download as Error, so a selected file never
                // stays in its previous status after the task is abandoned.
                if (t.Status == TaskStatus.TimedOut || t.Status == TaskStatus.Canceled)
                {
                    var fileTask = (ITask<IFile>)t;
                    fileTask.TaskState.HighResolutionDownloadStatus = DownloadStatus.Error;
                }

            };

            task.Timeout = TimeSpan.FromSeconds(_HIGH_RESOLUTION_DOWNLOAD_TASK_TIMEOUT_SECONDS);

            task.Name = "High Resolution Download";

            Tasks.AddTask(task);
        }

        /// <summary>
        /// Queues a lowest-priority task that keeps requeuing itself while files are still being
        /// selected.
        /// </summary>
        private void CreateWaitForAllHighResTasksTask()
        {
            ITask task = new Task((argTask) =>
            {
                DateTime currentTime = DateTime.Now;
                // Example: a file selected at 10:00:00.000 and this task running at 10:00:00.300
                // gives 09:59:59.800, which is earlier, so it sleeps and requeues; a run at
                // 10:00:00.800 gives 10:00:00.300, which is not earlier, so the chain ends.
                currentTime = currentTime.Subtract(TimeSpan.FromMilliseconds(500));
                if (currentTime < _whenLastHighResTaskAdded)
                {
                    Log.LogDebug("CreateWaitForAllHighResTasksTask - task sleeping.");

                    // This thread sleep will will keep the task alive while all downloads are processed. 
                    Thread.Sleep(500);

                    // Each pass adds a new task instead of looping, so higher-priority download
                    // tasks can run between passes.
                    CreateWaitForAllHighResTasksTask();
                }
            },
            TaskPriority.LOWEST);

            task.Name = "Wait For Aditional High Res Tasks";

            Tasks.AddTask(task);
        }
        #endregion

        #region protected properties
        /// <summary>
        /// Null when the provider data is not a photo connector.
        /// </summary>
        protected IIprConnectorPhoto Connector { get { return _providerData as IIprConnectorPhoto; } }
        /// <summary>
        /// A null contact id becomes empty, which GetFileContainers uses to request albums without
        /// a contact.
        /// </summary>
        protected string CurrentContactID { get { return _contactId ?? string.Empty; } }
        #endregion

        #region protected methods
        /// <summary>
        /// Builds a name from a numeric hash of both ids plus a 10-digit counter, suffix and
        /// extension, so the same album, photo and counter always give the same name.
        /// </summary>
        protected string CreateFileName(int uniquifier, string albumId, string photoId, string suffix, string fileExtension)
        {
            long nondeterministicPositionIndependentHash = 1;

            StringBuilder hashSb = new StringBuilder(albumId);

            // Left-pads short ids with '=' to 15 characters, e.g. "abc" becomes twelve '='
            // followed by "abc".
            while (hashSb.Length < 15)
            {
                hashSb.Insert(0, '=');
            }

            for (int i = 0; i < hashSb.Length; i++)
            {
                int character = hashSb[i];
                // The last character pairs with the first, so every character is multiplied by
                // floor(PI * next * 100) of some neighbour.
                double nextCharacter = hashSb[i + 1 < hashSb.Length ? i + 1 : 0];
                nondeterministicPositionIndependentHash += character * (int)Math.Floor(Math.PI * nextCharacter * 100);
            }

            StringBuilder hash2Sb = new StringBuilder(photoId);

            while (hash2Sb.Length < 15)
            {
                hash2Sb.Insert(0, '=');
            }

            for (int i = 0; i < hash2Sb.Length; i++)
            {
                int character = hash2Sb[i];
                double nextCharacter = hash2Sb[i + 1 < hash2Sb.Length ? i + 1 : 0];
                nondeterministicPositionIndependentHash += character * (int)Math.Floor(Math.PI * nextCharacter * 100);
            }

            // The hash is formatted to 20 digits and the counter to 10 digits.
            string fileName = string.Format("{0}_{1}_{2}.{3}",
                nondeterministicPositionIndependentHash.ToString("D20"),
                uniquifier.ToString("D10"),
                suffix,
                fileExtension);

            return fileName;
        }

        /// <returns>
        /// If the photo has resources for the minimum supported thumbnail size, then return the 
        /// smaller one of those. Else, return the smallest resource whose size exceeds the minimum size, or
        /// if neither of those, return the largest resource available.
        /// </returns>
        protected IPhotoResource GetThumbnail(IPhoto photo)
        {
            // With no resources the method returns null.
            IPhotoResource selectedRendition = null;
            int selectedRenditionDimensionMaxValue = -1;

            for (int i = 0; i < photo.ResourceCount; i++)
            {
                IPhotoResource photoResource = photo.GetResource(i) as IPhotoResource;
                int currentRenditionDimensionMaxValue = photoResource.Width < photoResource.Height ? photoResource.Height : photoResource.Width;

                if (selectedRendition == null)
                {
                    selectedRendition = photoResource;
                    selectedRenditionDimensionMaxValue = currentRenditionDimensionMaxValue;
                    continue;
                }

                bool currentIsLargeEnough = _THUMB_MAX_DIMENSION_MIN_VALUE <= currentRenditionDimensionMaxValue;
                bool selectedIsLargeEnough = _THUMB_MAX_DIMENSION_MIN_VALUE <= selectedRenditionDimensionMaxValue;

                // Example: longer sides 100, 200, 1024 in that order. 100 is taken first, 200
                // replaces it because it is large enough and 100 is not, and 1024 loses to 200 as
                // the smaller large-enough one; with 80 and 120 only, 120 wins.
                if ((currentIsLargeEnough && (!selectedIsLargeEnough || currentRenditionDimensionMaxValue < selectedRenditionDimensionMaxValue))
                    || (!currentIsLargeEnough && !selectedIsLargeEnough && selectedRenditionDimensionMaxValue < currentRenditionDimensionMaxValue))
                {
                    selectedRendition = photoResource;
                    selectedRenditionDimensionMaxValue = currentRenditionDimensionMaxValue;
                    continue;
                }
            }

            return selectedRendition;
        }

        /// <summary>
        /// Picks the resource with the largest pixel area; because the comparison is strict, the
        /// earliest of equal areas wins, and null is returned when there are no resources.
        /// </summary>
        protected IPhotoResource GetHighResolution(IPhoto photo)
        {
            IPhotoResource photoResourceBestFit = null;
            int currentFitForBestFit = -1;

            for (int i = 0; i < photo.ResourceCount; i++)
            {
                IPhotoResource photoRes = photo.GetResource(i) as IPhotoResource;
                int resourceFit = photoRes.Width * photoRes.Height;

                if (photoResourceBestFit == null || currentFitForBestFit < resourceFit)
                {
                    photoResourceBestFit = photoRes;
                    currentFitForBestFit = resourceFit;
                }
            }

            return photoResourceBestFit;
        }
        #endregion

        #region FileProviderBase overrides
        protected override string LoggingSource
        {
            get
            {
                return "FileSelectorControl.IprModel";
            }
        }

        protected override void OnFileSelected(IFile file)
        {
            // The timestamp is set before the wait task is queued so that its first run sees this
            // selection as recent.
            _whenLastHighResTaskAdded = DateTime.Now;

            CreateWaitForAllHighResTasksTask();

            CreateTaskHighResolutionDownload(file);

            base.OnFileSelected(file);
        }

        /// <summary>
        /// The renamed file stays on disk, so reselecting the same file brings it back without a
        /// download.
        /// </summary>
        protected override void OnSelectedFileRemoved(IFile file)
        {
            string filePath = file.HighResolutionFileName;

            if (File.Exists(filePath))
            {
                // Mark the filePath as removed so that if it is re-selected, it isn't downloaded again.
                File.Move(filePath, filePath + ".removed");
            }

            base.OnSelectedFileRemoved(file);
        }


        /// <summary>
        /// The root's name and id are both the contact id, possibly empty, and it has no parent.
        /// </summary>
        protected override IFileContainer GetRootFileContainer()
        {
            if (_root == null)
            {
                string id = CurrentContactID;
                _root = new FileContainer(id, id, null);
                _albumsWithPhotos = new List<string>();
            }

            return _root;
        }

        /// <summary>
        /// Returns null for anything other than the root or one of the special albums, and also
        /// when the album request fails.
        /// </summary>
        protected override List<IFileContainer> GetFileContainers(object data)
        {
            IFileContainer fileContainer = data as IFileContainer;
            if (fileContainer == null)
            {
                return null;
            }

            // Once AddFiles has changed the root's id to a special album's id, this check still
            // accepts it.
            if (fileContainer.ID != CurrentContactID && !_PHOTOS_OF_ALBUM_IDS.Contains(fileContainer.ID))
            {
                return null;
            }

            if (_albums == null)
            {
                IInternetResponseData response = null;

                int ignore;

                if (string.IsNullOrEmpty(CurrentContactID))
                {
                    // The first argument and the ignored count are passed through as they stand.
                    response = Connector.GetAlbums(0, out ignore, out _albums);
                }
                else
                {
                    response = Connector.GetAlbums(CurrentContactID, 0, out ignore, out _albums);
                }

                if (response.ResponseError != Error.OK)
                {
                    return null;
                }
            }


            List<IFileContainer> result = new List<IFileContainer>();

            IFileContainer root = GetRootFileContainer();

            // Special albums are left out of the list because their photos are shown directly
            // under the root.
            foreach (IPhotoAlbum album in _albums)
            {
                if (_PHOTOS_OF_ALBUM_IDS.Contains(album.ID)) continue;

                // Every album becomes a child of the root, so the hierarchy is only two levels
                // deep.
                result.Add(new FileContainer(
                    album.Title,
                    album.ID,
                    root));
            }

            return result;
        }

        /// <summary>
        /// Expects _albums to be loaded already. Resolves the container to an album, makes sure the
        /// album's photo list has been fetched, then queues a thumbnail task for each photo under
        /// the given parent task.
        /// </summary>
        protected override void AddFiles(ITask parent, IFileContainer fileContainer, List<IFile> files, Action<IFile> fileReadyCallback)
        {
            IPhotoAlbum album = null;

            // The root stands for the first special album found; its id is changed to that album's
            // id so later lookups and the high-resolution task's owner id match that album.
            if (fileContainer.ID == CurrentContactID)
            {
                album = _albums.FirstOrDefault(a => _PHOTOS_OF_ALBUM_IDS.Contains(a.ID));

                if (album != null) ((FileContainer)fileContainer).ID = album.ID;
            }
            else 
            {
                album = _albums.FirstOrDefault(a => a.ID.Equals(fileContainer.ID));
            }

            if (album == null) return;

            if (!_albumsWithPhotos.Contains(album.ID))
            {
                int ignore;
                int resultCount;

                IInternetResponseData response = Connector.AddPhotosToAlbum(0, album, out ignore, out resultCount);

                // The id is recorded before the response is checked, so a failed fetch returns
                // here and later calls skip the fetch.
                _albumsWithPhotos.Add(album.ID);

                if (response.ResponseError != Error.OK)
                {
                    return;
                }
            }

            WebRequest.GetSystemWebProxy();

            // This gets the last photo in the album.
            IPhoto lastPhoto = album.ElementAtOrDefault(album.MediaCount - 1);

            List<ITask> tasks = new List<ITask>();

            for (int i = 0; i < album.MediaCount; i++)
            {
                IPhoto photo = album.ElementAtOrDefault(i);
                // Missing entries are skipped and get no task.
                if (photo == null) continue;

                ITask task = CreateTaskDownloadThumbnail(fileReadyCallback, files, fileContainer, album, photo, lastPhoto);

                task.Parent = parent;

                tasks.Add(task);
            }

            // All the album's tasks are queued in one call.
            Tasks.AddTasks(tasks);
        }
        #endregion
    }
}
