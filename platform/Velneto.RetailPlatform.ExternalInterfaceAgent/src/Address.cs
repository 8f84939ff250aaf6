namespace Velneto.RetailPlatform.ExternalInterfaceAgent
{
    /// <summary>A retail store's postal address, one line per entry.</summary>
    public class Address
    {
        public string[] Lines;
    }
}
