using System.Collections.Generic;

namespace Velneto.RetailPlatform.InternetConnector
{
    /// <summary>A client of an online service.</summary>
    public interface IInternetConnector
    {
    }

    public enum Error
    {
        Success = 0,
        OK = Success,
        Failed
    }

    /// <summary>The outcome of one request to the service.</summary>
    public interface IInternetResponseData
    {
        Error ResponseError { get; }
        string ResponseText { get; }
    }

    /// <summary>An album of the online photo account; enumerates its photos.</summary>
    public interface IPhotoAlbum : IEnumerable<IPhoto>
    {
        string ID { get; }
        string Title { get; }
        int MediaCount { get; }
    }

    /// <summary>A photo; its resources are its renditions (IPhotoResource).</summary>
    public interface IPhoto
    {
        string ID { get; }
        string Title { get; }
        int ResourceCount { get; }
        object GetResource(int index);
    }

    public interface IMediaResource
    {
        string URL { get; }
        string MimeType { get; }
    }

    /// <summary>One rendition of a photo, downloadable to a file.</summary>
    public interface IPhotoResource : IMediaResource
    {
        int Width { get; }
        int Height { get; }
        bool DownloadToFile(int retries, int timeoutMS, string path, object callback);
    }
}
