using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ServiceModel;
using RpBiometricIDServiceImpl;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.ObjectServices;
using Xunit;
using Schema = BiometricIDServiceSchema;

namespace Velneto.Tests.BiometricID
{
    /// <summary>
    /// The biometric ID service class as the host's dispatcher calls it, over the object store on
    /// the in-process cache, with a German passport whose photo must be at least 413x531 at
    /// proportions 35:45, and photos uploaded as image resources (ProductEdits).
    /// </summary>
    [Collection("Cfg")]
    public class BiometricIDServiceTests
    {
        /// <summary>
        /// Every test runs inside the TestConfig this returns and disposes it. The collection
        /// attribute runs these tests one at a time, because they share configuration. The DE
        /// passport needs at least 413x531, at a ratio of 0.7778 (35/45) give or take 0.03.
        /// </summary>
        static TestConfig Settings()
        {
            TestConfig t = new TestConfig();
            return t.Set("ObjectServices", "XmlDocConfigSet", @"{config}\ObjectServices.xml", "ReadOnly")
                .File("ObjectServices.xml", "<Configuration>" +
                    "<Value Name=\"ImplDataType\">NorveRex.Caching.ObjectStoreAppFabric, NorveRex.Caching</Value>" +
                    "<Value Name=\"DefaultConnectionString\"></Value><Key Name=\"AppFabric\"><Key Name=\"Endpoints\"><Key Name=\"S1\">" +
                    "<Value Name=\"HostName\">localhost</Value><Value Name=\"CachePort\">22233</Value></Key></Key></Key></Configuration>")
                .Set("BiometricID", "XmlDocConfigSet", @"{config}\BiometricID.xml", "ReadOnly")
                .File("BiometricID.xml", "<Configuration><Key Name=\"Countries\"><Key Name=\"DE\"><Key Name=\"Passport\">" +
                    "<Value Name=\"Name\">Passport</Value><Value Name=\"Name_de_DE\">Reisepass</Value><Key Name=\"Criteria\">" +
                    "<Value Name=\"MinWidth\">413</Value><Value Name=\"MinHeight\">531</Value><Value Name=\"AspectRatio\">0.7778</Value>" +
                    "<Value Name=\"AspectTolerance\">0.03</Value></Key><Key Name=\"AgeBrackets\"><Key Name=\"0\"><Value Name=\"Name\">0-10</Value></Key>" +
                    "<Key Name=\"1\"><Value Name=\"Name\">11+</Value></Key></Key></Key></Key></Key>" +
                    "<Key Name=\"Orders\"><Value Name=\"StoreFolder\">" + t.PathOf("store") + "</Value></Key></Configuration>")
                .Load();
        }

        /// <summary>
        /// Writes a JPEG of the given size and stores it as a ProductEdits resource, returning its
        /// id. The file name comes only from the size, so two calls with the same size inside one
        /// TestConfig write to the same file.
        /// </summary>
        static string Resource(TestConfig t, int width, int height)
        {
            string file = t.PathOf(width + "x" + height + ".jpg");
            using (Bitmap photo = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(photo))
                {
                    g.Clear(Color.LightGray);
                    g.FillEllipse(Brushes.SaddleBrown, width / 4, height / 5, width / 2, height / 2);
                }
                photo.Save(file, ImageFormat.Jpeg);
            }
            return new ObjectStore(false).Save("productedits", new ProductEdits(new ImageEdits(new FileImageSource(file))), false).Id;
        }

        /// <summary>
        /// Assert.Throws matches the exact fault type, not a subclass. Returning the Detail lets
        /// callers check ErrClass, ErrCode and Message.
        /// </summary>
        static BiometricIDImplFault Fault(Action call)
        {
            return Assert.Throws<FaultException<BiometricIDImplFault>>(call).Detail;
        }

        [Fact]
        public void DocumentTypesAreListedPerCountryAndAnUnknownCountryIsAFault()
        {
            using (TestConfig t = Settings())
            {
                BiometricIDServiceImpl service = new BiometricIDServiceImpl();
                // The test expects language "de" to pick the Name_de_DE value. Age brackets are
                // expected in key order, 0 then 1.
                var types = service.AvailableDocumentTypes("DE", "de");
                Assert.Equal("Reisepass", types["DE"][0].Name);
                Assert.Equal(new[] { "0-10", "11+" }, types["DE"][0].AgeBrackets);

                BiometricIDImplFault fault = Fault(() => service.AvailableDocumentTypes("XX", "de"));
                Assert.Equal(BiometricIDErrorClass.BAD_INPUT, fault.ErrClass);
                Assert.Equal(BiometricIDImplError.INVALID_COUNTRY_CODE, fault.ErrCode);
                // A 450x580 photo passes every DE criterion, so this fault can only come from the
                // country code.
                Assert.Equal(BiometricIDImplError.INVALID_COUNTRY_CODE, Fault(() => service.Create("Passport", "XX", 1, Resource(t, 450, 580))).ErrCode);
            }
        }

        [Fact]
        public void AnAcceptablePhotoIsStoredPreviewedAndOrdered()
        {
            using (TestConfig t = Settings())
            {
                BiometricIDServiceImpl service = new BiometricIDServiceImpl();
                // 450x580 passes: 450 >= 413, 580 >= 531, and 450/580 = 0.776 lies within 0.03 of
                // 0.7778.
                string resource = Resource(t, 450, 580);
                Schema.BiometricIDImage created = service.Create("Passport", "DE", 1, resource);
                Assert.True(created.Acceptable);
                Assert.Null(created.FailedAcceptanceCriteria);

                Schema.BiometricIDImage read = service.GetBiometricIDImage(created.Id);
                Assert.True(read.Acceptable);
                Assert.Equal(resource, read.SourceImageResourceId);

                using (Image preview = Image.FromStream(new MemoryStream(service.Preview(created.Id, 0, 200))))
                {
                    // Scaling 450x580 to 200 high gives 200 * 450 / 580 = 155.2, so the preview is
                    // 155 wide.
                    Assert.Equal(200, preview.Height);
                    Assert.Equal(155, preview.Width);
                }

                // With an empty claim argument, a six-digit claim id is expected to be generated.
                string claim = service.OrderBiometricID(created.Id, 2, false, "");
                Assert.Matches("^[0-9]{6}$", claim);
                // Only the first file in the store folder is read, so this holds only while the
                // order is the one file written there.
                string ticket = File.ReadAllText(Directory.GetFiles(t.PathOf("store"))[0]);
                Assert.Contains("ClaimId=\"" + claim + "\"", ticket);
                Assert.Contains("Quantity=\"2\"", ticket);
            }
        }

        [Fact]
        public void AnUnacceptablePhotoNamesItsFailedCriteriaAndIsOrderedOnlyWithOverride()
        {
            using (TestConfig t = Settings())
            {
                BiometricIDServiceImpl service = new BiometricIDServiceImpl();
                // 400x400 fails all three checks: 400 < 413, 400 < 531, and a ratio of 1.0 is far
                // off 0.7778. The failures are listed in the order the criteria are configured.
                Schema.BiometricIDImage created = service.Create("Passport", "DE", 0, Resource(t, 400, 400));
                Assert.False(created.Acceptable);
                Assert.Equal(new[] { "MinWidth", "MinHeight", "AspectRatio" }, created.FailedAcceptanceCriteria);

                Assert.Equal(BiometricIDImplError.UNACCEPTABLE_BIOMETRICIDIMAGE, Fault(() => service.OrderBiometricID(created.Id, 1, false, "c1")).ErrCode);
                // The override lets an unacceptable image be ordered. The given claim id "c1"
                // comes back unchanged.
                Assert.Equal("c1", service.OrderBiometricID(created.Id, 1, true, "c1"));

                // Updating with a better photo re-analyses the stored image and keeps the result.
                service.Update(created.Id, "Passport", "DE", 0, Resource(t, 450, 580));
                Assert.True(service.GetBiometricIDImage(created.Id).Acceptable);
            }
        }

        [Fact]
        public void UpdatingSomethingThatIsNotABiometricImageIsReportedAsAnUpdateError()
        {
            using (TestConfig t = Settings())
            {
                string resource = Resource(t, 450, 580);
                // The id names a plain image resource, not a biometric image. Updating it must
                // fail with the update message.
                BiometricIDImplFault fault = Fault(() => new BiometricIDServiceImpl().Update(resource, "Passport", "DE", 0, resource));
                Assert.Equal("error updating biometricimage", fault.Message);
            }
        }
    }
}
