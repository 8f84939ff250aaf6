/*
 * Index-ordered access to a JSON array's elements, implemented by JsonList.
 */
namespace Velneto.RetailPlatform.Json
{
    public interface IJsonList
    {
        int Count
        {
            get;
        }    

        void AddChild(IJsonNode data);

        IJsonNode GetChild(int index);
    }
}
