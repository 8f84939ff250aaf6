/*
 * Holds the currently selected thumbnails under an optional limit. A MaxSelectedFiles of 1 turns
 * adding into replacing the current selection. A limit above 1 rejects any addition that would go
 * past it, clears IsSelected on the rejected thumbnails and raises MaxSelectedFilesExceeded. The
 * default of -1, or 0, adds without any limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velneto.PM.Views.FileSelect
{
    public class ThumbnailContainerSelectedFiles : ThumbnailContainerBase
    {
        public ThumbnailContainerSelectedFiles()
        {
            MaxSelectedFiles = -1;
        }

        protected void RaiseMaxSelectedFilesExceeded()
        {
            if (MaxSelectedFilesExceeded != null)
            {
                MaxSelectedFilesExceeded( this,
                                          new EventArgs()
                                        );
            }
        }

        public event EventHandler MaxSelectedFilesExceeded;

        public int MaxSelectedFiles { get; set; }

        /// <summary>
        /// Items arriving through ItemArrived go straight in, without the limit check done in Add.
        /// </summary>
        public override void ItemArrived( object item )
        {
            Thumbnail thumbnail = item as Thumbnail;
            if (thumbnail == null)
            {
                return;
            }
            AddThumbnail( thumbnail );
        }

        public void Add( Thumbnail thumbnail )
        {
            // Single-selection mode: the current first selected file is deselected and removed
            // before the new one is added.
            if( MaxSelectedFiles == 1 )
            {                
                var firstThumbnail = Thumbnails.FirstOrDefault() as ThumbnailOfFile;
                if (firstThumbnail != null)
                {
                    firstThumbnail.IsSelected = false;
                    Remove(firstThumbnail);
                }
            }
            else
            if (1 < MaxSelectedFiles && MaxSelectedFiles < (ThumbnailsCount + 1))
            {
                ThumbnailOfFile  thumbnailFile = thumbnail as ThumbnailOfFile;
                if (thumbnailFile != null)
                {
                    // Prevent selecting the file already selected
                    thumbnailFile.IsSelected = false;
                }

                RaiseMaxSelectedFilesExceeded();
                return;
            }

            base.AddThumbnail( thumbnail );            
        }

        public void Add( IEnumerable<Thumbnail> thumbnails )
        {
            int newThumbnailsCount = thumbnails.Count();

            // Replacing applies only to a batch of exactly one thumbnail.
            if (MaxSelectedFiles == 1 && newThumbnailsCount == 1)
            {
                var firstThumbnail = Thumbnails.FirstOrDefault() as ThumbnailOfFile;
                if (firstThumbnail != null)
                {
                    firstThumbnail.IsSelected = false;
                    Remove(firstThumbnail);
                }
            }
            else if (1 < MaxSelectedFiles && MaxSelectedFiles < ( ThumbnailsCount + newThumbnailsCount ))
            {
                // Only the thumbnails not already in the selection are deselected, so the existing
                // selection keeps its flags.
                foreach (Thumbnail thumbnail in thumbnails.Except( Thumbnails ))
                {
                    ThumbnailOfFile thumbnailFile = thumbnail as ThumbnailOfFile;
                    if (thumbnailFile != null)
                    {
                       // Prevent selecting the file already selected
                       thumbnailFile.IsSelected = false;
                    }
                }

                RaiseMaxSelectedFilesExceeded();
                return;
            }

            AddThumbnails( thumbnails );
        }

        public void Remove( Thumbnail thumbnail )
        {
            RemoveThumbnail( thumbnail );
        }

        public void Remove( IEnumerable<Thumbnail> thumbnails )
        {
            RemoveThumbnails( thumbnails );
        }

        /// <summary>
        /// Empty override, so select-all has no effect on the selection list.
        /// </summary>
        public override void SelectAllItems()
        {
        }
    }
}
