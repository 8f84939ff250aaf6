/*
 * Carries the status code, optional extra headers and optional info text for a refused request;
 * the inspector returns it from AfterReceiveRequest, and BeforeSendReply builds a body-less reply
 * from it, adding only headers not already set.
 */
using System.Collections.Generic;
using System.Net;

namespace TorvaDor
{
    class WcfErrorResponseData
    {
        public WcfErrorResponseData(HttpStatusCode status)
        {
            StatusCode = status;
            Headers = null;
        }

        public WcfErrorResponseData(HttpStatusCode status, params KeyValuePair<string, string>[] headers)
        {
            StatusCode = status;
            // With no headers passed, params gives an empty array rather than null.
            Headers = headers;
        }

        public WcfErrorResponseData(HttpStatusCode status, string info, params KeyValuePair<string, string>[] headers)
        {
            StatusCode = status;
            Headers = headers;
            Info = info;
        }

        public HttpStatusCode StatusCode { get; private set; }
        public IList<KeyValuePair<string, string>> Headers { get; private set; }
        public string Info { get; private set; }
    }
}
