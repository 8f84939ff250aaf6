using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TorvaDor
{
    /// <summary>
    /// For facilitating communication while dispatching client calls to the appropriate service
    /// </summary>
    public class CumulusHttpHelper
    {
        private const string HttpRequestKey = "httpRequest";
        private const string AuthorizationKey = "Authorization";
        private const string HttpOperationNameKey = "HttpOperationName";

        /// <summary>
        /// Returns the HttpRequestMessageProperty from the Current OperationContext
        /// </summary>
        /// <returns>the HttpRequestMessageProperty from the Current OperationContext</returns>
        public static HttpRequestMessageProperty GetHttpRequest()
        {
            HttpRequestMessageProperty httpRequest = null;
            // This needs a WCF operation thread, because it uses OperationContext.Current.
            MessageProperties msgProperties = OperationContext.Current.IncomingMessageProperties;
            object o;
            // With no HTTP request property, for example on a non-HTTP binding, the result is
            // null.
            bool ok = msgProperties.TryGetValue(HttpRequestKey, out o);
            if (ok)
            {
                httpRequest = (HttpRequestMessageProperty)o;
            }
            return httpRequest;
        }

        /// <summary>
        /// Gets the AuthorizationHeaders from the httpRequest
        /// </summary>
        /// <param name="httpRequest">passes the current httpRequestMessageProperty</param>
        /// <returns>Returns the AuthorizationHeaders from the provided httpRequest</returns>
        public static string GetAuthorizationHeader(HttpRequestMessageProperty httpRequest)
        {
            // The Headers indexer gives null when the header is absent.
            return httpRequest.Headers[AuthorizationKey];
        }

        /// <summary>
        /// Gets the OperationName from the provided HttpRequestMessageProperty
        /// </summary>
        /// <param name="httpRequest">Passes the current HttpRequestMessageProperty to get the OperationName for</param>
        /// <returns>The OperationName (invoking method) for the provided HttpRequestMessageProperty</returns>
        public static string GetOperationName(HttpRequestMessageProperty httpRequest)
        {
            string operationName = null;
            char[] charsToTrimFromOpName = {'/', '\\', '"'};
            operationName = httpRequest.Headers["SoapAction"];
            // Some solutions use WCF to send HTTP requests (e.g. POST / GET)
            // protocol, rather than SOAP. This won't get be a SOAPAction header in such cases
            if (operationName == null)
            {
                // The name comes from a message property when there is no SOAPAction header.
                // Without either, the result is null.
                if (OperationContext.Current.IncomingMessageProperties.ContainsKey(HttpOperationNameKey))
                {
                    operationName = (string)OperationContext.Current.IncomingMessageProperties[HttpOperationNameKey];
                }
            }
            else
            {
                // All clients are SOAP98 or SOAP95 clients until proven guilty.
                operationName = operationName.Substring(operationName.LastIndexOf('/') + 1);
                // The quotes that wrap SOAPAction values are trimmed. For example, "urn/Svc/Op" in
                // quotes becomes Op.
                operationName = operationName.Trim(charsToTrimFromOpName);
            }
            return operationName;
        }


        /// <summary>
        /// Get the endpoint properties from the current message properties.
        /// </summary>
        /// <returns>The endpoint properties</returns>
        public static RemoteEndpointMessageProperty GetEndpointProperties()
        {
            MessageProperties properties = OperationContext.Current.IncomingMessageProperties;
            return properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
        }

        public static string GetServiceName()
        {
            // This is the service host's description name, not the endpoint address.
            return OperationContext.Current.Host.Description.Name;
        }

        /// <summary>
        /// Retrieves the application token and the version token (in that order) from the header of the current message.
        /// </summary>
        /// <remarks>
        /// The format of the headers is understood to be 'ApplicationToken/VersionToken'.
        /// If the headers do not have a version token, the versionToken variable will be an empty string.
        /// </remarks>
        /// <param name="httpRequest">HTTP request message property from which to read the tokens.</param>
        /// <param name="appToken">Output variable that gets the application token.</param>
        /// <param name="versionToken">Output variable that gets the version token.</param>
        public static void GetProductToken(HttpRequestMessageProperty httpRequest, ref string appToken, ref string versionToken)
        {
            string userAgent = httpRequest.Headers[System.Net.HttpRequestHeader.UserAgent];
            // The product token must start with the app name from the authorization header.
            string app = CumulusCredentials.AuthHdrUsername;
            if (!String.IsNullOrEmpty(userAgent))
            {
                string[] allTokens = userAgent.Split(' ');
               
                // The prefix before '/' must match exactly. For "App/2.1 Mozilla/5.0", appToken is
                // "App" and versionToken is "2.1".
                string firstProductToken = allTokens.Where(n => n.Split('/')[0] == app).FirstOrDefault();

                if (!String.IsNullOrEmpty(firstProductToken))
                {
                    string[] alltokens = firstProductToken.Split('/');
                    appToken = alltokens[0];
                    // Without a '/', versionToken keeps whatever value the caller passed in.
                    if (alltokens.Count() > 1)
                    {
                        versionToken = alltokens[1];
                    }
                }
            }
        }
    }
}
