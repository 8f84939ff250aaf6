using System;
using System.ServiceModel.Web;

namespace Velneto.RetailPlatform.SOA.Common
{
    /// <summary>The request a web service operation is answering.</summary>
    public static class CurrentRequest
    {
        /// <summary>The request's URI; null outside a web operation.</summary>
        public static Uri URI
        {
            get
            {
                WebOperationContext context = WebOperationContext.Current;
                return (context == null || context.IncomingRequest.UriTemplateMatch == null) ? null : context.IncomingRequest.UriTemplateMatch.RequestUri;
            }
        }
    }

    /// <summary>Where a resource is served: under its parent, on the host the request came to.</summary>
    public static class BaseURI
    {
        public static string Get(string parent, string id)
        {
            Uri request = CurrentRequest.URI;
            string root = (request == null) ? "/" : request.GetLeftPart(UriPartial.Authority) + "/";
            string path = string.IsNullOrEmpty(parent) ? "" : parent.Trim('/') + "/";
            return root + path + Uri.EscapeDataString(id ?? "");
        }
    }
}
