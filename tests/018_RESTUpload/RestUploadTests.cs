/*
 * Runs the upload service's REST endpoints in process on loopback HTTP and checks uploads, web
 * copies and the authentication outcomes against them. WebServicesFixture writes trust,
 * token-cache and object-store configuration, starts the upload back end and the service hosts on
 * separate free ports, and tears them down on dispose; xUnit builds one instance and shares it
 * across the test class. Before each request, AppSettings rewrites process-wide app settings,
 * because those settings are global and one test turns client validation on. A stored upload is
 * checked by cutting the id out of the response body and fetching the resource from the object
 * store, and a refusal is checked by counting files in the Uploads folder before and after.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using RpUploadServiceImplRef.Types;
using TorvaDor;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.ObjectServices;
using Xunit;

namespace Velneto.Tests.RESTUpload
{
    /// <summary>
    /// The host example's services on 127.0.0.1 (ServiceHosts.Open) with the upload-service
    /// stand-in, a trusted client "kioskapp" and the object store on the in-process cache.
    /// </summary>
    public sealed class WebServicesFixture : IDisposable
    {
        /// <summary>
        /// Holds the configuration written in the constructor; its Uploads path is where the upload
        /// back end stores files, and the refusal tests count the files there.
        /// </summary>
        public readonly TestConfig Config;
        /// <summary>
        /// Root of every service URL; it ends in a slash, so paths such as RESTUploadService/upload
        /// are appended directly.
        /// </summary>
        public readonly string BaseAddress;
        /// <summary>
        /// Hosts returned by the opener thread; Dispose aborts each of them.
        /// </summary>
        private readonly ServiceHostBase[] m_hosts;
        private readonly UploadServiceImplServer m_upload;

        public WebServicesFixture()
        {
            Config = new TestConfig()
                .Set("TrustSettings", "XmlDocConfigSet", @"{config}\TrustSettings.xml", "ReadOnly")
                .File("TrustSettings.xml", "<Configuration><Key Name=\"TrustedUsers\"><Key Name=\"kioskapp\">" +
                    "<Value Name=\"credentials\">kiosk-secret</Value></Key></Key></Configuration>")
                .Set("TokenCache", "XmlDocConfigSet", @"{config}\TokenCache.xml", "ReadOnly")
                .File("TokenCache.xml", "<Configuration><Key Name=\"AppFabric\"><Key Name=\"Endpoints\"><Key Name=\"S1\">" +
                    "<Value Name=\"HostName\">localhost</Value><Value Name=\"CachePort\">22233</Value></Key></Key></Key></Configuration>")
                .Set("ObjectServices", "XmlDocConfigSet", @"{config}\ObjectServices.xml", "ReadOnly")
                .File("ObjectServices.xml", "<Configuration>" +
                    "<Value Name=\"ImplDataType\">NorveRex.Caching.ObjectStoreAppFabric, NorveRex.Caching</Value>" +
                    "<Value Name=\"DefaultConnectionString\"></Value><Key Name=\"AppFabric\"><Key Name=\"Endpoints\"><Key Name=\"S1\">" +
                    "<Value Name=\"HostName\">localhost</Value><Value Name=\"CachePort\">22233</Value></Key></Key></Key></Configuration>")
                .Load();
            // FreePort is called once for the upload back end and once for the service hosts, so
            // the two listen on different ports.
            string uploadAddress = "http://127.0.0.1:" + FreePort() + "/";
            m_upload = new UploadServiceImplServer(uploadAddress, Config.PathOf("Uploads"));
            BaseAddress = "http://127.0.0.1:" + FreePort() + "/";
            // Opened on a thread of its own: under Mono, opening a service host leaves a completed
            // ambient transaction on the opening thread, which later database connections trip over.
            ServiceHostBase[] hosts = null;
            System.Threading.Thread opener = new System.Threading.Thread(() => hosts = WebServicesHost.ServiceHosts.Open(BaseAddress));
            opener.Start();
            // Join makes the constructor wait for the opener, so the captured local hosts has been
            // assigned before it is copied into m_hosts.
            opener.Join();
            m_hosts = hosts;
            m_uploadAddress = uploadAddress;
        }

        /// <summary>
        /// Address of the upload back end, handed to the hosts through the UploadServiceImplAddress
        /// setting on every request.
        /// </summary>
        private readonly string m_uploadAddress;

        /// <summary>The host's app settings, set before each request.</summary>
        public void AppSettings(bool validateClient = false)
        {
            SetAppSetting("AuthorizedClients", "kioskapp");
            SetAppSetting("WebCopyInternalHosts", "127.0.0.1");
            SetAppSetting("UploadServiceImplAddress", m_uploadAddress);
            SetAppSetting("ShouldValidateClient", validateClient ? "true" : "false");
        }

        /// <summary>
        /// Static, so the warm-up below runs once per process rather than once per fixture.
        /// </summary>
        private static bool s_warm;

        /// <summary>Changes an app setting of this process (the collection is read-only once loaded).</summary>
        public static void SetAppSetting(string key, string value)
        {
            if (!s_warm)
            {
                // Under Mono the first use of System.Web (the gate asks it for roles) and of
                // System.Net reloads the configuration, which drops app settings changed before.
                s_warm = true;
                // Both calls are expected to throw; only their side effect of loading the
                // configuration matters, after which settings changed here stay in place.
                try { System.Web.Security.Roles.GetRolesForUser("none"); } catch (Exception) { }
                try { WebRequest.Create("http://127.0.0.1:1/").GetResponse(); } catch (Exception) { }
            }
            NameValueCollection settings = ConfigurationManager.AppSettings;
            // Clears the collection's non-public IsReadOnly flag through reflection; while that
            // flag is set, Set throws NotSupportedException.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            settings.Set(key, value);
        }

        /// <summary>
        /// Binding to port 0 lets the operating system choose an unused port; the listener is
        /// stopped at once, so the port is released again before the caller binds it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// The hosts are aborted rather than closed, so requests still in progress are not waited
        /// for; the upload back end and the configuration are disposed after the hosts that use
        /// them.
        /// </summary>
        public void Dispose()
        {
            foreach (ServiceHostBase host in m_hosts)
                host.Abort();
            m_upload.Dispose();
            Config.Dispose();
        }
    }

    /// <summary>
    /// Tests in the Cfg collection run one after another, which the process-wide app settings and
    /// configuration require.
    /// </summary>
    [Collection("Cfg")]
    public class RestUploadTests : IClassFixture<WebServicesFixture>
    {
        private readonly WebServicesFixture m_services;

        public RestUploadTests(WebServicesFixture services)
        {
            m_services = services;
        }

        /// <summary>
        /// Posts the bytes as a JPEG upload, with their length as size and empty replace and
        /// checksum values. Credentials, when given, go out as HTTP Basic user:password. An error
        /// status makes GetResponse throw WebException, whose Response is used instead, so status
        /// and body come back for 4xx results too.
        /// </summary>
        private HttpStatusCode Upload(byte[] data, string credentials, out string body, bool validateClient = false)
        {
            m_services.AppSettings(validateClient);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_services.BaseAddress + "RESTUploadService/upload?replace=&size=" + data.Length + "&checksum=");
            request.Method = "POST";
            request.ContentType = "image/jpeg";
            if (credentials != null)
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            using (Stream s = request.GetRequestStream())
                s.Write(data, 0, data.Length);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                body = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        [Fact]
        public void ATrustedClientsUploadIsStoredAsAnImageResource()
        {
            byte[] data = Encoding.ASCII.GetBytes("photo bytes");
            string body;
            Assert.Equal(HttpStatusCode.OK, Upload(data, "kioskapp:kiosk-secret", out body));

            // Takes the text after the first <a:Id> tag, up to the next '<'; for example, a body
            // containing <a:Id>42</a:Id> gives "42".
            string id = body.Substring(body.IndexOf("<a:Id>") + 6).Split('<')[0];
            Assert.Contains("<a:BaseURI>" + m_services.BaseAddress + "resources/" + id + "</a:BaseURI>", body);
            // The stored resource points at the file the back end wrote; comparing that file's
            // bytes with the upload shows the body arrived unchanged.
            ProductEdits resource = (ProductEdits)new ObjectStore(false).Get(id);
            string file = ((FileImageSource)resource.Source.Source).OriginalFileName;
            Assert.Equal(data, File.ReadAllBytes(file));
        }

        [Fact]
        public void AWebPageIsCopiedIntoStorage()
        {
            using (HttpListener source = new HttpListener())
            {
                source.Prefixes.Add("http://127.0.0.1:18392/");
                source.Start();
                // The worker answers exactly one request with three PNG bytes, which the assertion
                // below expects to find in storage.
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    HttpListenerContext ctx = source.GetContext();
                    ctx.Response.ContentType = "image/png";
                    ctx.Response.OutputStream.Write(new byte[] { 7, 8, 9 }, 0, 3);
                    ctx.Response.Close();
                });
                m_services.AppSettings();
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("kioskapp:kiosk-secret"));
                client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                // The source URL is escaped so that its colon and slashes stay inside the
                // urlToCopy value.
                string body = client.UploadString(m_services.BaseAddress + "RESTUploadService/webcopy?replace=&urlToCopy=" +
                    Uri.EscapeDataString("http://127.0.0.1:18392/photo.png"), "");
                string id = body.Substring(body.IndexOf("<a:Id>") + 6).Split('<')[0];
                ProductEdits resource = (ProductEdits)new ObjectStore(false).Get(id);
                Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(((FileImageSource)resource.Source.Source).OriginalFileName));
            }
        }

        [Fact]
        public void AWebCopyFromAnInternalHostThatIsNotNamedIsRefusedWith400AndNothingIsStored()
        {
            using (HttpListener source = new HttpListener())
            {
                source.Prefixes.Add("http://localhost:18393/");
                source.Start();
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    // No request is expected to reach this listener; the try absorbs the exception
                    // GetContext raises when the listener is disposed while it is still waiting.
                    try
                    {
                        HttpListenerContext ctx = source.GetContext();
                        ctx.Response.OutputStream.Write(new byte[] { 7 }, 0, 1);
                        ctx.Response.Close();
                    }
                    catch (Exception) { }
                });
                m_services.AppSettings();
                // The file count taken before the request is compared afterwards to show that
                // nothing was written to the upload folder.
                int stored = Directory.GetFiles(m_services.Config.PathOf("Uploads")).Length;
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("kioskapp:kiosk-secret"));
                client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                WebException refused = Assert.Throws<WebException>(() => client.UploadString(m_services.BaseAddress +
                    "RESTUploadService/webcopy?replace=&urlToCopy=" + Uri.EscapeDataString("http://localhost:18393/photo.png"), ""));

                Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)refused.Response).StatusCode);
                Assert.Equal(stored, Directory.GetFiles(m_services.Config.PathOf("Uploads")).Length);
            }
        }

        [Fact]
        public void MissingOrWrongCredentialsAreRefusedWith401AndNothingIsStored()
        {
            string body;
            int stored = Directory.GetFiles(m_services.Config.PathOf("Uploads")).Length;
            // null sends no Authorization header at all; the second call sends the known user with
            // a wrong password.
            Assert.Equal(HttpStatusCode.Unauthorized, Upload(new byte[] { 1 }, null, out body));
            Assert.Equal(HttpStatusCode.Unauthorized, Upload(new byte[] { 1 }, "kioskapp:wrong", out body));
            Assert.Equal(stored, Directory.GetFiles(m_services.Config.PathOf("Uploads")).Length);
        }

        [Fact]
        public void AnUnknownClientApplicationIsRefusedWith403()
        {
            string body;
            // Passing true switches on ShouldValidateClient; the same credentials that succeed
            // elsewhere then give 403, so this refusal comes from client validation and not from
            // authentication.
            Assert.Equal(HttpStatusCode.Forbidden, Upload(new byte[] { 1 }, "kioskapp:kiosk-secret", out body, true));
        }

        [Fact]
        public void AnIssuedSoaTokenIsAcceptedAsItWasHandedOut()
        {
            CumulusAuthToken token;
            string soaToken;
            // Issues a token for the kioskapp client; the SOA token string is then sent as the
            // Basic password.
            CumulusAuthTokenFactory.CreateAuthTokenAndSoaToken("third-party", "kioskapp", "Cumulus", "all", out token, out soaToken);
            // The token must end in '=', so the accepted upload below shows that a password with a
            // trailing '=' is taken as it stands.
            Assert.EndsWith("=", soaToken);

            string body;
            Assert.Equal(HttpStatusCode.OK, Upload(new byte[] { 1, 2 }, "kioskapp:" + soaToken, out body));
        }
    }
}
