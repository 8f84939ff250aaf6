/*
 * Groups file thumbnails under one collection thumbnail per directory as items arrive in any
 * order. ItemArrived dispatches file thumbnails and directory containers. A file is placed in the
 * collection whose container ID equals the file's SortFileContainerID. A file whose directory has
 * not arrived yet is parked in the orphan list until that directory shows up. Each collection
 * stays sorted by FileContainerIndex and shows its first file as preview.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Velneto.PM.Views.FileSelect
{
    public class ThumbnailContainerFileContainers : ThumbnailContainerBase
    {
        /// <summary>
        /// Files received before their directory, kept here until FileContainerArrived adopts them.
        /// </summary>
        private List<ThumbnailOfFile> _orphans = new List<ThumbnailOfFile>();

        #region Private Functions

        private void SortFiles( ThumbnailOfThumbnailCollection thumbnail )
        {
            thumbnail.SortItems( (a,b) =>
             {
                 // Sorts ascending by FileContainerIndex: indices 3 and 1 give 2, so the file with
                 // index 1 comes first.
                 return ( (IFile)a.DataContext ).FileContainerIndex - ( (IFile)b.DataContext ).FileContainerIndex;
             } );
        }

        private void FileArrived( ThumbnailOfFile fileThumbnail )
        {
            if (fileThumbnail == null)
            {
                return;
            }

            // Find the thumbnail collection that has the parent
            ThumbnailOfThumbnailCollection thumbnail =
                Thumbnails.FirstOrDefault( t =>
                {
                    IFileContainer container = t.DataContext as IFileContainer;
                    // Every thumbnail in this container is expected to carry an IFileContainer as
                    // its DataContext.
                    return (container.ID == ( (IFile)fileThumbnail.DataContext ).SortFileContainerID);
                } ) as ThumbnailOfThumbnailCollection;

            if (thumbnail == null)
            {
                _orphans.Add( fileThumbnail );
            }
            else
            {
                // A repeated arrival of the same file is not added twice, but the preview is still
                // refreshed to the first item.
                if (!thumbnail.Items.Contains( fileThumbnail ))
                {
                    // Add file to thumbnail collection
                    thumbnail.AddItem( fileThumbnail );

                    // Resort thumbnail collection
                    SortFiles( thumbnail );
                }

                // Update thumbnail preview file
                thumbnail.DisplayThumbnail = thumbnail.Items[0];
            }
        }

        private void FileContainerArrived( IFileContainer fileContainer )
        {
            if (fileContainer == null)
            {
                return;
            }

            ThumbnailOfThumbnailCollection thumbnail =
                Thumbnails.FirstOrDefault( t =>
                {
                    IFileContainer container = t.DataContext as IFileContainer;
                    return ( container.ID == fileContainer.ID );
                } ) as ThumbnailOfThumbnailCollection;

            // A directory that already has a collection is ignored; only its first arrival creates
            // one.
            if (thumbnail == null)
            {
                thumbnail       = ThumbnailOfThumbnailCollection.Create( fileContainer as FileContainer );
                thumbnail.Title = fileContainer.DisplayText;
            
                // Were files already received for this directory?
                if (0 < _orphans.Count)
                {
                    // Only orphans carrying this directory's ID are adopted, and the collection is
                    // sorted once after all of them are added.
                    IEnumerable<ThumbnailOfFile> orphansOfContainer = _orphans.Where( t => ( (IFile)t.DataContext ).SortFileContainerID == fileContainer.ID );
                    if (orphansOfContainer != null && 0 < orphansOfContainer.Count())
                    {
                        foreach (ThumbnailOfFile orphan in orphansOfContainer)
                        {
                            thumbnail.AddItem( orphan );
                        }

                        SortFiles( thumbnail );
                    }
                }

                AddThumbnail( thumbnail );
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// File thumbnails are checked first; items that are neither a file thumbnail nor an
        /// IFileContainer are ignored.
        /// </summary>
        public override void ItemArrived( object item )
        {
            ThumbnailOfFile fileThumbnail = item as ThumbnailOfFile;
            if (fileThumbnail != null)
            {
                FileArrived( fileThumbnail );
                return;
            }

            IFileContainer fileContainer = item as IFileContainer;
            if (fileContainer != null)
            {
                FileContainerArrived( fileContainer );
            }
        }
        #endregion
    }
}
