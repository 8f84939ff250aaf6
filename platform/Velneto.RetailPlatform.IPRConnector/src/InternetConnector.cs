namespace Velneto.RetailPlatform.InternetConnector
{
    /// <summary>
    /// Result of a request to an internet service.
    /// </summary>
    public enum Error
    {
        Success = 0,
        Failed
    }

    public interface IInternetResponseData
    {
        Error ResponseError { get; }

        /// <summary>The service's answer, or the error text.</summary>
        string ResponseText { get; }
    }

    /// <summary>
    /// A media item on a service: where it is and its MIME type.
    /// </summary>
    public interface IMediaResource
    {
        string URL { get; }

        string MimeType { get; }
    }
}
