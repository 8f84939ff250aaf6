namespace Velneto.PM.AppObjects
{
    /// <summary>Text keys of product names.</summary>
    public class ProductNameHelper
    {
        /// <summary>The key of the product's metric name.</summary>
        public string ProductMetricNameKey(string productIdentifier)
        {
            return productIdentifier + ".Metric";
        }
    }
}
