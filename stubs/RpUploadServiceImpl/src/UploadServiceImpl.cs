// Stand-in for the internal upload service (UploadServiceImpl) that RESTUploadService forwards
// uploads to, and for its service-reference client. The server listens on 127.0.0.1, keeps each
// upload as a file and records it in the object store as an image resource (ProductEdits) whose
// id it returns; the client finds the server through the UploadServiceImplAddress setting.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.ObjectServices;

namespace RpUploadServiceImplRef.Types
{
    [DataContract]
    public enum ErrorClass
    {
        [EnumMember] CLIENT_FAULT,
        [EnumMember] METADATA_OR_STORAGE_REF,
        [EnumMember] NOT_FOUND,
        [EnumMember] SERVER_FAULT
    }

    [DataContract]
    public enum ErrorCode
    {
        [EnumMember] UNKNOWN,
        [EnumMember] SIZE_VERIFICATION_FAILURE,
        [EnumMember] CHECKSUM_VERIFICATION_FAILURE,
        [EnumMember] RESOURCE_NOT_FOUND
    }

    [DataContract]
    public class UploadServiceImplFault
    {
        [DataMember] public ErrorCode ErrCode { get; set; }
        [DataMember] public ErrorClass ErrClass { get; set; }
        [DataMember] public string Message { get; set; }
    }

    /// <summary>Client of the upload service at the address the UploadServiceImplAddress setting names.</summary>
    public class UploadServiceImplClient
    {
        private readonly string m_address = ConfigurationManager.AppSettings["UploadServiceImplAddress"];

        public string Upload(string checksum, string contentType, string replaceId, long sizeInBytes, Stream stream, out string parent, out string adoptedStorage)
        {
            string url = string.Format("{0}upload?checksum={1}&replace={2}&size={3}", m_address,
                HttpUtility.UrlEncode(checksum ?? ""), HttpUtility.UrlEncode(replaceId ?? ""), sizeInBytes);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            using (Stream body = request.GetRequestStream())
                stream.CopyTo(body);
            NameValueCollection answer;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    throw;
                answer = Read((HttpWebResponse)ex.Response);
                UploadServiceImplFault fault = new UploadServiceImplFault
                {
                    ErrClass = (ErrorClass)Enum.Parse(typeof(ErrorClass), answer["class"]),
                    ErrCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), answer["code"]),
                    Message = answer["message"]
                };
                throw new FaultException<UploadServiceImplFault>(fault, fault.Message);
            }
            answer = Read(response);
            parent = answer["parent"];
            adoptedStorage = answer["storage"];
            return answer["id"];
        }

        public void Close()
        {
        }

        private static NameValueCollection Read(HttpWebResponse response)
        {
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }
    }

    /// <summary>
    /// The upload service: POST upload?checksum=&amp;replace=&amp;size= stores the body under
    /// storageFolder; the answer is id, parent and storage (the stored file's URL), form-encoded.
    /// A size or checksum (MD5, hex) that the body does not match, or an unknown replace id, is refused.
    /// </summary>
    public class UploadServiceImplServer : IDisposable
    {
        public const string Parent = "resources";
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_folder;

        public UploadServiceImplServer(string prefix, string storageFolder)
        {
            m_folder = storageFolder;
            Directory.CreateDirectory(m_folder);
            m_listener.Prefixes.Add(prefix);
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
                string answer;
                try
                {
                    answer = Store(ctx.Request);
                }
                catch (FaultException<UploadServiceImplFault> ex)
                {
                    ctx.Response.StatusCode = ex.Detail.ErrClass == ErrorClass.NOT_FOUND ? 404 : 400;
                    answer = "class=" + ex.Detail.ErrClass + "&code=" + ex.Detail.ErrCode + "&message=" + HttpUtility.UrlEncode(ex.Detail.Message);
                }
                catch (Exception ex)
                {
                    ctx.Response.StatusCode = 500;
                    answer = "class=SERVER_FAULT&code=UNKNOWN&message=" + HttpUtility.UrlEncode(ex.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private string Store(HttpListenerRequest request)
        {
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                data = ms.ToArray();
            }
            long size;
            if (long.TryParse(request.QueryString["size"], out size) && size > 0 && size != data.Length)
                Fail(ErrorClass.CLIENT_FAULT, ErrorCode.SIZE_VERIFICATION_FAILURE, string.Format("size {0} given, {1} bytes received", size, data.Length));
            string checksum = request.QueryString["checksum"];
            if (!string.IsNullOrEmpty(checksum))
            {
                string md5;
                using (MD5 hash = MD5.Create())
                    md5 = BitConverter.ToString(hash.ComputeHash(data)).Replace("-", "");
                if (!string.Equals(md5, checksum, StringComparison.OrdinalIgnoreCase))
                    Fail(ErrorClass.CLIENT_FAULT, ErrorCode.CHECKSUM_VERIFICATION_FAILURE, "checksum does not match the data");
            }
            string ext = (request.ContentType ?? "").Contains("/") ? request.ContentType.Split('/')[1].Split(';')[0].Trim() : "bin";
            string path = Path.Combine(m_folder, Guid.NewGuid().ToString("N") + "." + ext);
            File.WriteAllBytes(path, data);
            ProductEdits resource = new ProductEdits(new ImageEdits(new FileImageSource(path)));

            ObjectStore store = new ObjectStore(false);
            try
            {
                string replaceId = request.QueryString["replace"];
                string id;
                if (string.IsNullOrEmpty(replaceId))
                {
                    id = store.Save("productedits", resource, false).Id;
                }
                else
                {
                    object old = store.Get(replaceId);
                    if (old == null)
                        Fail(ErrorClass.NOT_FOUND, ErrorCode.RESOURCE_NOT_FOUND, "no resource " + replaceId);
                    store.ReplaceInMemoryObject(old, resource);
                    id = replaceId;
                }
                return "id=" + HttpUtility.UrlEncode(id) + "&parent=" + Parent + "&storage=" + HttpUtility.UrlEncode(new Uri(path).AbsoluteUri);
            }
            finally
            {
                store.Close();
            }
        }

        private static void Fail(ErrorClass errClass, ErrorCode code, string message)
        {
            throw new FaultException<UploadServiceImplFault>(new UploadServiceImplFault { ErrClass = errClass, ErrCode = code, Message = message }, message);
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
