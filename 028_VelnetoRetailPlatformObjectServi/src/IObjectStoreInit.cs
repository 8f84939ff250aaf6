/*
 * Public one-method contract whose Init takes a single connection string.
 */
namespace Velneto.RetailPlatform.ObjectServices
{
    public interface IObjectStoreInit
    {
        void Init(string connectionString);
    }
}
