using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Runtime.Serialization;
using System.Net;
using BriveVia;

using RpUploadServiceImplRef.Types;
using Velneto.RetailPlatform.Instrumentation;
using System.IO;
using Velneto.RetailPlatform.SOA.Common;
using TorvaDor;

namespace RESTUploadService
{
    #region Data Contracts

    [DataContract(Name = "UploadServiceError", Namespace = "RESTUploadService")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    public class UploadServiceError : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        //error code
        [DataMember(EmitDefaultValue = false)]
        public string ErrorCode { get; set; }


        //error message
        [DataMember(EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(EmitDefaultValue = false)]    
        public string ResourceId { get; set; }

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public Uri RequestURI { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DataContract(Name = "UploadServiceResponse", Namespace = "RESTUploadService")]
    [System.Diagnostics.DebuggerStepThrough]
    public class UploadServiceResponse : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        //error (if any)
        [DataMember]
        public UploadServiceError Error { get; set; }

        // resource (if no error)
        [DataMember(EmitDefaultValue = false)]
        public Resource Resource { get; set; }
        
        // URL
        [DataMember(EmitDefaultValue = false)]
        public string URL { get; set; }
    }

    #endregion


    #region Service Contract
    [ServiceContract]
    [ServiceKnownType(typeof(Resource))]
    [ServiceKnownType(typeof(UploadServiceResponse))]
    [ServiceKnownType(typeof(UploadServiceError))]

    public interface IRESTUploadService
    {
        [FaultContract(typeof(UploadServiceResponse))]
        [OperationContract]
        [WebInvoke(Method = "POST", 
            UriTemplate = "upload?replace={replaceId}&size={sizeInBytes}&checksum={checksum}")]
        UploadServiceResponse Upload(string replaceId, long sizeInBytes, string checksum, Stream stream);

        [FaultContract(typeof(UploadServiceResponse))]
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "webcopy?replace={replaceId}&urlToCopy={urlToCopy}")]
        UploadServiceResponse WebCopy(string replaceId, string urlToCopy);

    }

    #endregion


    #region Class Implementing Service Contract

    public class RESTUploadServiceClass : IRESTUploadService
    {
        static private ITraceLoggingHelper mLog = null;
        static private ITraceLoggingHelper Log
        {
            get
            {
                if (mLog == null)
                {
                    mLog = new SimpleTraceLoggingHelper("RUS");
                }
                return mLog;
            }
        }

        // Implemented methods of IRESTUploadService

        public UploadServiceResponse Upload(string replaceId, long sizeInBytes, string checksum, Stream stream)
        {
            string contentType = null;
            
            try
            {
                contentType = WebOperationContext.Current.IncomingRequest.Headers[System.Net.HttpRequestHeader.ContentType];

            }
            catch (Exception ex)
            {
                Log.LogErr("Upload() could not get ContentType header from message: {0}", ex.Message);
            }


            string summary = string.Format("Upload({0}, {1}, {2}, {3})", 
                StringOrNull(replaceId), sizeInBytes, StringOrNull(checksum), StringOrNull(contentType));
            
            Log.LogDebug("Entering {0}", summary);

            CheckCaller(summary);

            if (contentType == null || contentType.Length == 0)
            {
                ThrowErrorResponse("INVALID_CONTENT_TYPE", "null or empty ContentType", HttpStatusCode.BadRequest, summary);
            }

            if (stream == null)
            {
                 ThrowErrorResponse("NO_DATA", "no data to upload", HttpStatusCode.BadRequest, summary);
            }

            RpUploadServiceImplRef.Types.UploadServiceImplClient impl = null;
            UploadServiceResponse response = new UploadServiceResponse();

            try
            {
                impl = new RpUploadServiceImplRef.Types.UploadServiceImplClient();

                response.Resource = new Resource();

                string parent;
                string adoptedStorage;

                response.Resource.Id = impl.Upload(checksum, contentType, replaceId, sizeInBytes, stream, 
                    out parent, out adoptedStorage);
                    
                response.Resource.BaseURI = BaseURI.Get(parent, response.Resource.Id);
                response.URL = adoptedStorage;

            }
            catch (WebFaultException<UploadServiceResponse>)
            {
                throw;
            }
            catch (FaultException<UploadServiceImplFault> ex)
            {
                ThrowErrorResponse(ex, summary);

            }
            catch (Exception ex)
            {
                ThrowErrorResponse(ex, summary);
            }
            finally
            {
                Close(impl);
            }

            Log.LogDebug("Leaving {0} (id = {1}) (base uri = {2})", summary, response.Resource.Id, response.Resource.BaseURI);
            return response;
        }

        // ---

        public UploadServiceResponse WebCopy(string replaceId, string urlToCopy)
        {
            string summary = string.Format("WebCopy({0}, {1})", StringOrNull(replaceId), StringOrNull(urlToCopy));

            CheckCaller(summary);

            RpUploadServiceImplRef.Types.UploadServiceImplClient impl = null;
            UploadServiceResponse response = new UploadServiceResponse();
            System.Net.HttpWebResponse httpWebResponse = null;

            try
            {
                CheckUrlToCopy(urlToCopy, summary);
                impl = new RpUploadServiceImplRef.Types.UploadServiceImplClient();
                System.IO.Stream iStream = null;

                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(urlToCopy);
                httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();      

                iStream = httpWebResponse.GetResponseStream();

                response.Resource = new Resource();

                string parent;
                string adoptedStorage;


                response.Resource.Id = impl.Upload(null, httpWebResponse.ContentType, 
                    replaceId, httpWebResponse.ContentLength, iStream, out parent, out adoptedStorage);

                response.Resource.BaseURI = BaseURI.Get(parent, response.Resource.Id);
                response.URL = adoptedStorage;
            }
            catch (WebFaultException<UploadServiceResponse>)
            {
                throw;
            }
            catch (FaultException<UploadServiceImplFault> ex)
            {
                ThrowErrorResponse(ex, summary);

            }
            catch (Exception ex)
            {
                ThrowErrorResponse(ex, summary);
            }
            finally
            {
                Close(impl);
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }

            Log.LogDebug("Leaving {0} (id = {1}) (base uri = {2})", summary, response.Resource.Id, response.Resource.BaseURI);
            return response;
        }

        // ---

        /// <summary>
        /// Only http and https URLs are copied, and none whose host is this machine or lies in a
        /// private or link-local network, unless the app setting WebCopyInternalHosts names it.
        /// </summary>
        private void CheckUrlToCopy(string urlToCopy, string summary)
        {
            Uri uri;
            string internalHosts = (";" + System.Configuration.ConfigurationManager.AppSettings["WebCopyInternalHosts"] + ";").ToLower();
            if (Uri.TryCreate(urlToCopy, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                && (internalHosts.Contains(";" + uri.Host.ToLower() + ";") || !Dns.GetHostAddresses(uri.DnsSafeHost).Any(IsInternalAddress)))
                return;
            ThrowErrorResponse("INVALID_URL", "the URL is not one that this service may copy", HttpStatusCode.BadRequest, summary);
        }

        private static bool IsInternalAddress(IPAddress address)
        {
            if (address.IsIPv4MappedToIPv6)
                address = address.MapToIPv4();
            byte[] b = address.GetAddressBytes();
            if (b.Length == 16)
                return IPAddress.IsLoopback(address) || address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || (b[0] & 0xfe) == 0xfc || address.Equals(IPAddress.IPv6Any);
            return b[0] == 127 || b[0] == 10 || b[0] == 0 || (b[0] == 172 && (b[1] & 0xf0) == 16) || (b[0] == 192 && b[1] == 168) || (b[0] == 169 && b[1] == 254);
        }

        // ---

        private string StringOrNull(string s)
        {
            return s == null ? "null" : s;
        }

        // ---
             
        private void Close(RpUploadServiceImplRef.Types.UploadServiceImplClient impl)
        {
            if (impl != null)
            {
                try { impl.Close(); }
                catch { }
            }
        }

        // ---



        private void ThrowErrorResponse(Exception ex, string summary)
        {
            Log.LogException(ex, summary);
            UploadServiceResponse crc = new UploadServiceResponse();
            crc.Error = new UploadServiceError();
            crc.Error.ErrorCode = ErrorCode.UNKNOWN.ToString();
            crc.Error.Message = "Internal Error";
            crc.Error.RequestURI = CurrentRequest.URI;
            throw new WebFaultException<UploadServiceResponse>(crc, HttpStatusCode.InternalServerError);
        }

        // ---

        private void ThrowErrorResponse(string errorCode, string message, HttpStatusCode status, string summary)
        {
            Log.LogErr(summary + message);
            UploadServiceResponse crc = new UploadServiceResponse();
            crc.Error = new UploadServiceError();
            crc.Error.ErrorCode = errorCode;
            crc.Error.Message = message;
            crc.Error.RequestURI = CurrentRequest.URI;
            throw new WebFaultException<UploadServiceResponse>(crc, status);
        }

        // ---

        private void ThrowErrorResponse(FaultException<UploadServiceImplFault> fex, string summary)
        {
            string message = summary + ": FaultException from UploadServiceImpl";
            if (fex.Detail == null) ThrowErrorResponse((Exception)fex, message);
            UploadServiceResponse crc = new UploadServiceResponse();
            crc.Error = new UploadServiceError();
            crc.Error.ErrorCode = fex.Detail.ErrCode.ToString();
            crc.Error.Message = fex.Detail.Message;
            crc.Error.RequestURI = CurrentRequest.URI;
            throw new WebFaultException<UploadServiceResponse>(crc, GetStatusCode(fex.Detail.ErrClass));
        }

        // ---

        private System.Net.HttpStatusCode GetStatusCode(ErrorClass errClass)
        {
            switch (errClass)
            {
                case ErrorClass.CLIENT_FAULT: 
                    return System.Net.HttpStatusCode.BadRequest;

                case ErrorClass.METADATA_OR_STORAGE_REF:
                    return System.Net.HttpStatusCode.BadRequest;

                case ErrorClass.NOT_FOUND:
                    return System.Net.HttpStatusCode.NotFound;

                case ErrorClass.SERVER_FAULT:
                    return System.Net.HttpStatusCode.InternalServerError;

                default:
                    Log.LogWarn("Unrecognize ErrorClass {0} from UploadServiceImpl", errClass);
                    return System.Net.HttpStatusCode.InternalServerError;
            }
        }
        #region authorization

        private string AuthorizedClients
        {
            get 
            {
                string sAuthorized = System.Configuration.ConfigurationManager.AppSettings["AuthorizedClients"];
                if (sAuthorized == null)
                {
                    Log.LogWarn("app setting AuthorizedClients not found -- no clients will be allowed to use this service!");
                    return "";
                }
                if (sAuthorized.Length == 0)
                {
                    Log.LogWarn("app setting AuthorizedClients is empty -- no clients will be allowed to use this service!");
                    return "";
                }
                if (!sAuthorized.StartsWith(";"))
                {
                    sAuthorized = ";" + sAuthorized;
                }
                if (!sAuthorized.EndsWith(";"))
                {
                    sAuthorized = sAuthorized + ";";
                }
                return sAuthorized;     
            }
        }

        // ---

        private string CheckCaller(string summary)
        {
            string appId = null;
            CumulusCredentials cc = CredentialsFactory.GetCredentials();

            if (!AuthorizedClients.Contains(";" + CumulusCredentials.AuthHdrUsername.ToLower() + ";"))
            {
                ThrowErrorResponse("UNAUTHORIZED", "client does not have permission to use this service",
                    HttpStatusCode.Unauthorized, 
                    summary);
            }
            appId = cc.AppId;

            return appId;
        }

        #endregion

    }
    #endregion
}
