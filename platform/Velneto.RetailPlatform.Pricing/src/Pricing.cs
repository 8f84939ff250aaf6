using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Config;

namespace Velneto.RetailPlatform.Pricing
{
    /// <summary>The kinds of an order's price lines.</summary>
    public enum eLineType
    {
        OrderValue,
        MediaAdjust,
        MediaTax,
        OrderTax,
        OrderSubTotal,
        TotalTax,
        AmountDue
    }

    /// <summary>Whether prices are money or units (prepaid credits).</summary>
    public enum eCurrencyMode
    {
        Currency,
        Units
    }

    /// <summary>Which state of the order's products is priced.</summary>
    public enum eProductStage
    {
        CURRENT_STAGE
    }

    /// <summary>One price line: for a tax line UnitPrice is the rate (0.05 for 5%).</summary>
    public class PriceLine
    {
        public eLineType Type;
        public string DisplayName, DisplayText, Sku;
        public int Repetitions;
        public decimal UnitPrice, UnitAmount, Subtotal;
    }

    /// <summary>
    /// Reads a priced order from the order database: the order's currency and invoice comments and
    /// its price lines (table PriceLine, already expanded for orders that come priced, such as
    /// Net2Retail orders).
    /// </summary>
    public class DatabaseOrderAccessor
    {
        public string OrderCurrency { get; private set; }
        public string[] InvoiceComments { get; private set; }
        public List<PriceLine> Lines { get; private set; }

        public void InitFromOrder(int orderId, eProductStage stage)
        {
            IBOFactory factory = new BOFactory();
            IRow order = (IRow)factory.GetBO("Order", orderId, true);
            if (order == null)
                throw new ArgumentException("No order " + orderId);
            OrderCurrency = (string)order["currency"];
            string comments = (string)order["invoicecomments"];
            InvoiceComments = string.IsNullOrEmpty(comments) ? new string[0] : comments.Split('|');
            Lines = new List<PriceLine>();
            IRowCollection rows = (IRowCollection)factory.GetBO("PriceLineCollection", new string[] { "orderid" }, new object[] { orderId }, true);
            foreach (IRow row in rows.GetRows(true, null, "pricelineid"))
            {
                Lines.Add(new PriceLine
                {
                    Type = (eLineType)Enum.Parse(typeof(eLineType), (string)row["linetype"]),
                    DisplayName = (string)row["displayname"],
                    DisplayText = (string)row["displaytext"],
                    Sku = (string)row["sku"],
                    Repetitions = row["repetitions"] == null ? 0 : (int)row["repetitions"],
                    UnitPrice = Convert.ToDecimal(row["unitprice"] ?? 0),
                    UnitAmount = Convert.ToDecimal(row["unitamount"] ?? 0),
                    Subtotal = Convert.ToDecimal(row["subtotal"] ?? 0)
                });
            }
        }
    }

    /// <summary>
    /// Prices an order: its item, media and tax lines, and from them the subtotal (items and media
    /// adjustments), the total tax and the amount due (rounded to DecimalPlaces). Prices that
    /// include tax, and units when DoNotTaxWhenCurrencyModeIsUnits is set, add no tax to the amount due.
    /// </summary>
    public class PricingCalculator
    {
        private readonly Dictionary<eLineType, List<PriceLine>> m_lines = new Dictionary<eLineType, List<PriceLine>>();

        public eCurrencyMode CurrencyMode { get; set; }
        public bool DoNotTaxWhenCurrencyModeIsUnits { get; set; }
        public int DecimalPlaces { get; set; }
        public bool PricesIncludeTax { get; set; }
        public bool TaxEverything { get; set; }
        public string[] InvoiceComments { get; private set; }

        public void InitFromOrder(DatabaseOrderAccessor order)
        {
            foreach (eLineType type in Enum.GetValues(typeof(eLineType)))
                m_lines[type] = order.Lines.Where(l => l.Type == type).ToList();
            InvoiceComments = order.InvoiceComments;
            bool untaxed = CurrencyMode == eCurrencyMode.Units && DoNotTaxWhenCurrencyModeIsUnits;
            if (untaxed)
            {
                m_lines[eLineType.OrderTax].Clear();
                m_lines[eLineType.MediaTax].Clear();
            }
            decimal subtotal = Round(m_lines[eLineType.OrderValue].Concat(m_lines[eLineType.MediaAdjust]).Sum(l => l.Subtotal));
            decimal tax = Round(m_lines[eLineType.OrderTax].Concat(m_lines[eLineType.MediaTax]).Sum(l => l.Subtotal));
            m_lines[eLineType.OrderSubTotal] = new List<PriceLine> { new PriceLine { Type = eLineType.OrderSubTotal, Subtotal = subtotal } };
            m_lines[eLineType.TotalTax] = new List<PriceLine> { new PriceLine { Type = eLineType.TotalTax, Subtotal = tax } };
            m_lines[eLineType.AmountDue] = new List<PriceLine> { new PriceLine { Type = eLineType.AmountDue, Subtotal = PricesIncludeTax ? subtotal : subtotal + tax } };
        }

        private decimal Round(decimal value)
        {
            return Math.Round(value, DecimalPlaces, MidpointRounding.AwayFromZero);
        }

        public long GetNumLineItems(eLineType type)
        {
            List<PriceLine> lines;
            return m_lines.TryGetValue(type, out lines) ? lines.Count : 0;
        }

        public void GetLineItem(eLineType type, int index, ref string displayName, ref string displayText, ref string duplexSKU,
            ref int repetitions, ref decimal unitPrice, ref decimal unitAmount, ref decimal subtotal)
        {
            PriceLine line = m_lines[type][index];
            displayName = line.DisplayName;
            displayText = line.DisplayText;
            duplexSKU = line.Sku;
            repetitions = line.Repetitions;
            unitPrice = line.UnitPrice;
            unitAmount = line.UnitAmount;
            subtotal = line.Subtotal;
        }
    }

    public static class PricingHelper
    {
        /// <summary>The amount in the currency's format (its value formatValueName under Pricing\Currencies\&lt;currency&gt;, e.g. "${0:0.00}").</summary>
        public static string FormatAmount(decimal amount, string currencyName, string formatValueName)
        {
            string format = Cfg.GetString("Pricing\\Currencies\\" + currencyName, formatValueName, "{0:0.00}");
            return string.Format(CultureInfo.InvariantCulture, format, amount);
        }
    }

    /// <summary>A priced line as the receipt's barcodes need it.</summary>
    public class PricingLineItem
    {
        public enum LineType
        {
            PrintOrProduct,
            Adjustment,
            Tax,
            Total
        }

        public LineType type;
        public string description, text, name, sku;
        public int quantity;
        public decimal amount, unitAmount, solePrice;

        public PricingLineItem(LineType type, string description, string text, string name, int quantity, decimal amount, string sku, decimal unitAmount, decimal solePrice)
        {
            this.type = type;
            this.description = description;
            this.text = text;
            this.name = name;
            this.quantity = quantity;
            this.amount = amount;
            this.sku = sku;
            this.unitAmount = unitAmount;
            this.solePrice = solePrice;
        }
    }
}
