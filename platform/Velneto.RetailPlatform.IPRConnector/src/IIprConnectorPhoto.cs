using Velneto.RetailPlatform.InternetConnector;

namespace Velneto.RetailPlatform.IPRConnector
{
    /// <summary>The online photo service's connector: albums of the account or of a contact, and their photos.</summary>
    public interface IIprConnectorPhoto : IInternetConnector
    {
        IInternetResponseData GetAlbums(int start, out int count, out IPhotoAlbum[] albums);
        IInternetResponseData GetAlbums(string contactId, int start, out int count, out IPhotoAlbum[] albums);
        IInternetResponseData AddPhotosToAlbum(int start, IPhotoAlbum album, out int first, out int count);
    }
}
