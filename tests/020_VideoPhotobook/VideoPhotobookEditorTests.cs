using COSDATALib;
using EKCGENERICINFOLib;
using EPXEXPORTRENDITIONSLib;
using EPXNETWORKOUTPUTRENDITIONLib;
using Velneto.RetailPlatform.RenditionEditors;
using Xunit;

namespace Velneto.Tests.VideoPhotobook
{
    [Collection("Cfg")]
    public class VideoPhotobookEditorTests
    {
        [Fact]
        public void AVideoPhotobookOrderGetsItsTemplateFormatsAndCosOrder()
        {
            using (TestConfig t = new TestConfig())
            {
                // A real PNG is written so the export has an image to convert.
                using (System.Drawing.Bitmap photo = new System.Drawing.Bitmap(40, 30))
                    photo.Save(t.PathOf("photo.png"), System.Drawing.Imaging.ImageFormat.Png);
                // The destination's CLSID ties the VideoPhotobook destination to this editor.
                TestOrderDb.Fill(t, new System.Collections.Generic.Dictionary<string, object> { { "classId", EpxVideoPhotobookRenditionEditor.ClassID }, { "photo", t.PathOf("photo.png") } },
                    "INSERT INTO ProductDestinationProperty (Destination, PropertyName, PropertyValue) VALUES ('VideoPhotobook', 'CLSID', @classId)",
                    "INSERT INTO Customer (customerid, firstName, lastName, email) VALUES ('C9', 'Ann', 'Lee', 'ann@example.com')",
                    "INSERT INTO [Order] (orderid, customerid, revenue) VALUES (7, 'C9', 2499)",
                    "INSERT INTO Product (productid, orderid, fulfilledproductidentifier, factoryid, numberofcopies, MultiPageGroupNumber, revenue) VALUES (3, 7, 'VPB', 'VideoPhotobook', 1, -1, 2499)",
                    "INSERT INTO ProductAttribute (productid, attributeName, attributeValue) VALUES (3, 'Purchased', 'G1,G2'), (3, 'VideoPhotoBookTemplateID', 'T42'), (3, 'VideoPhotoBookFormats', 'hd,mobile')",
                    "INSERT INTO ProductInfo (ProductIdentifier, PageWidth, PageHeight, BOFactoryID, ExportFileFormat) VALUES ('VPB', 8, 6, 'ExportSpec', 'JPEG')",
                    "INSERT INTO ImageNode (productid, filename) VALUES (3, @photo), (3, @photo)");
                EpxVideoPhotobookRenditionEditor editor = new EpxVideoPhotobookRenditionEditor();
                // Init and EditRendition return 0 on success.
                Assert.Equal(0, editor.Init(null, "VideoPhotobookEditor", "Dsn=Kiosk;ser=1"));
                EpxNetworkOutputOrderRenditionClass rendition = new EpxNetworkOutputOrderRenditionClass();
                rendition.OrderId = 7;
                rendition.Destination = "VideoPhotobook";
                rendition.ExportOrderRendition = new EpxExportOrderRenditionClass(t.PathOf("export"));
                rendition.AddProduct(3);

                Assert.Equal(0, editor.EditRendition(rendition));

                IEKCGenericInfo info = (IEKCGenericInfo)rendition.OutputInfo;
                Assert.Equal("T42", info.GetValue("VideoPhotobookTemplateID"));
                Assert.Equal("hd,mobile", info.GetValue("VideoPhotobookFormats"));
                Assert.Equal("G1,G2", info.GetValue("VideoPhotobookGuestIDs"));
                Assert.Equal(24.99, (double)info.GetValue("TotalOrderPrice"), 3);
                COSOrderClass cos = (COSOrderClass)info.GetValue("COSOrder");
                Assert.Equal("ann@example.com", cos.ConsumerInfo.AddressInfo.EmailAddress);
                Assert.Equal(new[] { t.PathOf("export/3_1.jpg"), t.PathOf("export/3_2.jpg") }, (string[])rendition.Filenames);
                // The PNG source comes out as JPEG, following ExportFileFormat.
                using (System.Drawing.Image exported = System.Drawing.Image.FromFile(t.PathOf("export/3_2.jpg")))
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, exported.RawFormat);
                Assert.Equal(PRODUCT_CLASS.VELNETO_PRODUCT_CLASS_OTHER_MEDIA, cos.Products[0].ProductClass);
                // Of PageWidth 8 and PageHeight 6, the long dimension is 8.
                Assert.Equal(8f, cos.Products[0].PrintInfo.LongDimension);
            }
        }
    }
}
