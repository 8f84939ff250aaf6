using System.Collections.Generic;
using Velneto.RetailPlatform.CDAutoLoaderDevice;
using Velneto.RetailPlatform.Device;
using Xunit;

namespace Velneto.Tests.CDAutoLoader
{
    [Collection("Cfg")]
    public class CDAutoLoaderTests
    {
        /// <summary>
        /// 1Acronova counts as the configured Acronova. A different manufacturer gives Critical,
        /// and Connected false gives CommunicationError. Only a Normal loader reports its drive.
        /// </summary>
        [Theory]
        [InlineData("Acronova", "1Acronova", "true", DeviceStatusCode.Normal, "/dev/sr1")]
        [InlineData("MicroOrbit", "Datatronics", "true", DeviceStatusCode.Critical, null)]
        [InlineData("Acronova", "1Acronova", "false", DeviceStatusCode.CommunicationError, null)]
        public void TheLoaderIsCheckedAsTheDeviceManagerStartsIt(string configured, string attached, string connected, DeviceStatusCode status, string drive)
        {
            using (TestConfig t = new TestConfig()
                .Set("DeviceManagerValues", "XmlDocConfigSet", @"{config}\Devices.xml", "ReadOnly")
                .File("Devices.xml", "<Configuration><Key Name=\"Devices\"><Key Name=\"CDAUTOLOADER\"><Value Name=\"Manufacturer\">" + configured +
                    "</Value><Value Name=\"CDAuthoringRetryWaitTime\">10</Value></Key></Key></Configuration>")
                .Set("CDAuthoring", "XmlDocConfigSet", @"{config}\CDAuthoring.xml", "ReadOnly")
                .File("CDAuthoring.xml", "<Configuration><Value Name=\"Manufacturer\">" + attached + "</Value><Value Name=\"Address\">/dev/sr1</Value>" +
                    "<Value Name=\"Connected\">" + connected + "</Value></Configuration>").Load())
            {
                CDAutoLoaderDevice device = new CDAutoLoaderDevice();
                List<string> lines = new List<string>();
                device.InitDataEvent += (d, text) => lines.Add(text);

                Assert.True(device.InitObject("CDAUTOLOADER", @"DeviceManagerValues\Devices\CDAUTOLOADER"));
                // InitDevice returns true even when the check fails; the outcome shows only in
                // StatusCode and DeviceHealthy.
                Assert.True(device.InitDevice());

                Assert.Equal(status, device.StatusCode);
                Assert.Equal(status == DeviceStatusCode.Normal, device.DeviceHealthy);
                Assert.Equal(drive == null ? new string[0] : new[] { drive }, lines.ToArray());
            }
        }
    }
}
