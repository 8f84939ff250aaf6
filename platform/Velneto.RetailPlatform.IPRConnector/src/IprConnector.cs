using System.Collections.Generic;
using Velneto.RetailPlatform.InternetConnector;

namespace Velneto.RetailPlatform.IPRConnector
{
    /// <summary>
    /// One rendition (size) of a photo on the photo service.
    /// </summary>
    public interface IPhotoResource : IMediaResource
    {
        int Width { get; }

        int Height { get; }

        /// <summary>Downloads the rendition to a file, with retries and a timeout per try; true when done.</summary>
        bool DownloadToFile(int retries, int timeoutMs, string path, object callback);
    }

    public interface IPhoto
    {
        string ID { get; }

        string Title { get; }

        int ResourceCount { get; }

        /// <summary>The rendition at that index (an IPhotoResource).</summary>
        object GetResource(int index);
    }

    /// <summary>
    /// An album: its photos as loaded so far (AddPhotosToAlbum loads them) and the count on the service.
    /// </summary>
    public interface IPhotoAlbum : IEnumerable<IPhoto>
    {
        string ID { get; }

        string Title { get; }

        int MediaCount { get; }
    }

    /// <summary>
    /// The client of the online photo service for one account.
    /// </summary>
    public interface IIprConnectorPhoto
    {
        IInternetResponseData GetAlbums(int start, out int count, out IPhotoAlbum[] albums);

        /// <summary>The albums a contact shared with the account.</summary>
        IInternetResponseData GetAlbums(string contactId, int start, out int count, out IPhotoAlbum[] albums);

        /// <summary>Loads the album's photos from index start into it.</summary>
        IInternetResponseData AddPhotosToAlbum(int start, IPhotoAlbum album, out int first, out int count);
    }
}
