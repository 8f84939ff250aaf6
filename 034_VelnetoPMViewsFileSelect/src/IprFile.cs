using System;
using Velneto.RetailPlatform.InternetConnector;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// A photo of an online photo-service album: the thumbnail is downloaded by the searcher, the
    /// full-size rendition when the file is copied.
    /// </summary>
    public class IprFile : File
    {
        /// <summary>
        /// Renditions whose longer side is at least this many pixels are large enough for a thumbnail.
        /// </summary>
        private const int _THUMB_MAX_DIMENSION_MIN_VALUE = 160;

        public IprFile(IPhoto photo, long fileContainerId, int index, string thumbnailFileName, string highResolutionFileName)
        {
            Data = photo;
            ID = CreateID(photo.ID, DateTime.Now);
            // The service gives no date here: files sort by when they arrived.
            SortDate = DateTime.Now.Ticks;
            SortFileContainerID = fileContainerId;
            FileContainerIndex = index;
            DisplayText = photo.Title;
            ThumbnailFileName = thumbnailFileName;
            HighResolutionFileName = highResolutionFileName;
            DownloadTimeoutMS = 2000;
        }

        public int DownloadTimeoutMS { get; set; }

        public void SetThumbnailFileName(string fileName)
        {
            ThumbnailFileName = fileName;
        }

        /// <summary>
        /// The rendition with the largest pixel area; on a tie the first. Null without renditions.
        /// </summary>
        public static IPhotoResource GetHighResolution(IPhoto photo)
        {
            IPhotoResource best = null;
            for (int i = 0; i < photo.ResourceCount; i++)
            {
                IPhotoResource resource = photo.GetResource(i) as IPhotoResource;
                if (resource != null && (best == null || best.Width * best.Height < resource.Width * resource.Height))
                {
                    best = resource;
                }
            }
            return best;
        }

        /// <summary>
        /// The smallest rendition whose longer side reaches minMaxDimension, else the largest one.
        /// </summary>
        public static IPhotoResource GetThumbnailResolution(IPhoto photo, int minMaxDimension)
        {
            IPhotoResource selected = null;
            int selectedMax = -1;
            for (int i = 0; i < photo.ResourceCount; i++)
            {
                IPhotoResource resource = photo.GetResource(i) as IPhotoResource;
                if (resource == null)
                {
                    continue;
                }
                int currentMax = Math.Max(resource.Width, resource.Height);
                bool currentIsLargeEnough = minMaxDimension <= currentMax;
                bool selectedIsLargeEnough = minMaxDimension <= selectedMax;
                if (selected == null
                    || (currentIsLargeEnough && (!selectedIsLargeEnough || currentMax < selectedMax))
                    || (!currentIsLargeEnough && !selectedIsLargeEnough && selectedMax < currentMax))
                {
                    selected = resource;
                    selectedMax = currentMax;
                }
            }
            return selected;
        }

        /// <summary>
        /// Downloads the full-size rendition to HighResolutionFileName unless it is there already.
        /// </summary>
        protected override void CopyHighResolutionFile(out Exception err)
        {
            err = null;
            try
            {
                if (!System.IO.File.Exists(HighResolutionFileName))
                {
                    IPhotoResource resource = GetHighResolution((IPhoto)Data);
                    if (resource == null || !resource.DownloadToFile(2, DownloadTimeoutMS, HighResolutionFileName, null))
                    {
                        err = new System.IO.IOException("The full-size photo could not be downloaded to " + HighResolutionFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                err = ex;
            }
            finally
            {
                HighResolutionCopyProgress = 100;
            }
        }
    }

    /// <summary>
    /// An album of the online photo service.
    /// </summary>
    public class IprFileContainer : FileContainer
    {
        public IprFileContainer(IPhotoAlbum album)
        {
            Data = album;
            // A stable number from the album's ID string.
            long id = 17;
            foreach (char c in album.ID)
            {
                id = unchecked(id * 31 + c);
            }
            ID = id;
            DisplayText = album.Title;
            IsSearched = false;
        }
    }
}
