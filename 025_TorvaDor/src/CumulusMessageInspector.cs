using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Velneto.RetailPlatform.Instrumentation;
using RpLinq2SqlAspxAuth;
using RpLinq2SqlRetailer;
using ClientApplication = RpLinq2SqlRetailer.ClientApplication;
using ClientApplicationVersion = RpLinq2SqlRetailer.ClientApplicationVersion;

namespace TorvaDor
{
    /// <summary>
    /// WCF Message Inspector.
    /// 
    /// (previously, used to be an "HttpApplication" operating as an "HttpModule")
    /// </summary>
    /// <remarks>
    /// Does the work once all parameters are gathered and we can make an
    /// informed decision on whether to kill this request or not.
    /// 
    /// Can be used whenever there is WCF-based message inspection.
    /// </remarks>        
    #region CumulusMessageInspector CLASS
    public class CumulusMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        #region Constants
        private const string HttpRequestKey = @"httpRequest";
        private const string AuthorizationKey = @"Authorization";
        private const string HttpOperationNameKey = @"HttpOperationName";
        private const string AddlInfoURLHeader = "App-Info-URL";
        private const string AdditionalInfoPragmaToken = @"AdditionalInfoURL=";
        #endregion

        #region Private Members

        /// <summary>
        /// Shared by every inspector instance in the process, so setting it once affects all client
        /// proxies.
        /// </summary>
        private static bool _allowInsecure = false;

        #endregion

        #region Properties

        /// <summary>
        /// Static, so every outgoing call from this process sends the same credentials;
        /// BeforeSendRequest throws if this is still null on a channel that would carry them.
        /// </summary>
        public static CumulusCredentials Credentials { get; set; }
        public static bool AllowInsecureChannel { get { return _allowInsecure; } set { _allowInsecure = value; } }
        
        #endregion

        /// <summary>
        /// Throws if the "ApplicationServices" connection string is missing; the two
        /// database-reading properties catch that and fall back.
        /// </summary>
        public static string ASPNetDBConnectionString
        {
            get { return (ConfigurationManager.ConnectionStrings["ApplicationServices"].ConnectionString); }
        }

        private static ITraceLoggingHelper mLog;
        /// <summary>
        /// Created on first use; two threads racing here at worst each build a helper, and one of
        /// them is kept.
        /// </summary>
        private static ITraceLoggingHelper Log
        {
            get
            {
                if (mLog == null)
                    mLog = new SimpleTraceLoggingHelper("CumulusMessageInspector");
                return mLog;
            }
        }

        #region IClientMessageInspector, IDispatchMessageInspector members

        /// <summary>
        /// Called after a response to a request has been received but prior
        ///  to passing control back to the client application.
        /// </summary>
        /// <param name="reply"></param>
        /// <param name="correlationState"></param>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // do nothing here
        }

        /// <summary>
        /// Called before a request message is sent from the client
        ///  application to the service.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="channel"></param>
        public Object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Outgoing side: adds a Basic Authorization header, but only when the remote scheme is
            // https or AllowInsecureChannel is set. Over plain http without that flag the request
            // goes out unchanged and no credentials are needed.
            HttpRequestMessageProperty httpRequestProperty = null;

            // Only add credentials over a secure channel, unless insecure channels are allowed
            if (channel.RemoteAddress.Uri.Scheme == "https" || AllowInsecureChannel)
            {
                string authVal = null;

                if (Credentials != null)
                {
                    authVal = Credentials.Auth("Basic");

                    // An Authorization header the caller already set wins over ours; we only fill
                    // an empty one.
                    if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out object value))
                    {
                        httpRequestProperty = value as HttpRequestMessageProperty;

                        // Check if there is already an Authorization header present
                        if (String.IsNullOrEmpty(httpRequestProperty.Headers[HttpRequestHeader.Authorization]))
                        {
                            // If there is no authorization header present, add ours
                            httpRequestProperty.Headers[HttpRequestHeader.Authorization] = authVal;
                        }
                    }
                    else
                    {
                        // No HTTP property yet, so create one; our header is then the only
                        // Authorization value.
                        httpRequestProperty = new HttpRequestMessageProperty();

                        // If there are no Message properties, create them with our authorization header
                        httpRequestProperty.Headers[HttpRequestHeader.Authorization] = authVal;

                        request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestProperty);
                    }
                }
                else
                {
                    // Thrown on the caller's thread, so the proxy call fails before anything is
                    // sent.
                    throw new Exception("Missing authentication credentials.  You need to set Credentials on the MessageInspector before using your WCF client proxy.");
                }
            }

            // No correlation state is needed because AfterReceiveReply does nothing.
            return null;
        }

        /// <summary>
        /// Called after a request message arrives, but before it
        ///  is dispatched from the WCF to the service implementation.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="channel"></param>
        /// <param name="instanceContext"></param>
        public Object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // The returned object becomes the correlationState given to BeforeSendReply. Null lets
            // the operation run; a WcfErrorResponseData replaces the reply with that status.
            WcfErrorResponseData ret = null;

            // Without the HTTP request property none of the checks below can run, so the request
            // is refused with 400.
            HttpRequestMessageProperty httpRequest = CumulusHttpHelper.GetHttpRequest();

            if (httpRequest == null)
            {
                Log.LogErr("AfterReceiveRequest - HttpRequestMessageProperty not found. Cannot proceed.");

                // Setting request to null stops the operation from running on this message.
                request = null;
                ret = new WcfErrorResponseData(HttpStatusCode.BadRequest);
                return ret;
            }

            Log.LogInfo("user-agent header value=\"{0}\"", httpRequest.Headers[HttpRequestHeader.UserAgent]);


            try
            {
                // A missing control row for this service gives null, which lands in the generic
                // catch and becomes 500.
                WebServiceControl service = WebService;
                if(service == null)
                {
                    throw new Exception("WebService returned null");
                }

                // The checks run in a fixed order: maintenance first, so even preflights and
                // public operations get 503 while offline. Preflight comes before the app and
                // credential checks, because browsers send no credentials on it.
                if (service.Offline)
                {
                    Log.LogWarn("webservice.Offline = true");
                    ret = MaintenanceResponse(httpRequest, service);
                }
                else if (IsCORSRequest)
                {
                    Log.LogWarn("IsCORSRequest = true");
                    ret = CORSResponse(httpRequest);
                }
                else if ((ret = CheckClientApp(httpRequest)) == null)
                {
                    Log.LogWarn("correslationState = null");
                    
                    if(!IsPassthru(httpRequest))
                    {
                        ret = CheckCredentials();
                    }
                }
            }
            catch (FaultException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.LogException(e, "AfterReceiveRequest - Unexpected exception");
                ret = new WcfErrorResponseData(HttpStatusCode.InternalServerError);
            }
            finally
            {
                // Any rejection closes the request message so its body is not read afterwards;
                // allowed requests stay open for the operation.
                if (ret != null)
                {
                    RefusedRequestInvoker.Refuse();
                    request.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the request may proceed. Valid credentials are authorized as a side
        /// effect; invalid or missing ones give 401, and the caller's address is logged, "Unknown"
        /// and port 0 when it is not available.
        /// </summary>
        private WcfErrorResponseData CheckCredentials()
        {
            WcfErrorResponseData ret = null;
            var creds = CredentialsFactory.GetCredentials();

            if (creds != null)
            {
                if (creds.AreValid())
                {
                    creds.Authorize();
                }
                else
                {
                    RemoteEndpointMessageProperty endpointProps = CumulusHttpHelper.GetEndpointProperties();

                    Log.LogErr("AfterReceiveRequest - ACCESS VIOLATION!  Invalid authentication credentials. ({0}).  Request will not be processed.  Request Originated from ({1}:{2})", creds.UserName, endpointProps == null ? "Unknown" : endpointProps.Address, endpointProps == null ? 0 : endpointProps.Port);
                    ret = new WcfErrorResponseData(HttpStatusCode.Unauthorized);
                }
            }
            else
            {
                RemoteEndpointMessageProperty endpointProps = CumulusHttpHelper.GetEndpointProperties();

                // This was a Concern because it could be a user trying to scan for public operations.
                // Should still not execute the request since public ops should NEVER reach here (!IsPassthru)
                Log.LogConcern("AfterReceiveRequest - ACCESS VIOLATION!  Missing authentication credentials. ().  Request will not be processed.  Request Originated from ({1}:{2})", "NO CREDENTIALS", endpointProps == null ? "Unknown" : endpointProps.Address, endpointProps == null ? 0 : endpointProps.Port);
                ret = new WcfErrorResponseData(HttpStatusCode.Unauthorized);
            }

            return ret;
        }

        // Used during CORS (Cross-origin resource sharing) preflight requests,
        // This returns a header that allows the browser to check what operations the given
        // service supports.
        private WcfErrorResponseData CORSResponse(HttpRequestMessageProperty httpRequest)
        {
            // Returns 200 with the allowed methods and headers. Access-Control-Allow-Origin is
            // added to every reply in BeforeSendReply, so it is not set here.
            _ = httpRequest.Headers["Origin"];

            var ret = new WcfErrorResponseData(HttpStatusCode.OK,
                                                 new KeyValuePair<string, string>("Access-Control-Allow-Methods", "GET, POST, PUT, DELETE"),
                                                 new KeyValuePair<string, string>("Access-Control-Allow-Headers", "Origin, Authorization, Accept, Content-Type"));
            return ret;
        }

        /// <summary>
        /// Retry-After is given in whole seconds until EstimatedAvailable. For example, 90.7 s
        /// remaining sends "90". With no estimate it sends "0", and a time already past gives a
        /// negative number.
        /// </summary>
        private WcfErrorResponseData MaintenanceResponse(HttpRequestMessageProperty httpRequest, WebServiceControl service)
        {
            TimeSpan retryAfter = TimeSpan.Zero;

            // The estimatedAvailableTime may not be set at this point.
            if (service.EstimatedAvailable != null)
                retryAfter = (TimeSpan)(service.EstimatedAvailable - DateTime.Now);

            var ret = new WcfErrorResponseData(HttpStatusCode.ServiceUnavailable,
                                                  "Service temporarily unavailable.",
                                                 new KeyValuePair<string, string>(HttpResponseHeader.RetryAfter.ToString(), ((int)retryAfter.TotalSeconds).ToString()));

            return ret;
        }

        /// <summary>
        /// Returns null when the client is allowed. Checking runs only when the
        /// ShouldValidateClient setting is exactly "true"; any other value, or none at all, lets
        /// every client through.
        /// </summary>
        private WcfErrorResponseData CheckClientApp(HttpRequestMessageProperty httpRequest)
        {

            WcfErrorResponseData ret = null;
            bool shouldValidateClient = false, legacyClients = false;

            string shouldValidate = ConfigurationManager.AppSettings["ShouldValidateClient"];
            string supportLegacy = ConfigurationManager.AppSettings["SupportLegacyClients"];

            if (!String.IsNullOrEmpty(shouldValidate))
                shouldValidateClient = shouldValidate == "true";

            if (!String.IsNullOrEmpty(supportLegacy))
                legacyClients = supportLegacy == "true";

            if (shouldValidateClient)
            {
                string application = null, version = null;
                CumulusHttpHelper.GetProductToken(httpRequest, ref application, ref version);
                // Legacy clients send no version in their product token. With SupportLegacyClients
                // set to "true" they are looked up as version "None", and by the auth header user
                // name when no application is given either.
                if (String.IsNullOrEmpty(version))
                {
                    if (legacyClients)
                    {
                        version = "None";
                        if (String.IsNullOrEmpty(application))
                        {
                            application = CumulusCredentials.AuthHdrUsername;
                        }
                    }
                }


                ClientApplicationVersion appVersion = ClientApplication.FindApplicationVersion(application, version);
                // An unknown application/version pair is treated the same as a disabled one.
                if (appVersion == null || appVersion.Enabled == false)
                {
                    ClientApplication appSettings = null;
                    string appUrl = null;

                    // The info URL comes from the version's own application when the version
                    // exists, otherwise from a lookup by application name; with neither, no
                    // App-Info-URL header is sent.
                    if (appVersion != null)
                    {
                        appSettings = appVersion.ClientApplication;
                        appUrl = appSettings.InfoURL;
                    }
                    else
                    {
                        appSettings = ClientApplication.FindApplication(application);
                        if (appSettings != null)
                        {
                            appUrl = appSettings.InfoURL;
                        }
                    }

                    if (appUrl != null)
                    {
                        ret = new WcfErrorResponseData(HttpStatusCode.Forbidden, "Application is not enabled. Application:" + application + " Version:" + version,
                            new KeyValuePair<string, string>(AddlInfoURLHeader, appUrl));
                    }
                    else
                    {
                        ret = new WcfErrorResponseData(HttpStatusCode.Forbidden, "Application is not enabled. Application:" + application + " Version:" + version);
                    }
                    Log.LogWarn(ret.Info.ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// Called after an outbound response message has been formatted, but
        ///  before it is sent from the service to the client application.
        /// </summary>
        /// <param name="reply"></param>
        /// <param name="correlationState"></param>
        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            // correlationState comes from AfterReceiveRequest; when it is an error, the reply is
            // replaced before the CORS header is added, so error replies also carry it.
            HttpResponseMessageProperty httpResponseProperty = null;

            WcfErrorResponseData info = correlationState as WcfErrorResponseData;
            if (info != null)
            {
                ErrorResponse(ref reply, info);
            }

            // the default implementation uses the following constant
            // in client code is HttpResponseMessageProperty.Name
            if (reply.Properties.TryGetValue("httpResponse", out object value))
            {
                httpResponseProperty = value as HttpResponseMessageProperty;
            }

            if (httpResponseProperty == null)
            {
                httpResponseProperty = new HttpResponseMessageProperty();
                // the default implementation uses the following constant
                // in client code is HttpResponseMessageProperty.Name
                reply.Properties["httpResponse"] = httpResponseProperty;
            }

            // Only a header not already set is filled in with "*", so an operation that set a
            // specific origin keeps it.
            if (httpResponseProperty.Headers["Access-Control-Allow-Origin"] == null) // if null => not already set (assuming this is not easily more specific)
                httpResponseProperty.Headers["Access-Control-Allow-Origin"] = "*";
        }

        /// <summary>
        /// Builds an empty-bodied reply with the error status. Info is both the message body and
        /// the status text, so it is null when the status-only constructors were used. Headers
        /// already on the response are not overwritten.
        /// </summary>
        private void ErrorResponse(ref Message original, WcfErrorResponseData error)
        {
            HttpResponseMessageProperty httpResponseProperty = null;
            // Headers and properties are copied from the original so the transport keeps its
            // addressing and context.
            Message respMsg = Message.CreateMessage(original.Version, error.Info, original.Headers.Action);
            respMsg.Headers.CopyHeadersFrom(original);
            respMsg.Properties.CopyProperties(original.Properties);

            if (respMsg.Properties.TryGetValue(HttpResponseMessageProperty.Name, out object value))
            {
                httpResponseProperty = value as HttpResponseMessageProperty;
            }

            if (httpResponseProperty == null)
            {
                httpResponseProperty = new HttpResponseMessageProperty();
                respMsg.Properties[HttpResponseMessageProperty.Name] = httpResponseProperty;
            }

            httpResponseProperty.StatusCode = error.StatusCode;
            httpResponseProperty.StatusDescription = error.Info;
            httpResponseProperty.SuppressEntityBody = true;

            IList<KeyValuePair<string, string>> headers = error.Headers;
            if (headers != null)
            {
                for (int i = 0; i < headers.Count; ++i)
                {
                    if (httpResponseProperty.Headers[headers[i].Key] == null)
                    {
                        httpResponseProperty.Headers.Add(headers[i].Key, headers[i].Value);
                    }
                }
            }
            // Swaps the caller's reply for the error message.
            original = respMsg;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Public operations come from the comma-separated PublicOperations setting and are
        /// compared case-insensitively. Tokens are not trimmed, so "a, b" only matches "a" and "
        /// b". An empty operation name is never public.
        /// </summary>
        private bool IsPassthru(HttpRequestMessageProperty httpRequest)
        {
            bool isPassthru = false;
            string operationName = CumulusHttpHelper.GetOperationName(httpRequest);

            if (!String.IsNullOrEmpty(operationName))
            {
                string passThruOpCodes = ConfigurationManager.AppSettings["PublicOperations"];
                if (passThruOpCodes != null)
                {
                    string[] tokens = passThruOpCodes.Split(',');
                    foreach (string token in tokens)
                    {
                        if (operationName.ToLower() == token.ToLower())
                        {
                            isPassthru = true;
                            break;
                        }
                    }
                }
            }

            return isPassthru;
        }



        /// <summary>
        /// Checks whether IIS Management is expecting the web service to go offline soon
        /// </summary>
        public bool InMaintenanceMode
        {
            get
            {
                bool pending = false;
                string serviceName = CumulusHttpHelper.GetServiceName();
                try
                {
                    var ctx = new AspNetDBClassesDataContext(ASPNetDBConnectionString);

                    var info = (from w in ctx.WebServiceControls
                                where w.ServiceName == serviceName
                                select new { w.ServiceName, w.Offline, w.OfflineSince, w.EstimatedAvailable }).FirstOrDefault();
                    // With no matching row, info is null and the resulting exception is caught, so
                    // the result is false.
                    pending = info.Offline;
                }
                catch
                {
                    // exceptions are swallowed; the service is then reported as not pending
                }
                return pending;
            }
        }

        /// <summary>
        /// Determines what IIS Management is expecting the web service to go offline soon
        /// </summary>
        public WebServiceControl WebService
        {
            get
            {
                // This default record only survives if the query itself throws; a query that finds
                // no row replaces it with null.
                WebServiceControl ws = new WebServiceControl();
                ws.Offline = false;
                string serviceName = CumulusHttpHelper.GetServiceName();
                try
                {
                    var ctx = new AspNetDBClassesDataContext(ASPNetDBConnectionString);

                    ws = (from w in ctx.WebServiceControls
                          where w.ServiceName == serviceName
                          select w).FirstOrDefault();
                }
                catch
                {
                    // exceptions are swallowed; the default control record is returned
                }

                return ws;
            }
        }

        /// <summary>
        /// Determines if this is a CORS (Cross-origin resource sharing) preflight request.
        ///
        /// "Where requests dynamically load scripts or use an XMLHttpRequest to reference resources
        /// from domains other than the one originating the request, 
        /// the request will fail and the browser will NOT be able to read 
        /// the resulting content. This is done for security.
        /// CORS proposes that resources and domains all be tagged as to whether they can be referenced 
        /// by resources in other domains or not.
        /// This is done using custom HTTP headers. 
        /// A client-side script in one domain can make requests using  
        /// XMLHttpRequest to another domain and access headers and 
        /// get back JSON-formatted content in the same manner as 
        /// if the request had been located in the same domain as the resource.
        /// 
        /// Cross-origin access sharing headers are returned 
        /// by the requested domain/URL. The style and layout of these headers 
        /// are as follows:
        /// 
        /// Access-Control-Allow-Origin -- specific URLs that are allowed access 
        ///  to this resource. In addition, a wildcard        
        ///  value "*" can be used.
        /// 
        /// Access-Control-Allow-Origin: "*"
        /// 
        /// As time goes on, additional custom headers will be added to support 
        /// specific CORS-based activities. Examples:
        ///  Access-Control-Request-Method -- method request for this resource.
        ///  Access-Control-Request-Headers -- headers to be referenced by this resource
        ///  
        /// 
        /// Headers must indicate that this request is cross-domain. For example, if your page is on one domain, 
        /// and the requested widget is located on another, then the client browser must ask
        /// the widget's domain whether the page's domain has permission to use the widget.
        /// 
        /// The client's own domain or '*' will normally be indicated, but there might be
        /// more than one indicated. If there are more than one, 
        /// the one associated with the request would be indicated in the return value of the URL. 
        /// 
        /// </summary>
        public bool IsCORSRequest
        {
            get
            {
                bool isCORSRequest = false;

                HttpRequestMessageProperty httpRequest = CumulusHttpHelper.GetHttpRequest();
                // A preflight is OPTIONS together with an Access-Control-Request-Method header; a
                // plain OPTIONS request goes through the normal checks.
                if (httpRequest.Method.ToUpper() == "OPTIONS" && httpRequest.Headers["Access-Control-Request-Method"] != null)
                {
                    isCORSRequest = true;
                }

                return isCORSRequest;
            }
        }

        #endregion
    }
    #endregion
}
