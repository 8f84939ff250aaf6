using System;
using System.Globalization;
using System.Linq;

namespace Velneto.RetailPlatform.ReceiptPrinting
{
    /// <summary>How the text lines of a receipt block are laid out: _format places a line's text.</summary>
    public class TextLineAttributes
    {
        public string _format = "{0}";
        public int LineWidth = 47;
    }

    /// <summary>How a barcode line is printed.</summary>
    public class BarcodeLineAttributes
    {
        public enum BarcodeFormat
        {
            UPC,
            EAN,
            UCC128
        }

        public BarcodeFormat Format;
        public int Height = 50;
    }

    /// <summary>One line of a receipt block.</summary>
    public abstract class LineNodeBase
    {
        /// <summary>The line as printed text (a barcode as its human-readable value).</summary>
        public abstract string Text { get; }
    }

    public class TextLineNode : LineNodeBase
    {
        private readonly string m_text;

        public TextLineNode(string format, string text)
        {
            m_text = string.Format(CultureInfo.InvariantCulture, format, text);
        }

        public override string Text { get { return m_text; } }
    }

    public abstract class BarcodeLineNode : LineNodeBase
    {
        protected BarcodeLineNode(BarcodeLineAttributes attributes, string value)
        {
            Attributes = attributes;
            Value = value;
        }

        public BarcodeLineAttributes Attributes { get; private set; }
        public string Value { get; private set; }
        public override string Text { get { return Value; } }

        /// <summary>The GS1 check digit of the digits.</summary>
        protected static int CheckDigit(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
                sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            return (10 - sum % 10) % 10;
        }

        /// <summary>The digits with their check digit: n-1 digits get one, n digits must end in the right one.</summary>
        protected static string WithCheckDigit(string value, int length)
        {
            if (value == null || !value.All(char.IsDigit) || (value.Length != length && value.Length != length - 1))
                throw new ArgumentException("A barcode of " + length + " digits cannot hold '" + value + "'");
            string body = value.Substring(0, length - 1);
            string full = body + CheckDigit(body);
            if (value.Length == length && full != value)
                throw new ArgumentException("Wrong check digit in '" + value + "'");
            return full;
        }
    }

    /// <summary>A Code 128 barcode (with ucc, a UCC/EAN-128 one, which starts with FNC1).</summary>
    public class Code128LineNode : BarcodeLineNode
    {
        public Code128LineNode(BarcodeLineAttributes attributes, string value, bool ucc)
            : base(attributes, value)
        {
            if (string.IsNullOrEmpty(value) || value.Any(c => c < 32 || c > 126))
                throw new ArgumentException("Code 128 cannot hold '" + value + "'");
            Ucc = ucc;
        }

        public bool Ucc { get; private set; }
    }

    public class UpcALineNode : BarcodeLineNode
    {
        public UpcALineNode(BarcodeLineAttributes attributes, string value)
            : base(attributes, WithCheckDigit(value, 12))
        {
        }
    }

    public class Ean13LineNode : BarcodeLineNode
    {
        public Ean13LineNode(BarcodeLineAttributes attributes, string value)
            : base(attributes, WithCheckDigit(value, 13))
        {
        }
    }

    /// <summary>The data of UCC-128 item barcodes.</summary>
    public class Ucc128BarcodeHelper
    {
        /// <summary>Prefix, SKU, two-digit quantity (at most 99) and six-digit price in cents.</summary>
        public string GenerateCode128Data(string prefix, string sku, int quantity, int priceCents)
        {
            if (quantity < 0 || quantity > 99 || priceCents < 0 || priceCents > 999999)
                throw new ArgumentOutOfRangeException("quantity", "Quantity or price do not fit the barcode");
            return (prefix ?? "") + sku + quantity.ToString("00", CultureInfo.InvariantCulture) + priceCents.ToString("000000", CultureInfo.InvariantCulture);
        }
    }
}
