// Stand-in for the remote servers of the video-photobook upload: the photobook render web
// service (/api/auth, /api/images, /api/personalizations, /api/renders) and the SOAP
// image-upload service (/upload). It listens on 127.0.0.1 and stores what it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace PhotobookServices
{
    public class PhotobookServer : IDisposable
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_email, m_password;
        private readonly HashSet<string> m_tokens = new HashSet<string>();
        private readonly Dictionary<string, string> m_images = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_personalizations = new Dictionary<string, string>();
        private readonly Dictionary<string, string[]> m_renders = new Dictionary<string, string[]>();
        private readonly Dictionary<string, int> m_polls = new Dictionary<string, int>();
        private int m_nextId;

        public readonly string BaseUrl;
        public readonly string StoreFolder;
        /// <summary>"METHOD /path" of every request, in order.</summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>Per SOAP upload id: the text parts posted and "Completed" once it is closed.</summary>
        public readonly Dictionary<int, Dictionary<string, string>> Uploads = new Dictionary<int, Dictionary<string, string>>();

        public PhotobookServer(string storeFolder, string email, string password)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            StoreFolder = storeFolder;
            m_email = email;
            m_password = password;
            Directory.CreateDirectory(storeFolder);
            m_listener.Prefixes.Add(BaseUrl + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_listener.GetContext(); }
                catch (Exception) { return; }
                int status = 200;
                string reply = "";
                try
                {
                    byte[] body;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ctx.Request.InputStream.CopyTo(ms);
                        body = ms.ToArray();
                    }
                    string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                    lock (Requests)
                        Requests.Add(ctx.Request.HttpMethod + " " + path);
                    status = Handle(ctx.Request, path, body, out reply);
                }
                catch (Exception e)
                {
                    status = 500;
                    reply = e.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = reply.StartsWith("<") ? "text/xml; charset=utf-8" : "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private string NewId()
        {
            return (++m_nextId).ToString();
        }

        private int Handle(HttpListenerRequest req, string path, byte[] body, out string reply)
        {
            reply = "";
            if (path == "/upload")
                return Soap(body, out reply);
            if (path.StartsWith("/upload/"))
            {
                Dictionary<string, string> upload = Uploads[int.Parse(path.Substring(8))];
                foreach (KeyValuePair<string, byte[]> part in Multipart(req.ContentType, body))
                {
                    if (part.Key.StartsWith("file:"))
                        File.WriteAllBytes(Path.Combine(StoreFolder, "upload_" + path.Substring(8) + "_" + part.Key.Substring(5)), part.Value);
                    else
                        upload[part.Key] = Encoding.UTF8.GetString(part.Value);
                }
                return 200;
            }
            System.Collections.Specialized.NameValueCollection form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            if (path == "/api/auth" && req.HttpMethod == "POST")
            {
                if (form["email"] != m_email || form["password"] != m_password)
                    return 401;
                string token = Guid.NewGuid().ToString("N");
                m_tokens.Add(token);
                reply = "{\"Token\":\"" + token + "\",\"Expires\":\"" + DateTime.UtcNow.AddHours(1).ToString("s") + "\",\"User\":\"" + m_email + "\"}";
                return 200;
            }
            if (!path.StartsWith("/api/"))
                return 404;
            if (!m_tokens.Contains(req.Headers["X-Token"] ?? ""))
                return 401;
            if (path == "/api/images" && req.HttpMethod == "POST")
            {
                string id = NewId();
                foreach (KeyValuePair<string, byte[]> part in Multipart(req.ContentType, body))
                    File.WriteAllBytes(Path.Combine(StoreFolder, "image_" + id + ".jpg"), part.Value);
                m_images[id] = BaseUrl + "/images/" + id + ".jpg";
                reply = ImageJson(id);
                return 200;
            }
            if (path.StartsWith("/api/images/"))
            {
                string id = path.Substring(12);
                if (!m_images.ContainsKey(id))
                    return 404;
                reply = ImageJson(id);
                return 200;
            }
            if (path == "/api/personalizations" && req.HttpMethod == "POST")
            {
                List<string> images = new List<string>();
                foreach (string id in (form["images"] ?? "").Split(','))
                {
                    if (!m_images.ContainsKey(id))
                        return 400;
                    images.Add(ImageJson(id));
                }
                string pid = NewId();
                m_personalizations[pid] = "{\"ID\":\"" + pid + "\",\"Images\":[" + string.Join(",", images.ToArray()) + "]}";
                reply = m_personalizations[pid];
                return 200;
            }
            if (path == "/api/renders" && req.HttpMethod == "POST")
            {
                if (!m_personalizations.ContainsKey(form["personalization"] ?? ""))
                    return 400;
                string rid = NewId();
                m_renders[rid] = new string[] { form["personalization"], form["product"], form["format"] };
                m_polls[rid] = 0;
                reply = RenderJson(rid);
                return 200;
            }
            if (path.StartsWith("/api/renders/"))
            {
                string rid = path.Substring(13);
                if (!m_renders.ContainsKey(rid))
                    return 404;
                m_polls[rid]++;
                reply = RenderJson(rid);
                return 200;
            }
            return 404;
        }

        private string ImageJson(string id)
        {
            return "{\"ID\":\"" + id + "\",\"Original\":\"" + m_images[id] + "\"}";
        }

        /// <summary>A render is queued until it has been polled once, then done with its video's URL.</summary>
        private string RenderJson(string rid)
        {
            string[] r = m_renders[rid];
            bool done = m_polls[rid] > 1;
            return "{\"ID\":\"" + rid + "\",\"Product\":\"" + r[1] + "\",\"Format\":\"" + r[2] + "\",\"Status\":\"" + (done ? "Done" : "Queued") +
                "\",\"Url\":" + (done ? "\"" + BaseUrl + "/renders/" + r[0] + "_" + r[1] + "_" + r[2] + ".mp4\"" : "null") + "}";
        }

        /// <summary>The SOAP upload service: InitializeUpload checks the account and opens an upload, CompleteUpload closes it.</summary>
        private int Soap(byte[] body, out string reply)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(body));
            XmlElement call = (XmlElement)doc.DocumentElement.FirstChild.FirstChild;
            string ns = call.NamespaceURI;
            string result;
            if (call.LocalName == "InitializeUpload")
            {
                if (call["username", ns].InnerText != m_email || call["password", ns].InnerText != m_password)
                {
                    reply = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault>" +
                        "<faultcode>soap:Client</faultcode><faultstring>Unknown account</faultstring></soap:Fault></soap:Body></soap:Envelope>";
                    return 500;
                }
                int id = Uploads.Count + 1;
                Uploads[id] = new Dictionary<string, string>();
                Uploads[id]["Version"] = call["version", ns].InnerText;
                result = "<InitializeUploadResult><ID>" + id + "</ID><Url>" + BaseUrl + "/upload/" + id + "</Url></InitializeUploadResult>";
            }
            else
            {
                Uploads[int.Parse(call["id", ns].InnerText)]["Completed"] = "true";
                result = "";
            }
            reply = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + call.LocalName + "Response xmlns=\"" + ns + "\">" +
                result + "</" + call.LocalName + "Response></soap:Body></soap:Envelope>";
            return 200;
        }

        /// <summary>The parts of a multipart body: name (file parts "file:&lt;filename&gt;") to content.</summary>
        private static List<KeyValuePair<string, byte[]>> Multipart(string contentType, byte[] body)
        {
            List<KeyValuePair<string, byte[]>> parts = new List<KeyValuePair<string, byte[]>>();
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            string text = Latin1.GetString(body);
            foreach (string part in text.Split(new string[] { boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n");
                if (headEnd < 0)
                    continue;
                string head = part.Substring(0, headEnd);
                string content = part.Substring(headEnd + 4);
                if (content.EndsWith("\r\n"))
                    content = content.Substring(0, content.Length - 2);
                string name = Between(head, "name=\"");
                string file = Between(head, "filename=\"");
                parts.Add(new KeyValuePair<string, byte[]>(file == null ? name : "file:" + file, Latin1.GetBytes(content)));
            }
            return parts;
        }

        private static string Between(string text, string start)
        {
            int i = text.IndexOf(start);
            return i < 0 ? null : text.Substring(i + start.Length, text.IndexOf('"', i + start.Length) - i - start.Length);
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
