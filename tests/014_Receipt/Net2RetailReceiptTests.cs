using System.Collections;
using System.Linq;
using Velneto.DPS.ReceiptBlockBuilders;
using Velneto.RetailPlatform.ReceiptPrinting;
using Xunit;

namespace Velneto.Tests.Receipt
{
    [Collection("Cfg")]
    public class Net2RetailReceiptTests
    {
        [Fact]
        public void ATrackingLabelShowsTheOrderGuestBarcodePricedLinesTaxAndTotal()
        {
            using (TestConfig t = new TestConfig())
            {
                // The USD format string renders 0.29 as "$0.29".
                t.Set("Pricing", "XmlDocConfigSet", @"{config}\Pricing.xml").File("Pricing.xml", "<Configuration><Key Name=\"Currencies\"><Key Name=\"USD\">" +
                    "<Value Name=\"CurrencySymbol\">USD</Value><Value Name=\"FormatString\">${0:0.00}</Value></Key></Key></Configuration>")
                    .Set("LMSetup", "XmlDocConfigSet", @"{config}\LMSetup.xml").File("LMSetup.xml", "<Configuration><Key Name=\"Settings\"><Key Name=\"Current\">" +
                    "<Value Name=\"EnableTrackingLabelBarcode\">true</Value></Key></Key></Configuration>");
                // Order 7 has 10 × 0.29 = 2.90 and 1 × 14.99 = 14.99, so the subtotal is 17.89.
                // Adding the 0.89 GST line, whose unit price 0.05 prints as 5%, gives a total of
                // 18.78.
                TestOrderDb.Fill(t,
                    "INSERT INTO Customer (customerid, firstName, lastName) VALUES ('C9', 'Ann', 'Lee')",
                    "INSERT INTO [Order] (orderid, customerid, ordernumber, currency) VALUES (7, 'C9', '123456', 'USD')",
                    "INSERT INTO PriceLine (orderid, linetype, displaytext, sku, repetitions, unitprice, subtotal) VALUES " +
                    "(7, 'OrderValue', '4x6 Prints', '012345678905', 10, 0.29, 2.90), (7, 'OrderValue', 'Poster', '012345678912', 1, 14.99, 14.99), " +
                    "(7, 'OrderTax', 'GST', '0', 1, 0.05, 0.89)");

                // Index 0 of a count of 2 prints as "1 of 2" on the last line.
                ArrayList lines = new Net2RetailReceiptBlockBuilder().ComposeBlock(new Hashtable { { "database-orderid", 7 } },
                    new[] { "OrderId", "GuestName", "OrderNumberBarcode", "BillableItemsN2R", "ReceiptSequenceID" }, 0, 2);

                string[] text = lines.Cast<LineNodeBase>().Select(l => l.Text).ToArray();
                Assert.Equal("Order # 123456", text[0]);
                // The guest name prints as last;first.
                Assert.Equal("Lee;Ann", text[1]);
                Assert.IsType<Code128LineNode>(lines[2]);
                // The barcode is the order number 123456 behind a 6000 prefix.
                Assert.Equal("6000123456", text[2]);
                Assert.Equal("4x6 Prints", text[3]);
                // Item lines pad the quantity and unit price to 42 columns before the line price.
                // Totals are right-aligned to 47 columns.
                Assert.Equal("(10)  @$0.29".PadRight(42) + "$2.90", text[4]);
                Assert.Contains("Subtotal $17.89".PadLeft(47), text);
                Assert.Contains("GST 5% - $0.89".PadLeft(47), text);
                Assert.Contains("Total $18.78".PadLeft(47), text);
                Assert.Equal("1 of 2", text.Last());
            }
        }
    }
}
