using System.Collections.Generic;
using System.IO;
using System.Xml;
using Velneto.RetailPlatform.Device;
using Xunit;

namespace Velneto.Tests.HubAndSpoke
{
    [Collection("Cfg")]
    public class HubAndSpokeTests
    {
        /// <summary>
        /// Writes Hub.xml with the given retailer id, store 17 and the URL, and points the RBM
        /// alert folder into the test directory. It then loads both and starts the device. The
        /// returned list holds each InitDataEvent text in the order it was raised.
        /// </summary>
        private static List<string> Start(TestConfig t, string hubUrl, string retailer, out Velneto.RetailPlatform.HubAndSpokeDevice.HubAndSpokeDevice device)
        {
            t.Set("HubSettingsValues", "XmlDocConfigSet", @"{config}\Hub.xml", "ReadOnly")
                .File("Hub.xml", "<Configuration><Value Name=\"HubRetailerId\">" + retailer + "</Value><Value Name=\"HubStoreId\">17</Value>" +
                    "<Value Name=\"HubServerUrl\">" + hubUrl + "</Value><Key Name=\"Catalog\"><Value Name=\"DateOfLastImport\">20240131235959</Value></Key></Configuration>")
                .Set("RBMSettings", "XmlDocConfigSet", @"{config}\RBM.xml", "ReadOnly")
                .File("RBM.xml", "<Configuration><Value Name=\"AlertFolder\">" + t.PathOf("alerts") + "</Value></Configuration>").Load();
            device = new Velneto.RetailPlatform.HubAndSpokeDevice.HubAndSpokeDevice();
            List<string> lines = new List<string>();
            device.InitDataEvent += (d, text) => lines.Add(text);
            // The second argument names the device's key under DeviceManagerValues.
            Assert.True(device.InitObject("HUB", @"DeviceManagerValues\Devices\HUB"));
            device.InitDevice();
            return lines;
        }

        private static XmlElement Alert(TestConfig t)
        {
            XmlDocument doc = new XmlDocument();
            // The device writes its alert to this file inside the configured AlertFolder.
            doc.Load(Path.Combine(t.PathOf("alerts"), "HUBANDSPOKEDEVICE.alert.xml"));
            return doc.DocumentElement;
        }

        [Fact]
        public void AStoreTheHubKnowsIsShownAndItsAlertCleared()
        {
            using (TestConfig t = new TestConfig())
            using (HubServer.HubServer hub = new HubServer.HubServer(new Dictionary<string, string[]> { { "42/17", new[] { "1 Main St", "Springfield" } } }))
            {
                Velneto.RetailPlatform.HubAndSpokeDevice.HubAndSpokeDevice device;
                List<string> lines = Start(t, hub.BaseUrl, "42", out device);

                Assert.Equal(DeviceStatusCode.Normal, device.StatusCode);
                // Three lines are raised. The first two carry the ids; the third is not checked
                // here.
                Assert.Equal(3, lines.Count);
                Assert.Equal("Hub retailer ID: 42", lines[0]);
                Assert.Equal("Hub store ID: 17", lines[1]);
                Assert.Equal("DV_ST1", Alert(t).GetAttribute("Code"));
            }
        }

        [Fact]
        public void AnUnreachableHubRaisesANetworkAlert()
        {
            using (TestConfig t = new TestConfig())
            {
                Velneto.RetailPlatform.HubAndSpokeDevice.HubAndSpokeDevice device;
                // Nothing is expected to listen on loopback port 9, so the request fails.
                List<string> lines = Start(t, "http://127.0.0.1:9", "42", out device);

                Assert.Equal(DeviceStatusCode.Error, device.StatusCode);
                Assert.Equal(new[] { "The hub server cannot be reached" }, lines.ToArray());
                XmlElement alert = Alert(t);
                Assert.Equal("DV_ST2", alert.GetAttribute("Code"));
                Assert.Equal("The hub server cannot be reached", alert.SelectSingleNode("Value[@Name='message_text']").InnerText);
                // The alert carries the configured retailer id along with the message.
                Assert.Equal("42", alert.SelectSingleNode("Value[@Name='hub.retailer.id']").InnerText);
            }
        }

        [Fact]
        public void ARetailerIdThatIsNoNumberIsRejectedWithoutAskingTheHub()
        {
            using (TestConfig t = new TestConfig())
            {
                Velneto.RetailPlatform.HubAndSpokeDevice.HubAndSpokeDevice device;
                // The URL is unreachable too, so a request would show the network message instead
                // of the validation one.
                List<string> lines = Start(t, "http://127.0.0.1:9", "4x", out device);

                Assert.Equal(DeviceStatusCode.Error, device.StatusCode);
                Assert.Equal("The hub retailer ID is not valid", lines[0]);
            }
        }
    }
}
