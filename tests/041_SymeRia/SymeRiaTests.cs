/*
 * Tests call SymeRia's UploadRequestEx against a local PhotobookServer and record each host
 * callback in the Host stub. The first test writes a PKUpload.config, runs one upload with the
 * right credentials and one with a wrong password, and then checks three things: the video URLs
 * written back into the generic info, the files in the server's store, and the server's upload
 * records. The second test checks that a format list without "mobile" reaches the host as Begin, a
 * fatal Error, then Done.
 */
using System.Collections.Generic;
using System.IO;
using EKCGENERICINFOLib;
using EKCGENERICUPLOADSERVICELib;
using PhotobookServices;
using Xunit;

namespace Velneto.Tests.SymeRiaUpload
{
    /// <summary>
    /// Joins the other tests that repoint the static Cfg, so none of them run in parallel with this
    /// class.
    /// </summary>
    [Collection("Cfg")]
    public class SymeRiaTests
    {
        private class Host : _IEKCOutputServiceEvents
        {
            /// <summary>
            /// Each callback is stored as one string, so a test can compare the whole sequence in
            /// order. Error entries keep only the cookie and the severity.
            /// </summary>
            public readonly List<string> Events = new List<string>();
            public void OutputServiceBegin(string cookie) { Events.Add("Begin " + cookie); }
            public void OutputServiceDone(string cookie) { Events.Add("Done " + cookie); }
            public void OutputServiceError(string cookie, string outputType, string a, string b, string c, int job, object errorInfo, EKCOutputServiceSeverity severity)
            {
                Events.Add("Error " + cookie + " " + severity);
            }
        }

        [Fact]
        public void AnOrderIsRenderedAsVideosAndItsFirstImageUploadedWithTheirUrls()
        {
            using (TestConfig t = new TestConfig())
            using (PhotobookServer server = new PhotobookServer(t.PathOf("server"), "kiosk@example.com", "secret"))
            {
                t.Set("SymeRia", "XmlDocConfigSet", @"{config}\SymeRia.xml").File("SymeRia.xml", "<Configuration><Value Name=\"URL\">" + server.BaseUrl +
                    "</Value><Value Name=\"Email\">kiosk@example.com</Value><Value Name=\"Password\">secret</Value></Configuration>")
                    .File("a.jpg", "first image").File("b.jpg", "second image").Load();
                // PKUpload reads its settings from a file next to its own assembly, so the test
                // writes that file there.
                string pkConfig = Path.Combine(Path.GetDirectoryName(typeof(PKUpload.UploadModule).Assembly.Location), "PKUpload.config");
                string pkSettings = "<configuration><Upload><ServerEndpoint>" + server.BaseUrl + "/upload</ServerEndpoint>" +
                    "<UserName>kiosk@example.com</UserName><Password>secret</Password><Version>1.3</Version></Upload></configuration>";
                EKCGenericInfoClass gi = new EKCGenericInfoClass();
                gi.SetValue("VideoPhotobookFormats", "hd,mobile");
                gi.SetValue("VideoPhotobookTemplateID", "T42");
                Host host = new Host();
                bool succeeded, refusedSucceeded;
                try
                {
                    File.WriteAllText(pkConfig, pkSettings);
                    // Both image paths are passed as one ';'-joined string. The call's return
                    // value must be false, even though the out flag is checked as true further
                    // down.
                    Assert.False(new SymeRia.SymeRia().UploadRequestEx("c1", gi, t.PathOf("a.jpg") + ";" + t.PathOf("b.jpg"), host, "", out succeeded));
                    // Only the PKUpload password changes, so this second run must report failure
                    // through refusedSucceeded.
                    File.WriteAllText(pkConfig, pkSettings.Replace(">secret<", ">wrong<"));
                    new SymeRia.SymeRia().UploadRequestEx("c2", new EKCGenericInfoClass(), t.PathOf("a.jpg"), new Host(), "", out refusedSucceeded);
                }
                finally
                {
                    // Runs even if an upload throws, so no settings file is left beside the
                    // assembly for later runs.
                    File.Delete(pkConfig);
                }

                Assert.True(succeeded);
                Assert.False(refusedSucceeded);
                // The first call records Begin and nothing else: no Done and no Error.
                Assert.Equal(new[] { "Begin c1" }, host.Events.ToArray());
                Assert.Equal("second image", File.ReadAllText(Path.Combine(server.StoreFolder, "image_2.jpg")));
                // The expected name includes the template ID T42 and the hd format set on the
                // generic info.
                string desktop = server.BaseUrl + "/renders/3_T42_hd.mp4";
                Assert.Equal(desktop, gi.GetValue("DesktopUrl"));
                Assert.Equal(server.BaseUrl + "/renders/3_T42_mobile.mp4", gi.GetValue("MobileUrl"));
                Assert.Equal(desktop, server.Uploads[1]["FullSizeVideoUrl"]);
                Assert.Equal("true", server.Uploads[1]["Completed"]);
                Assert.Equal("first image", File.ReadAllText(Path.Combine(server.StoreFolder, "upload_1_a.jpg")));
            }
        }

        [Fact]
        public void AFormatListWithoutTheMobileFormatIsReportedToTheHostAsAFatalError()
        {
            using (TestConfig t = new TestConfig().Load())
            {
                EKCGenericInfoClass gi = new EKCGenericInfoClass();
                gi.SetValue("VideoPhotobookFormats", "hd");
                gi.SetValue("VideoPhotobookTemplateID", "T42");
                Host host = new Host();
                bool succeeded;

                Assert.False(new SymeRia.SymeRia().UploadRequestEx("c3", gi, "a.jpg", host, "", out succeeded));

                Assert.False(succeeded);
                // The fatal Error arrives between Begin and Done, in this order.
                Assert.Equal(new[] { "Begin c3", "Error c3 EKC_OS_SEVERITY_FATAL_ERROR", "Done c3" }, host.Events.ToArray());
            }
        }
    }
}
