namespace Velneto.RetailPlatform.SOA.Common
{
    /// <summary>Formats amounts of one currency.</summary>
    public interface ICurrencyFormatter
    {
    }

    /// <summary>Holds a currency's separators and format pattern, as the retailer database gives them.</summary>
    public class CurrencyFormatter : ICurrencyFormatter
    {
        public CurrencyFormatter(string decimalSeparator, string groupSeparator, string format)
        {
            DecimalSeparator = decimalSeparator;
            GroupSeparator = groupSeparator;
            Format = format;
        }

        public string DecimalSeparator { get; private set; }
        public string GroupSeparator { get; private set; }
        public string Format { get; private set; }
    }
}
