using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.MultiPanel;
using Velneto.RetailPlatform.ShoppingCart.Conversion;
using Xunit;

namespace Velneto.Tests.MultiPanelProduct
{
    [Collection("Cfg")]
    public class MultiPanelTests
    {
        private class NotCancelled : ICheckConversionCancellation
        {
            /// <summary>
            /// Never cancels, so the conversion always runs to the end.
            /// </summary>
            public bool ConversionCancelled { get { return false; } }
        }

        [Fact]
        public void ATriptychIsLaidOutCroppedPerPanelOrderedRemovedAndRendered()
        {
            using (TestConfig t = new TestConfig())
            {
                // The Row panels are inserted out of X order (20.625, 0.125, 10.375), and Pair has
                // a single panel.
                TestOrderDb.Fill(t,
                    "INSERT INTO ProductInfo (ProductIdentifier, Name, BOFactoryID) VALUES ('TRIPTYCH', 'Triptych', 'BundleSpec')",
                    "INSERT INTO ProductInfo (ProductIdentifier, Price, MinResolution, PageWidth, PageHeight) VALUES ('PANEL', 19.99, 90, 10.25, 20.25)",
                    "INSERT INTO ProductBundle (BundleName, Destination, ProductIdentifier, BundleGroupId) VALUES ('TRIPTYCH', 'Kiosk', 'TRIPTYCH', 5)",
                    "INSERT INTO MultiPanelLayout (MultiPanelProductIdentifier, LayoutName, PanelProductIdentifier, PanelPrintWidth, PanelPrintHeight, TrimAmount, PanelXOffset, PanelYOffset) VALUES " +
                    "('TRIPTYCH', 'Row', 'PANEL', 10.25, 20.25, 0.125, 20.625, 0.125), ('TRIPTYCH', 'Row', 'PANEL', 10.25, 20.25, 0.125, 0.125, 0.125), " +
                    "('TRIPTYCH', 'Row', 'PANEL', 10.25, 20.25, 0.125, 10.375, 0.125), ('TRIPTYCH', 'Pair', 'PANEL', 10.25, 20.25, 0.125, 0.125, 0.125)",
                    "INSERT INTO [Order] (orderid) VALUES (7)");
                string file = t.PathOf("bands.png");
                // 3000 by 2000 pixels in three 1000-pixel bands: red, lime and blue from left to
                // right.
                using (Bitmap bands = new Bitmap(3000, 2000))
                {
                    using (Graphics g = Graphics.FromImage(bands))
                    {
                        g.FillRectangle(Brushes.Red, 0, 0, 1000, 2000);
                        g.FillRectangle(Brushes.Lime, 1000, 0, 1000, 2000);
                        g.FillRectangle(Brushes.Blue, 2000, 0, 1000, 2000);
                    }
                    bands.Save(file, ImageFormat.Png);
                }

                MultiPanel product = new MultiPanel("TRIPTYCH", "Kiosk");
                // Layouts are listed in the order their first rows were inserted.
                Assert.Equal(new[] { "Row", "Pair" }, product.Layouts.Select(l => l.LayoutName).ToArray());
                product.SelectedLayoutName = "Row";
                product.Input = new ProductEdits(new ImageEdits(new FileImageSource(file)));
                ILayout layout = product.Layouts[0];
                Assert.Equal(30.5, layout.Width, 3);
                // Panels are ordered by X offset, so their crops step across the image at 0, 1000
                // and 2000.
                Assert.Equal(new[] { 0d, 1000d, 2000d }, layout.Panels.Select(p => System.Math.Round(p.ROI.XLoc)).ToArray());
                Assert.Equal(1000d, layout.Panels[1].ROI.Width, 3);
                Assert.True(layout.ResolutionOK);

                product.MultiPageGroupNumber = 4;
                product.NumberOfCopies = 2;
                Assert.Equal(5, product.BundleGroupId);
                Assert.Equal(3, product.ContainedShoppingCartItems.Length);
                ConversionErrorType err;
                IBusinessObj order = (IBusinessObj)new BOFactory().GetBO("Order", 7);
                Assert.IsAssignableFrom<IBundleSpecProduct>(product.AddObjectToOrder(order, null, new NotCancelled(), out err));
                Assert.Equal(ConversionErrorType.None, err);
                IRowCollection products = (IRowCollection)((IRow)order).GetChild("ProductCollection");
                // Four product rows come from the three contained panels plus one more row.
                Assert.Equal(4, products.RowCount);
                // Revenue is in hundredths: 19.99 × 2 copies = 39.98, stored as 3998.
                Assert.Equal(3, products.FindRows("fulfilledproductidentifier = 'PANEL' AND revenue = 3998").Length);

                product.RemoveObjectFromOrder();
                Assert.Equal(0, products.RowCount);
                // Removing the product also removes the image nodes it added.
                Assert.Equal(0, ((IRowCollection)new BOFactory().GetBO("ImageNodeCollection")).RowCount);

                // The middle panel, rendered at a height of 200, is lime at its centre, so each
                // panel's crop follows the sorted order.
                using (Bitmap middle = (Bitmap)((IRenderable)layout.Panels[1]).GetImage(200))
                {
                    Assert.Equal(200, middle.Height);
                    Assert.Equal(Color.Lime.ToArgb(), middle.GetPixel(middle.Width / 2, 100).ToArgb());
                }
            }
        }
    }
}
